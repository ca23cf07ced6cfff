/*
 * Drives the game through TestGame.Run text commands ("wait", "click", "send", "state") and then
 * reads SoundMachine tracks, Shell, AlertView and credits objects directly. Play advances in short
 * waits and clicks away any tutorial overlay, so timed music changes run on without a tutorial
 * page holding them. Clip and Music turn a track into a string that is compared whole against the
 * expected one. Each test builds its own TestGame first.
 */
using System.Collections.Generic;
using System.Linq;
using EvdarelCommon;
using UnityEngine;
using Xunit;

// Pause, music states and sound effects, volume switches; sharing, review, alert view, credits.
public class SoundSocialTests
{
	// Lets the game play that long (a frame a step), going through the tutorial pages as they come.
	static void Play(TestGame g, float seconds)
	{
		// Each nominal second is 30 waits of 0.03 s, so the waits add up to 0.9 of the time asked
		// for: Play(g, 6f) is 180 waits, 5.4 s in all.
		for (int i = 0; i < seconds * 30f; i++) {
			g.Run("wait 0.03");
			// The inner loop clicks through several pages in a row within one step, until no
			// overlay is open.
			while (Tutorial.Instance.overlay.activeSelf) {
				g.Run("click TutorialNext_");
			}
		}
	}

	static string Clip(AudioSource track)
	{
		return track.clip.name + (track.isPlaying ? " playing" : " stopped");
	}

	static string Music(SoundMachine sm)
	{
		// Formatting with "0.##" drops trailing zeros, so full volume reads "1" and the pause
		// level reads "0.1", as the expected strings spell them.
		return sm.musicState + ": " + Clip(sm.MusicTrack) + " at " + sm.MusicTrack.volume.ToString("0.##");
	}

	[Fact]
	public void MusicFollowsTheGameThroughDramaToTheEndAndBackToTheMenu()
	{
		TestGame g = new TestGame();
		SoundMachine sm = Shell.Instance.sm;
		// By 2.5 s the main menu's music is playing at full volume.
		g.Run("wait 2.5");
		Assert.Equal("MainMusic: music main menu playing at 1", Music(sm));
		g.StartAsUsa(2);
		// Right after the start the machine is still in its transition state; the game's own music
		// only holds after the six seconds below.
		Assert.Equal(SoundMachine.MusicStates.ToGameTransition, sm.musicState);
		Play(g, 6f);
		Assert.Equal("GameNoDrama: music game playing at 1", Music(sm));

		// a first strike asks for drama; with no rocket in flight the drama turns back at once
		Shell.Instance.Menuswitcher.AskMenuswitcherForDrama();
		// The menu rocket effect starts on Track4 at once, before any music state changes.
		Assert.Equal("sfx menu rocket playing", Clip(sm.Track4));
		Play(g, 7.5f);
		Assert.StartsWith("ToUndramaTransition: music drama playing", Music(sm));
		Assert.Equal("sfx rocket launch playing", Clip(sm.Track4));
		// After another 23 seconds the drama is over and the game's music is back at full volume.
		Play(g, 23f);
		Assert.Equal("GameNoDrama: music game playing at 1", Music(sm));
		// the drama called off while it is still coming: the game's music comes back after the bridge
		Shell.Instance.Menuswitcher.AskMenuswitcherForDrama();
		// The transition back is asked for straight after the drama request, while the drama is
		// still on its way in.
		sm.RequestStateMachineChange(SoundMachine.MusicStates.ToUndramaTransition);
		Assert.Equal(SoundMachine.MusicStates.ToUndramaTransition, sm.musicState);
		Play(g, 25f);
		Assert.Equal("GameNoDrama: music game playing at 1", Music(sm));

		Play(g, 25f);   // longer than the end screen's music
		// Losing is called directly, and its end screen rocket effect is already on Track4 when
		// the call returns.
		GameOver.Instance.PlayerLost();
		Assert.Equal("sfx end screen rocket playing", Clip(sm.Track4));
		// Eight seconds on, the end screen music runs together with the countdown effect on
		// Track1.
		g.Run("wait 8");
		Assert.Equal("Finish: music end screen playing at 1", Music(sm));
		Assert.Equal("sfx countdown playing", Clip(sm.Track1));

		g.Run("click Do_BackToSelection_", "wait 3");
		Assert.Equal("MainMusic: music main menu playing at 1", Music(sm));
		// Back at the menu the countdown track is silenced by its volume, not by being stopped.
		Assert.Equal(0f, sm.Track1.volume);
		g.Run("wait 125");   // longer than the menu's music
		Assert.Equal("MainMusic: music main menu playing at 1", Music(sm));
	}

