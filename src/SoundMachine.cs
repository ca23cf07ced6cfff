/*
 * Plays the game's music and sound effects through one music AudioSource and four effect sources,
 * driven by a music state machine. Callers request a state with RequestStateMachineChange;
 * transitional states start a coroutine that fades the current music, may play a stinger and,
 * after a fixed wait in real seconds, requests the next state through the same switch. Effects are
 * started by number through StartExternalSoundPlay or its timed variant. Music volume is
 * basemusicvolume (lowered while paused) times playermusicvolumeadjust, and effect volume is a
 * per-effect factor times playersfxvolumeadjust. The fade coroutines reread these values each
 * frame, so changes take hold mid-fade.
 */
using UnityEngine;
using System.Collections;

public class SoundMachine : MonoBehaviour
{

	public enum Fade
	{ In, Out }
	public enum MusicStates
	{ MainMusic, ToGameTransition, GameNoDrama, ToDramaTransition, GameDrama, ToUndramaTransition, ToFinishTransition, Finish }

	/// <summary>
	/// Starts as MainMusic, the enum's first value, matching the main music that Start fades in.
	/// </summary>
	public MusicStates musicState;

	public float maximumvolume=1f;
	public float fadeTime = 2;
	public AudioSource Track1;
	public AudioSource Track2;
	public AudioSource Track3;
	public AudioSource Track4;
	public AudioSource MusicTrack;
    public bool iPodisRunning;

	/// <summary>
	/// Clips by index as used by the state methods: 0 main menu, 1 end screen, 2 game without
	/// drama, 3 drama.
	/// </summary>
	public AudioClip[] music = new AudioClip[2]; 
	public float[] musicvolume = new float[2];
	public float basemusicvolume=1f;
	/// <summary>
	/// Player-set multipliers; when they change, the Switch methods rescale volumes already
	/// playing.
	/// </summary>
	public float playermusicvolumeadjust=1f;
	public float playersfxvolumeadjust=1f;
	
	public AudioClip[] sfx = new AudioClip[15]; 
	public float[] sfxvolume = new float[15];

	/// <summary>
	/// Set by the drama bridges: true when entering drama, false when leaving it.
	/// </summary>
	public bool indramamode=false;

    public bool pausemodification = false;
	public bool pausemodifyer=false;
	
	void Start()
	{
		//fade main music
		StartCoroutine(FadeAudio(fadeTime, Fade.In, MusicTrack,music[0]));


	}
	
	/// <summary>
	/// Plays effect number effectnumber at once on its fixed track, replacing whatever that track
	/// was playing; numbers outside the cases do nothing. Effects 0, 5, 9 and 11 are scaled by the
	/// player's music volume, the rest by the effect volume; for example effect 3 at an effect
	/// volume of 0.5 plays at 0.4 × 0.5 = 0.2.
	/// </summary>
	public void StartExternalSoundPlay(int effectnumber)
	{
		switch(effectnumber){
			
		case 0: //main menu rocket sfx
				PlaySound(Track4, sfx[0],false,1f*playermusicvolumeadjust);
				break;
			case 1: //play overlay sfx
				PlaySound(Track1, sfx[1],false,0.8f*playersfxvolumeadjust);
				break;
			case 2: //counter line add
				PlaySound(Track2, sfx[2],false,1f*playersfxvolumeadjust);
				break;
			case 3: //counter line confirm
				PlaySound(Track2, sfx[3],false,0.4f*playersfxvolumeadjust);
				break;
			case 4: //counter line remove
				PlaySound(Track2, sfx[4],false,0.4f*playersfxvolumeadjust);
				break;
			case 5: //rocket launch
				PlaySound(Track4, sfx[5],false,1f*playermusicvolumeadjust);
				break;		
			case 6: //game button add
				PlaySound(Track1, sfx[6],false,1f*playersfxvolumeadjust);
				break;
			case 7: //game button confirm
				PlaySound(Track1, sfx[7],false,1f*playersfxvolumeadjust);
				break;
			case 8: //game button remove
				PlaySound(Track1, sfx[8],false,0.8f*playersfxvolumeadjust);
				break;
			case 9: //pause music on
				PlaySound(Track3, sfx[9],true,1f*playermusicvolumeadjust);
				break;
			case 10: //gamecountdown
				PlaySound(Track1, sfx[10],true,0.5f*playersfxvolumeadjust);
				break;	
			case 11: //endscreen rocket launch
				PlaySound(Track3, sfx[11],false,1f*playermusicvolumeadjust);
				break;	
			case 12: //toggle button double player
				PlaySound(Track2, sfx[12],false,1f*playersfxvolumeadjust);
				break;	
			case 13: //single player start
				PlaySound(Track2, sfx[13],false,1f*playersfxvolumeadjust);
				break;	
			case 14: //2 player wait message
				PlaySound(Track2, sfx[14],false,1f*playersfxvolumeadjust);
				break;
			case 15: //gamestart message
				PlaySound(Track2, sfx[15],false,1f*playersfxvolumeadjust);
				break;
		} 
	}

