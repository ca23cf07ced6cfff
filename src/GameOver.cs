/*
 * Ends and resets matches as a scene singleton. The player wins when no enemy alliance has nations
 * left, and the true ending comes when no enemy has any rockets. Ending freezes the player and the
 * AI game and switches the camera to idle rotation. It also counts plays and wins per alliance and
 * starts the matching menu animation or end screen. Start looks up scene objects by name, so the
 * methods that use them need Start to have run. SoftReset restarts with the player's alliance
 * kept, while HardReset also clears every AI's player flag and the alliances.
 */
using UnityEngine;
using System;
using System.Linq;
using AI;

public class GameOver : MonoBehaviour
{
	private static GameOver _instance;

	Menuswitcher menuswitcher;
	Player player;
	citymanager citymanager;

	TBOrbitMod camorbit;
	NationRotations rotater;

	UnlockManager unlockManager;

	GameObject spheremother;
	radialmaster radialmast;

	WriteFogAlpha fogwriter;
	WriteTextureColor texwriter;

	/// <summary>
	/// Set once the true-ending animation starts, so CheckForTrueEnding fires it at most once until
	/// a reset clears it.
	/// </summary>
	bool inTrueEnding;
	
	void Awake()
	{
		// Instance returns null until this object's Awake has run.
		_instance = this;
	}

	void Start () {
		player = GameObject.Find("Player1Control").GetComponent<Player>();
		menuswitcher = Shell.Instance.Menuswitcher;
		texwriter = GameObject.Find("CoordinatesGlobe").GetComponent<WriteTextureColor>();
		fogwriter = GameObject.Find("Nations").GetComponent<WriteFogAlpha>();
		spheremother = GameObject.Find("Explosphereholder");
		citymanager = GameObject.Find("Cities").GetComponent<citymanager>();
		camorbit = GameObject.Find("Main Camera").GetComponent<TBOrbitMod>();
		rotater = GameObject.Find("Main Camera").GetComponent<NationRotations>();
		radialmast = Shell.Instance.Radialmaster;

		unlockManager = UnlockManager.Instance;

		inTrueEnding = false;
	}
	
	public void CheckForGameOver(){
		bool enemiesLeft = false;
		// If every enemy alliance has an empty nation list, or there are no enemy AIs, enemiesLeft
		// stays false and the win animation starts.
		foreach(AIWrapper enemyAI in AIGame.Instance.EnemyAIs){
			if(enemyAI.SC.DME.Alliance.Nations.Count > 0)
				enemiesLeft = true;
		}
		if(!enemiesLeft){
			menuswitcher.KillAlerts();
			player.CleanUpRequest();
			StartCoroutine(menuswitcher.EndAnimation(true));
		}

	}

	public void CheckForTrueEnding()
	{
		if(!inTrueEnding) {
			bool enemyHasRockets = false;
			// Stops at the first enemy holding any rocket, since one such enemy is enough to rule
			// out the true ending.
			foreach(AIWrapper enemyAI in AIGame.Instance.EnemyAIs){
				if(enemyAI.SC.DME.NumRocketsTotal > 0) {
					enemyHasRockets = true;
					break;
				}
			}

			if(!enemyHasRockets) {
				inTrueEnding = true;
				menuswitcher.KillAlerts();
				player.CleanUpRequest();
				StartCoroutine(menuswitcher.TrueWinAnimation());
			}
		}
	}

	public void PlayerLost() {
		EndGame(false);
		EvdarelCommon.AnalyticsCommon.logEvent("Game:Over:Lost");
		EvdarelCommon.AnalyticsCommon.GUAEventHit(EvdarelCommon.AnalyticsCommon.GUA_EV_GAME_OVER_LOST);
		StartCoroutine(menuswitcher.UpdateGameOverScreen(false));
	}

	public void PlayerWon() {
		EndGame(true);
		EvdarelCommon.AnalyticsCommon.logEvent("Game:Over:Won");
		EvdarelCommon.AnalyticsCommon.GUAEventHit(EvdarelCommon.AnalyticsCommon.GUA_EV_GAME_OVER_WON);
		StartCoroutine(menuswitcher.UpdateGameOverScreen(true));
	}