	[Fact]
	public void PauseHoldsThePlayerAndTurnsTheMusicDown()
	{
		TestGame g = new TestGame();
		g.StartAsUsa(2);
		SoundMachine sm = Shell.Instance.sm;
		// Steps in tenths of a second until the game's music state is reached, with no upper
		// limit.
		while (sm.musicState != SoundMachine.MusicStates.GameNoDrama) {
			Play(g, 0.1f);
		}
		// paused while the game's music fades in
		Player player = TestGame.Find<Player>("Player1Control");
		// The player's pause and the sound machine's pause volume are separate messages, so both
		// are sent.
		g.Run("send Player1Control TogglePause", "send SoundMachine enablePausevolume");
		float time = player.totaltime;
		g.Run("wait 3");
		Assert.Contains("paused", g.Run("state"));
		// The player's clock does not move during the three paused seconds.
		Assert.Equal(time, player.totaltime);
		Assert.Equal("GameNoDrama: music game playing at 0.1", Music(sm));
		Assert.Equal("sfx pause music playing", Clip(sm.Track3));

		// Run returns the output of all its commands together, so the "state" at the end shows the
		// player playing again.
		Assert.Contains("playing,", g.Run("send Player1Control TogglePause", "send SoundMachine disablePausevolume", "state"));
		g.Run("wait 1.5");
		Assert.True(player.totaltime > time);
		Assert.Equal("GameNoDrama: music game playing at 1", Music(sm));
		Assert.Equal(0f, sm.Track3.volume);
	}

	[Fact]
	public void VolumeSwitchesScaleMusicAndEffectsAndTimedEffectsStop()
	{
		TestGame g = new TestGame();
		g.Run("wait 3");
		SoundMachine sm = Shell.Instance.sm;
		// A send that finds its receiver answers with a one-line confirmation.
		Assert.Equal("sent SwitchPlayerMusicVolume 0 to SoundMachine\n", g.Run("send SoundMachine SwitchPlayerMusicVolume 0"));
		Assert.Equal(0f, sm.MusicTrack.volume);
		g.Run("send SoundMachine SwitchPlayerMusicVolume 0.5");
		Assert.Equal(0.5f, sm.MusicTrack.volume);

		g.Run("send SoundMachine SwitchPlayerSfxVolume 0");
		sm.StartExternalSoundPlay(8);
		// With the effects switch at 0, the effect starts at volume 0.
		Assert.Equal(0f, sm.Track1.volume);
		g.Run("send SoundMachine SwitchPlayerSfxVolume 1");
		sm.StartExternalSoundPlay(8);
		Assert.Equal("sfx game button remove playing", Clip(sm.Track1));
		g.Run("send SoundMachine SwitchPlayerSfxVolume 0.5");
		// Switching to 0.5 scales the track that is already playing; volumes are compared to three
		// decimals, as the scaled float need not be exact.
		Assert.Equal(0.4f, sm.Track1.volume, 3);
		// a timed effect stops after its time, though it loops
		sm.StartExternalTimedSoundPlay(10, 0.5f);
		Assert.Equal(0.25f, sm.Track1.volume, 3);
		// The 0.6 s wait is longer than the 0.5 passed with the timed effect, and the looping clip
		// is found stopped.
		g.Run("wait 0.6");
		Assert.Equal("sfx countdown stopped", Clip(sm.Track1));
	}