	/// <summary>
	/// Uses the same track, clip and volume table as StartExternalSoundPlay, but stops the track
	/// after times seconds, which also cuts looping effects such as 9 and 10.
	/// </summary>
	public void StartExternalTimedSoundPlay(int effectnumber,float times)
	{
		switch(effectnumber){
			
		case 0: //main menu rocket sfx
			StartCoroutine(PlaySoundTimed(Track4, sfx[0],false,1f*playermusicvolumeadjust,times));
					break;
			case 1: //play overlay sfx
			StartCoroutine(PlaySoundTimed(Track1, sfx[1],false,0.8f*playersfxvolumeadjust,times));
					break;
			case 2: //counter line add
			StartCoroutine(PlaySoundTimed(Track2, sfx[2],false,1f*playersfxvolumeadjust,times));
					break;
			case 3: //counter line confirm
			StartCoroutine(PlaySoundTimed(Track2, sfx[3],false,0.4f*playersfxvolumeadjust,times));
					break;
			case 4: //counter line remove
			StartCoroutine(PlaySoundTimed(Track2, sfx[4],false,0.4f*playersfxvolumeadjust,times));
					break;
			case 5: //rocket launch
			StartCoroutine(PlaySoundTimed(Track4, sfx[5],false,1f*playermusicvolumeadjust,times));
					break;		
			case 6: //game button add
			StartCoroutine(PlaySoundTimed(Track1, sfx[6],false,1f*playersfxvolumeadjust,times));
					break;
			case 7: //game button confirm
			StartCoroutine(PlaySoundTimed(Track1, sfx[7],false,1f*playersfxvolumeadjust,times));
					break;
			case 8: //game button remove
			StartCoroutine(PlaySoundTimed(Track1, sfx[8],false,0.8f*playersfxvolumeadjust,times));
					break;
			case 9: //pause music on
			StartCoroutine(PlaySoundTimed(Track3, sfx[9],true,1f*playermusicvolumeadjust,times));
				break;
			case 10: //menu countdown
			StartCoroutine(PlaySoundTimed(Track1, sfx[10],true,0.5f*playersfxvolumeadjust,times));
					break;	
			case 11: //endscreen rocket launch
			StartCoroutine(PlaySoundTimed(Track3, sfx[11],false,1f*playermusicvolumeadjust,times));
					break;
			case 12: //toggle double 
			StartCoroutine(PlaySoundTimed(Track2, sfx[12],false,1f*playersfxvolumeadjust,times));
				break;
			case 13: //single start
			StartCoroutine(PlaySoundTimed(Track2, sfx[13],false,1f*playersfxvolumeadjust,times));
				break;
			case 14: // 2 player wait message
			StartCoroutine(PlaySoundTimed(Track2, sfx[14],false,1f*playersfxvolumeadjust,times));
				break;
			case 15: // gamestart
			StartCoroutine(PlaySoundTimed(Track2, sfx[15],false,1f*playersfxvolumeadjust,times));
			break;
		} 
	}
	