	/// <summary>
	/// Unlike PlayerWon and PlayerLost, this path leaves the play and win counters unchanged and
	/// only saves the unlock state.
	/// </summary>
	public void PlayerTrueEnd() {
		EndGame();
		unlockManager.SaveState();
		EvdarelCommon.AnalyticsCommon.logEvent("Game:Over:TrueEnding");
		EvdarelCommon.AnalyticsCommon.GUAEventHit(EvdarelCommon.AnalyticsCommon.GUA_EV_GAME_OVER_TRUE_ENDING);
		StartCoroutine(menuswitcher.UpdateTrueEndScreen());
	}

	/// <summary>
	/// Shared shutdown used by every ending and by HardReset. Nation rotation takes over the camera
	/// from orbit control, then the player is paused and the AI game stopped.
	/// </summary>
	private void EndGame() {
		rotater.enabled = true;
		rotater.idlerotate = true;
		camorbit.enabled = false;
		player.SetPause(true);
		AIGame.Instance.StopGame();
	}

	public void EndGame(bool playerHasWon){
		EndGame ();
		// Closes the timed analytics event named "Game:Start" before the counters are updated.
		EvdarelCommon.AnalyticsCommon.endTimedEvent("Game:Start");

		UpdatePlayerPrefsCommon(playerHasWon);
		UpdateUnlockManager(playerHasWon);
	}
	
	/// <summary>
	/// Restarts while keeping the current setup, calling the component resets with true. It then
	/// clears all explosion spheres, the maps and the super weapons.
	/// </summary>
	public void SoftReset(){
		player.SetPause(true);
		player.Reset(true);
		citymanager.Reset(true);
		texwriter.Reset();
		fogwriter.Reset();
		menuswitcher.KillAlerts();
		StartCoroutine(menuswitcher.CoroutineKiller());

		foreach(Nation n in AIGame.Instance.AllNations)
			n.Reset(true);
				
		// Every child of the sphere holder is destroyed, leaving the holder itself in place.
		foreach(Transform t in spheremother.transform){
			Destroy(t.gameObject);
		}
		
		// DecisionMap is reset here and again after ResetForRestart.
		AI.DecisionMap.Instance.Reset(true);

		inTrueEnding = false;

		foreach(AIWrapper ai in AIGame.Instance.AllAIs)
		{
			// Any AI that is neither the player's alliance nor in the enemy list is disabled for
			// the new game.
			if(ai.allianceName != player.AssignedAI.AssignedAllianceName &&
			   !AIGame.Instance.EnemyAIs.Contains(ai))
				ai.DisableForThisGame();
		}

		// Resetting Supeweapons
		foreach(AIWrapper enemyAI in AIGame.Instance.EnemyAIs){
			if(enemyAI.SC.DME.Alliance.SuperWeaponManager != null)
				enemyAI.SC.DME.Alliance.SuperWeaponManager.Reset();
		}

		if(AIGame.Instance.PlayerAI.SC.DME.Alliance.SuperWeaponManager != null)
			AIGame.Instance.PlayerAI.SC.DME.Alliance.SuperWeaponManager.Reset();

		AIGame.Instance.ResetForRestart();
		AI.DecisionMap.Instance.Reset(true);
		AI.RocketMap.Instance.Reset();

		//every nation has to trigger an init event
		foreach(Nation n in AIGame.Instance.AllNations)
			n.Init();
	}