	[Fact]
	public void SharingOpensTheFacebookFeedTheTwitterLoginAndTheReviewPrompt()
	{
		TestGame g = new TestGame();
		// The short wait lets the dialogs answer, so the log holds the Twitter login failure as
		// well.
		string log = g.Run("send Shell PostToFacebook", "send Shell PostToTwitter", "send Shell AskForReview", "wait 0.1");
		Assert.Contains("[Facebook] would show dialog \"feed\"", log);
		// not logged in: the login dialog opens and fails, nothing is posted
		Assert.Contains("[Twitter] would show login dialog", log);
		Assert.Contains("something went wrong logging in", log);
		Assert.DoesNotContain("would post status update", log);
		Assert.Contains("[Etcetera] would ask for a review", log);
		// The first logged event is skipped, and each event is cut to its first two words, so only
		// event names are compared, not their parameters.
		Assert.Equal(new[] {
			"logEvent SocialMedia:Facebook:Statusupdate", "GUASocialHit Facebook:Status", "logEvent SocialMedia:Twitter:Statusupdate", "GUASocialHit Twitter:Status",
		}, AnalyticsCommon.LoggedEvents.Skip(1).Select(e => string.Join(" ", e.Split(' ').Take(2))));
		// A message name that no component handles and an object name that does not exist each
		// give their own error text.
		Assert.Contains("SendMessage PostToFacebok has no receiver!", g.Run("send Shell PostToFacebok"));
		Assert.Equal("send: no object named Shel\n", g.Run("send Shel AskForReview"));
	}

	[Fact]
	public void AlertViewShowsOnTheLayoutsCameraOneAtATimeAndItsButtonHidesIt()
	{
		TestGame g = new TestGame();
		List<string> seen = new List<string>();
		// Records each show and hide from the event; the button callbacks add "first" or "second"
		// with the button's label.
		Shell.Instance.AlertViewEvent += (sender, e) => seen.Add(((Shell.AlertViewEventArgs)e).IsActive ? "shown" : "hidden");
		Shell.Instance.ShowAlertView("Server", "try later", null, b => seen.Add("first " + b));
		g.Run("wait 0.1");
		Assert.Contains("alert view \"Server: try later\"", g.Run("state"));
		AlertView view = Object.FindObjectOfType<AlertView>();
		Assert.Equal("AlertViewMobile(Clone)", view.name);
		// The view is parented under the layout's UI camera.
		Assert.Equal(Shell.Instance.UiCam.transform, view.transform.parent);

		// a second alert replaces the first
		Texture2D picture = new Texture2D(2, 2);
		Shell.Instance.ShowAlertView("Upload", "failed", picture, b => seen.Add("second " + b));
		g.Run("wait 0.1");
		// Only one AlertView exists after the second alert.
		view = Object.FindObjectsOfType(typeof(AlertView)).Cast<AlertView>().Single();
		Assert.Same(picture, view.picture.material.mainTexture);
		// The button click removes the view, runs the second callback with "OK" and raises a hide;
		// the first callback never runs, and the later HideAlertView adds no event, as the
		// expected list shows.
		g.Run("click AlertViewButton_", "wait 0.1");
		Assert.Empty(Object.FindObjectsOfType(typeof(AlertView)));
		Shell.Instance.HideAlertView();
		Assert.Equal(new[] { "shown", "hidden", "shown", "second OK", "hidden" }, seen);
	}

	[Fact]
	public void CreditsWriteTheirLinesAroundTheTurningBuilderAndGoWhenLeft()
	{
		TestGame g = new TestGame();
		// The third wait second lets the rotater turn the builder past 10 degrees.
		g.Run("click Do_ToMenu5", "wait 3");
		TextCreditsBuilder builder = Object.FindObjectOfType<TextCreditsBuilder>();
		Assert.True(builder.rotater.enabled && builder.transform.eulerAngles.z > 10f);
		List<string> lines = new List<string>();
		foreach (Transform t in builder.transform) {
			// Each line is recorded as its object name, its local z angle rounded to whole degrees
			// and the text of its TM_Text1 mesh.
			lines.Add(t.name + " " + Mathf.RoundToInt(t.localEulerAngles.z) + " " + t.Find("TM_Text1").GetComponent<tk2dTextMesh>().text);
		}
		// a line after a break is white and turned a break step further
		Assert.Equal(new[] {
			"CreditTextWhite(Clone) 0 game design", "CreditText(Clone) 12 the team", "CreditTextWhite(Clone) 48 music",
			"CreditText(Clone) 60 the composer", "CreditTextWhite(Clone) 96 thank you for playing",
		}, lines);
		// Going back to menu 0 removes every credit line and stops the rotater.
		g.Run("click Do_ToMenu0", "wait 0.1");
		Assert.Empty(builder.transform.Cast<Transform>());
		Assert.False(builder.rotater.enabled);
	}
}