	/// <summary>
	/// Acts only on the pairs of current and requested state handled below; any other request,
	/// including one for the current state, is ignored. Each transition starts its coroutine before
	/// musicState is assigned; this works because every coroutine started here yields before it
	/// requests a follow-up state, so that request is checked against the new state.
	/// </summary>
	public void RequestStateMachineChange(MusicStates requestedState)
	{
		switch(musicState){
		case MusicStates.MainMusic:
			switch(requestedState){
			case MusicStates.ToGameTransition:
					// Going to the game is the only way out of MainMusic.
					StartCoroutine(FromMainMenuToGameBridge());
					musicState=MusicStates.ToGameTransition;
					break;
			case MusicStates.MainMusic:break;
			case MusicStates.GameNoDrama:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToUndramaTransition:break;
			case MusicStates.ToFinishTransition:break;
			case MusicStates.Finish:break;
			}
			break;
		case MusicStates.ToGameTransition:
			switch(requestedState){
			case MusicStates.GameNoDrama:
					ToGame();
					musicState=MusicStates.GameNoDrama;
					break;
			case MusicStates.ToFinishTransition:

					StartCoroutine(ToEndScreenBridge());
					musicState=MusicStates.ToFinishTransition;
					break;
			case MusicStates.ToGameTransition:break;
			// A return to the menu during the game transition is ignored, and the bridge still
			// moves on to GameNoDrama.
			case MusicStates.MainMusic:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToUndramaTransition:break;
			case MusicStates.Finish:break;
			}
			break;
		case MusicStates.GameNoDrama:
			switch(requestedState){
			case MusicStates.MainMusic:
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.ToDramaTransition:
					StartCoroutine(ToDramaBridge());
					musicState=MusicStates.ToDramaTransition;
					break;
			case MusicStates.ToFinishTransition:
					StartCoroutine(ToEndScreenBridge());
					musicState=MusicStates.ToFinishTransition;
					break;
			case MusicStates.ToGameTransition:break;
			case MusicStates.GameNoDrama:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToUndramaTransition:break;
			case MusicStates.Finish:break;
			}
			break;
		case MusicStates.ToDramaTransition:
			switch(requestedState){
			case MusicStates.MainMusic:
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.ToUndramaTransition:
					StartCoroutine(ToUnDramaBridge());
					musicState=MusicStates.ToUndramaTransition;
					break;
			case MusicStates.GameDrama:
					// GameDrama is reached only from ToDramaTransition, normally by
					// ToDramaBridge's own request after 7 seconds.
					StartCoroutine(ToDrama());
					musicState=MusicStates.GameDrama;
					break;
			case MusicStates.ToFinishTransition:
					StartCoroutine(ToEndScreenBridge());
					musicState=MusicStates.ToFinishTransition;
					break;
			case MusicStates.ToGameTransition:break;
			case MusicStates.GameNoDrama:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.Finish:break;
			}
			break;
		case MusicStates.GameDrama:
			switch(requestedState){
			case MusicStates.MainMusic:
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.ToUndramaTransition:
					StartCoroutine(ToUnDramaBridge());
					musicState=MusicStates.ToUndramaTransition;
					break;
			case MusicStates.ToFinishTransition:
					StartCoroutine(ToEndScreenBridge());
					musicState=MusicStates.ToFinishTransition;
					break;
			case MusicStates.ToGameTransition:break;
			case MusicStates.GameNoDrama:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.Finish:break;
			}
			break;
		case MusicStates.ToUndramaTransition:
			switch(requestedState){
			case MusicStates.MainMusic:
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.GameNoDrama:
					// Fades the no-drama music back in after ToUnDramaBridge's 22-second wait.
					ToUnDrama();
					musicState=MusicStates.GameNoDrama;
					break;
			case MusicStates.ToDramaTransition:
					StartCoroutine(ToDramaBridge());
					musicState=MusicStates.ToDramaTransition;
					break;
			case MusicStates.ToFinishTransition:
					StartCoroutine(ToEndScreenBridge());
					musicState=MusicStates.ToFinishTransition;
					break;
			case MusicStates.ToGameTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToUndramaTransition:break;
			}
			break;
		case MusicStates.ToFinishTransition:
			switch(requestedState){
			case MusicStates.MainMusic:
					
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.ToGameTransition:break;
			// Finish is reached only through ToFinishTransition, after ToEndScreenBridge's
			// 5-second wait.
			case MusicStates.Finish:
					ToEndScreen();
					musicState=MusicStates.Finish;
					break;
			case MusicStates.GameNoDrama:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToFinishTransition:break;
			}
			break;
		case MusicStates.Finish:

			switch(requestedState){
			case MusicStates.MainMusic:
					ToMainMenu();
					musicState=MusicStates.MainMusic;
					break;
			case MusicStates.ToGameTransition:break;
			case MusicStates.ToDramaTransition:break;
			case MusicStates.GameDrama:break;
			case MusicStates.ToUndramaTransition:break;
			case MusicStates.ToFinishTransition:break;
			case MusicStates.Finish:break;
			}
			break;
		}
	}