	/// <summary>
	/// A fuller reset than SoftReset. It stops the game, calls the component resets with false,
	/// resets the HUD, drops every AI's player flag and ends with Alliance.Clean.
	/// </summary>
	public void HardReset(){
		EndGame();
		player.SetPause(true);
		player.Reset(false);
		citymanager.Reset(false);
		
		texwriter.Reset();
		fogwriter.Reset();
		menuswitcher.KillAlerts();
		StartCoroutine(menuswitcher.CoroutineKiller());

		foreach(Nation n in AIGame.Instance.AllNations)
			n.Reset(false);
		
		foreach(Transform t in spheremother.transform){
			Destroy(t.gameObject);
		}
		
		AI.DecisionMap.Instance.Reset(false);
		AI.RocketMap.Instance.Reset();
		
		// HUD.Reset also clears its inited flag, so the HUD can be initialised again for the next
		// game.
		GameObject.Find("HUD").GetComponent<HUD>().Reset();

		inTrueEnding = false;

		foreach(AIWrapper ai in AIGame.Instance.AllAIs)
			ai.IsPlayer = false;

		foreach(AIWrapper enemyAI in AIGame.Instance.EnemyAIs){
			if(enemyAI.SC.DME.Alliance.SuperWeaponManager != null)
				enemyAI.SC.DME.Alliance.SuperWeaponManager.Reset();
		}

		if(AIGame.Instance.PlayerAI.SC.DME.Alliance.SuperWeaponManager != null)
			AIGame.Instance.PlayerAI.SC.DME.Alliance.SuperWeaponManager.Reset();


		Alliance.Clean();
	}

	void UpdatePlayerPrefsCommon (bool playerHasWon)
	{
	}

	void UpdateUnlockManager (bool playerHasWon)
	{
		if(unlockManager != null) {
			// Each listed alliance has its own played counter. For a name not listed here nothing
			// is incremented, but the state is still saved below.
			switch (player.AssignedAI.AssignedAllianceName) {
			case Alliance.Name.USA:
				unlockManager.playedUSA++;
				break;
			case Alliance.Name.WesternEurope:
				unlockManager.playedWE++;
				break;
			case Alliance.Name.NorthKorea:
				unlockManager.playedNK++;
				break;
			case Alliance.Name.Russia:
				unlockManager.playedRussia++; 
				break;
			case Alliance.Name.IndiaPakistan:
				unlockManager.playedIP++;
				break;
			case Alliance.Name.Israel:
				unlockManager.playedIsrael++;
				break;
			case Alliance.Name.Brasil:
				unlockManager.playedBrazil++;
				break;
			case Alliance.Name.SouthAfrica:
				unlockManager.playedSA++;
				break;
			case Alliance.Name.Australia:
				unlockManager.playedAustralia++;
				break;
			case Alliance.Name.China:
				unlockManager.playedChina++;
				break;
			case Alliance.Name.Iran:
				unlockManager.playedIran++;
				break;
			}

			// Win counters follow the same mapping and are only incremented when the player won.
			if(playerHasWon)
			{
				switch (player.AssignedAI.AssignedAllianceName) {
				case Alliance.Name.USA:
					unlockManager.wonUSA++;
					break;
				case Alliance.Name.WesternEurope:
					unlockManager.wonWE++;
					break;
				case Alliance.Name.NorthKorea:
					unlockManager.wonNK++;
					break;
				case Alliance.Name.Russia:
					unlockManager.wonRussia++;
					break;
				case Alliance.Name.IndiaPakistan:
					unlockManager.wonIP++;
					break;
				case Alliance.Name.Israel:
					unlockManager.wonIsrael++;
					break;
				case Alliance.Name.Brasil:
					unlockManager.wonBrazil++;
					break;
				case Alliance.Name.SouthAfrica:
					unlockManager.wonSA++;
					break;
				case Alliance.Name.Australia:
					unlockManager.wonAustralia++;
					break;
				case Alliance.Name.China:
					unlockManager.wonChina++;
					break;
				case Alliance.Name.Iran:
					unlockManager.wonIran++;
					break;
				}
			}

			unlockManager.SaveState();
		} else {
			Logger.Debug("FirstStrike_UPPC", "FirstStrike:: Unlock manager not found.");
		}
	}

	public static GameOver Instance
	{
		get { return _instance; }
	}
}


/// <summary>
/// A plain pair of an alliance name and a destroyed flag.
/// </summary>
public class GiveUpAlert{
	public AI.Alliance.Name theAlliance{get;set;}
	public bool destroyed{get;set;}
}