	/// <summary>
	/// Enters drama: fades out the current music over fadeTime (a fade-out does not use its clip
	/// argument), plays sfx[0] on Track4 at full volume, waits 7 real seconds and requests
	/// GameDrama.
	/// </summary>
	public IEnumerator ToDramaBridge()
	{
		indramamode=true;
		StartCoroutine(FadeAudio(fadeTime, Fade.Out, MusicTrack,music[2]));
		
		PlaySound(Track4, sfx[0],false,1f);
		
		float t = 0;
		while (t < 7.0f)
		{
			yield return new WaitForEndOfFrame();
			// Dividing by timeScale turns scaled frame time back into real seconds, so slowing
			// game time does not stretch the wait.
			t += Time.deltaTime / Time.timeScale;
		}
		RequestStateMachineChange(MusicStates.GameDrama);
	}
	
	/// <summary>
	/// Mirrors ToDramaBridge, but plays sfx[5] and waits 22 seconds before requesting GameNoDrama.
	/// </summary>
	public IEnumerator ToUnDramaBridge()
	{
		indramamode=false;
		StartCoroutine(FadeAudio(fadeTime, Fade.Out, MusicTrack,music[3]));
		
		PlaySound(Track4, sfx[5],false,1f);
		
		float t = 0;
		while (t < 22.0f)
		{
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / Time.timeScale;
		}
		RequestStateMachineChange(MusicStates.GameNoDrama);
	}
	
	/// <summary>
	/// Plays the drama clip music[3], faded in over 0.1 s, for up to 85 real seconds, then requests
	/// ToUndramaTransition. Every tenth frame it checks the rocket map and ends drama early once
	/// its Map count is zero or less.
	/// </summary>
	public IEnumerator ToDrama()
	{
		StartCoroutine(FadeAudio(0.1f, Fade.In, MusicTrack,music[3]));
		int framecounter=0;
		float t = 0;
		while (t < 85.0f)
		{
			framecounter++;
			if(framecounter%10==0){
				AI.RocketMap rocketMap = AI.RocketMap.Instance;
				if(rocketMap.Map.Count<=0){
					RequestStateMachineChange(MusicStates.ToUndramaTransition);
					// Ends the coroutine here so the timed request below is not sent a second
					// time.
					yield break;
				}
			}
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / Time.timeScale;
		}
		RequestStateMachineChange(MusicStates.ToUndramaTransition);
	}
	
	public void ToUnDrama()
	{
		StartCoroutine(FadeAudio(fadeTime, Fade.In, MusicTrack,music[2]));
	}
	
	
	/// <summary>
	/// Fades the music out over twice fadeTime, plays sfx[11] on Track4, and after 5 real seconds
	/// requests Finish.
	/// </summary>
	public IEnumerator ToEndScreenBridge()
	{
		StartCoroutine(FadeAudio(fadeTime*2, Fade.Out, MusicTrack,music[2]));
		
		PlaySound(Track4, sfx[11],false,1f);
		
		float i = 0;
		while (i < 5.0f)
		{
			yield return new WaitForEndOfFrame();
			i += Time.deltaTime / Time.timeScale;
		}
		
		RequestStateMachineChange(MusicStates.Finish);   
	}
	
	/// <summary>
	/// Fades in music[1] with looping off, so the end music plays once, then starts the looping
	/// countdown effect 10 on Track1.
	/// </summary>
	public void ToEndScreen()
	{
		StartCoroutine(FadeAudio(fadeTime, Fade.In, MusicTrack,music[1]));
		MusicTrack.loop=false;
		StartExternalSoundPlay(10);
	}
	
	/// <summary>
	/// Cross-fades from the current clip to the main music and turns looping back on, undoing
	/// ToEndScreen.
	/// </summary>
	public void ToMainMenu()
	{
		StartCoroutine(CrossFade(2.0f, MusicTrack, MusicTrack.clip,music[0]));
		MusicTrack.loop=true;
		if (Track1.clip == sfx[10])
		{//stop countdown sound in case timer didn't run to end
			StartCoroutine(FadeAudio(fadeTime, Fade.Out, Track1,sfx[10]));
		}
	}
	
	/// <summary>
	/// Fades the menu music out, waits 6 real seconds and requests GameNoDrama, whose handler
	/// ToGame fades in music[2]. If the state has changed in the meantime, that request is judged
	/// against the new state.
	/// </summary>
	public IEnumerator FromMainMenuToGameBridge(){
		StartCoroutine(FadeAudio (fadeTime, Fade.Out,MusicTrack,music[1]));
		float i=0;
		while (i < 6.0f)
		{
 			yield return new WaitForEndOfFrame();
			i += Time.deltaTime / Time.timeScale;
		}
		RequestStateMachineChange(MusicStates.GameNoDrama);
	}
	
	public void ToGame()
	{
		StartCoroutine(FadeAudio(fadeTime, Fade.In, MusicTrack,music[2]));
	}
	
	//pausemodifyer
	
	public void enablePausevolume()
	{ //called when activated by pause menu
		
		pausemodifyer=true;
		// FadeAudio multiplies by basemusicvolume every frame, so the lower base also steers a
		// fade already running on MusicTrack; with a player music volume of 0.8 the music drops to
		// 0.08.
		basemusicvolume=0.1f;
		MusicTrack.volume = basemusicvolume*playermusicvolumeadjust;
		
		// Effect 9 loops on Track3 until disablePausevolume fades it.
		StartExternalSoundPlay(9);
	}
	
	public void disablePausevolume()
	{ //called when deactivated by end of pausemenu
		pausemodifyer=false;			
		basemusicvolume=1f;
		MusicTrack.volume = basemusicvolume*playermusicvolumeadjust;
		
		// Only the pause clip is faded, to zero over one second; if Track3 has since been given
		// another effect, that effect is left alone.
		if (Track3.clip == sfx[9])
				StartCoroutine(FadeAudioVolume(1, 0, Track3));
	}
	
	/// <summary>
	/// Rescales the playing music by the ratio of new to old player volume, keeping its fade and
	/// base share: volume 0.4 with old 0.5 and new 1 becomes 0.8. From an old value of 0 there is
	/// nothing to scale, so the volume restarts at basemusicvolume × new.
	/// </summary>
	public void SwitchPlayerMusicVolume(float newvolume)
	{	
			float oldvolume = playermusicvolumeadjust;
			MusicTrack.volume = oldvolume > 0 ? (MusicTrack.volume/oldvolume)*newvolume : basemusicvolume*newvolume;
			playermusicvolumeadjust=newvolume;
	
	}
	
	/// <summary>
	/// Scales each effect track's current volume by new/old, so an effect playing at 0.4 under 0.5
	/// plays at 0.8 under 1.
	/// </summary>
	public void SwitchPlayerSfxVolume(float newvolume)
	{	
		float oldvolume = playersfxvolumeadjust;
		if (oldvolume > 0)
		{//from zero no share is left to scale: the tracks keep their volume, the next effect takes the new one
			Track1.volume = (Track1.volume/oldvolume)*newvolume;
			Track2.volume = (Track2.volume/oldvolume)*newvolume;
			Track3.volume = (Track3.volume/oldvolume)*newvolume;
			Track4.volume = (Track4.volume/oldvolume)*newvolume;
		}
		
		playersfxvolumeadjust=newvolume;
	}
	
	//Helper methods
	public IEnumerator CrossFade(float timer, AudioSource track, AudioClip music1,AudioClip music2)
	{
		// Fades the old clip out over half the timer, then after two real seconds fades the new
		// clip in over the other half on the same track; ToMainMenu's timer of 2 gives 1 s out, 1
		// s of silence and 1 s in.
		StartCoroutine(FadeAudio(timer / 2, Fade.Out, track, music1));
		float i = 0;
 		while (i < 2.0f)
 		{
 			yield return new WaitForEndOfFrame();
			i += Time.deltaTime / Time.timeScale;
		}
		StartCoroutine(FadeAudio(timer / 2, Fade.In, track, music2));
	}
	
	/// <summary>
	/// Fades a track between silence and its full level over timer real seconds, first switching to
	/// the given clip on a fade-in and starting playback if the track is stopped; disabled tracks
	/// are left untouched. The full level is rebuilt each frame from the current player volume, and
	/// for MusicTrack also from basemusicvolume. With timer 2, the lerp position grows by 0.5 per
	/// second.
	/// </summary>
	public IEnumerator FadeAudio(float timer, Fade fadeType, AudioSource track,AudioClip music)
	{
		if (track.enabled)
		{
			if (track.clip != music
			    && fadeType == Fade.In)
				track.clip = music;
			float start = fadeType == Fade.In ? 0 : 1;
			float end = fadeType == Fade.In ? 1 : 0;
			float i = 0.0f;
			float step = 1.0f / timer;
			float origstart=start;
			float origend=end;

			// Also fixes if the source is not already playing!
			if (!track.isPlaying)
				track.Play();
			while (i <= 1.0f)
			{
				if(track==MusicTrack)
				{ 	
					end=origend*playermusicvolumeadjust;
					start=origstart*playermusicvolumeadjust;
				}else{
					end=origend*playersfxvolumeadjust;
					start=origstart*playersfxvolumeadjust; 
				}

				if(track==MusicTrack)
				{
					track.volume = Mathf.Lerp(start*basemusicvolume, end*basemusicvolume, i);
				}else{
					track.volume = Mathf.Lerp(start, end, i);
				}
				yield return new WaitForEndOfFrame();
				i += step * Time.deltaTime / Time.timeScale;
			}
			// The loop exits with i past 1, so the exact end level is set here; a fade-out thus
			// ends at volume 0 with the clip still playing.
			track.volume = track==MusicTrack ? end*basemusicvolume : end;
		}
	}
	
	/// <summary>
	/// Moves a track from its current volume toward volume over timer real seconds, multiplying
	/// both ends by the current player volume on every frame. disablePausevolume uses it to silence
	/// the pause music.
	/// </summary>
	public IEnumerator FadeAudioVolume(float timer, float volume, AudioSource track)
	{
		if (track.enabled)
		{
			float start = track.volume;
			float end = volume;
			float i = 0.0f;
			float step = 1.0f / timer;
			float origstart=start;
			float origend=end;
			
			
			while (i <= 1.0f)
			{
				if(track==MusicTrack)
				{ 	
					end=origend*playermusicvolumeadjust;
					start=origstart*playermusicvolumeadjust;
				}else{
					end=origend*playersfxvolumeadjust;
					start=origstart*playersfxvolumeadjust; 
				}

				if(track==MusicTrack)
				{
					track.volume = Mathf.Lerp(start*basemusicvolume, end*basemusicvolume, i);
				}else{
					track.volume = Mathf.Lerp(start, end, i);
				}

				yield return new WaitForEndOfFrame();
				i += step * Time.deltaTime / Time.timeScale;
			}
			track.volume = end;
		}
	}
	
	/// <summary>
	/// Stopping first means each track plays one sound at a time and the newest call wins. The
	/// volume is fixed at call time and changes later only through the Switch methods or a fade.
	/// </summary>
	private void PlaySound(AudioSource track, AudioClip music, bool looping, float volume)
	{
		if (track.isPlaying)
			track.Stop();
		track.loop = looping;
		track.clip = music;
		track.volume = volume;
		track.Play();
	}
	
	/// <summary>
	/// WaitForSeconds follows timeScale. After the wait it stops the track whatever it is playing
	/// then, including a sound started on it since.
	/// </summary>
	private IEnumerator PlaySoundTimed(AudioSource track, AudioClip music, bool looping, float volume, float timed)
	{
		if (track.isPlaying)
			track.Stop();
		track.loop = looping;
		track.clip = music;
		track.volume = volume;
		track.Play();
		yield return new WaitForSeconds(timed);
		track.Stop();
	}
}
