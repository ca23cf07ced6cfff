/*
 * The menu controller on the UI camera (Shell.Menuswitcher). It shows one of the MainMenus at a
 * time, starts a game from the alliance selection, queues the in-game alerts, plays the end of a
 * game and leads from the game-over screens back into play or to the selection.
 *
 * Menus (public GameObject[] menus, indexed by (int)MainMenus; an entry may be null):
 *   0 Main       title menu; the globe turns idly and intro rockets fly
 *   1 Select_1d  alliance selection; swipes or Do_SwipeL_/Do_SwipeR_ step through the unlocked
 *                alliances, Do_StartGameN starts a game against N CPU enemies
 *   2 InGame     the in-game menu (alert line, fast play toggle)
 *   3 GameOver   won/lost screen with the game's figures
 *   4 TrueEnd    true-ending screen with the game's figures
 *   5 Credits    the credits (creditsBuilder builds them when the menu opens and clears them
 *                when it closes)
 *   6            (unused, so that the research menu keeps number 7)
 *   7 Research   research menu opened by Player.SelectResearch; its buttons are Player's
 *                (ResearchRequest0..3, ResearchSuperWeaponRequest1..2 = TSAR, STEALTHBOMBER,
 *                AbortResearch_); it closes by itself once the player's
 *                command is no longer readyresearch
 *
 * Buttons: the tk2dUIItems in wiredButtons call the method named by their object name less its
 * last character; a last character that is a digit is passed as the int argument, so
 * "Do_ToMenu1" calls Do_ToMenu(1) and "Do_StartGame3" calls Do_StartGame(3), while names of
 * methods without argument end in another character: "Do_SwipeR_", "Do_SwipeL_",
 * "Do_FastPlay_", "Do_Restart_", "Do_BackToSelection_".
 *
 * Fields the scene sets: menus, wiredButtons, allianceText, missionLines (4), selectionInfoText,
 * alertText, gameOverText, trueEndText, unlockNotice, unlockText, fowmanager, introRockets,
 * creditsBuilder. Found at Start: "Player1Control" (Player), "Main Camera" (TBOrbitMod,
 * NationRotations), "Cities" (citymanager), Shell.Instance.sm, UnlockManager.Instance.
 * The UI cameras should start inactive (Shell activates the kept one), so Start runs after
 * Shell.Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AI;

public class Menuswitcher : MonoBehaviour
{
	public enum MainMenus
	{
		Main = 0,
		Select_1d = 1,
		InGame = 2,
		GameOver = 3,
		TrueEnd = 4,
		Credits = 5,
		Research = 7
	}

	public enum AlertTypes
	{
		FirstStrike,
		CityDestroyed,
		ResearchCompleded,
		ArsenalReduction,
		ProspectiveImpact,
		TSARResearchRunning
	}

	#region MemberVariables
	public GameObject[] menus;
	public tk2dUIItem[] wiredButtons;
	public MainMenus currentMenu;

	// selection
	public Alliance.Name selectedAlliance = Alliance.Name.USA;
	public tk2dTextMesh allianceText;
	public tk2dTextMesh[] missionLines;
	public tk2dTextMesh selectionInfoText;

	// alerts: the first of the queue is the one on screen
	public tk2dTextMesh alertText;
	public float alertDuration = 3f;
	public List<GiveUpAlert> giveUpAlerts = new List<GiveUpAlert>();
	public List<MenuSwitcherAlert> alerts = new List<MenuSwitcherAlert>();

	// end screens and unlock notice
	public tk2dTextMesh gameOverText;
	public tk2dTextMesh trueEndText;
	public GameObject unlockNotice;
	public tk2dTextMesh unlockText;
	public float unlockNoticeTime = 4f;

	public WriteFogAlpha fowmanager;
	public IntroRocketLauncher introRockets;
	public TextCreditsBuilder creditsBuilder;

	// display name of each research step, indexed (int)branch*5 + level before the research
	// (branch order as AI.TechTree.Branches)
	public string[] uglyhctechname = new string[] {
		// MISSILE
		"IRBM", "ICBM", "advanced cruise missiles", "advanced IRBM", "advanced ICBM",
		// NATION
		"missile silos", "infrastructure", "civil defense", "hardened silos", "automatic defense",
		// RECON
		"early warning", "spy satellites", "trajectory tracking", "signals intelligence", "alliance tracking",
		// EFFICIENCY
		"fast assembly", "dual cruise production", "research labs", "rapid disarmament", "crisis command"
	};

	// the characters of the secret message (keys only); UnlockManager's migration reads the keys
	public Dictionary<string, string> cypher = new Dictionary<string, string>();

	private Player player;
	private TBOrbitMod camorbit;
	private NationRotations rotater;
	private citymanager cities;
	private SoundMachine sm;
	private UnlockManager unlockManager;

	private bool stateLoaded = false;
	private bool fastplay = false;
	private bool ending = false;
	private bool coroutineexit = false;
	private object shownAlert;
	private float alertTimer;
	#endregion

	#region UbiquitousCalls
	void Awake()
	{
		for (char c = 'a'; c <= 'z'; c++) {
			cypher[c.ToString()] = string.Empty;
		}
	}

	void Start()
	{
		player = GameObject.Find("Player1Control").GetComponent<Player>();
		camorbit = GameObject.Find("Main Camera").GetComponent<TBOrbitMod>();
		rotater = GameObject.Find("Main Camera").GetComponent<NationRotations>();
		cities = GameObject.Find("Cities").GetComponent<citymanager>();
		sm = Shell.Instance.sm;
		unlockManager = UnlockManager.Instance;

		// no game runs yet
		player.SetPause(true);
		camorbit.enabled = false;
		// enabling again lets NationRotations.OnEnable take Shell.Instance.Menuswitcher, which is
		// only set once Shell.Start has run
		rotater.enabled = false;
		rotater.enabled = true;
		introRockets.launching = true;
		if (unlockNotice) {
			unlockNotice.SetActive(false);
		}
		SetText(alertText, string.Empty);
		Do_ToMenu((int)MainMenus.Main);
	}

	void OnEnable()
	{
		foreach (tk2dUIItem item in wiredButtons) {
			item.OnClickUIItem += OnTK2DClick;
		}
	}

	void OnDisable()
	{
		foreach (tk2dUIItem item in wiredButtons) {
			item.OnClickUIItem -= OnTK2DClick;
		}
	}

	void Update()
	{
		// all Starts have run before the first Update, UnlockManager's included
		if (!stateLoaded) {
			stateLoaded = true;
			unlockManager.LoadState();
			if (!unlockManager.isAllianceUnlocked(selectedAlliance)) {
				selectedAlliance = Alliance.Name.USA;
			}
			RefreshSelection();
		}

		// the research menu closes once the player has chosen or aborted
		if (currentMenu == MainMenus.Research && player.selectedcommand != Player.Command.readyresearch) {
			Do_ToMenu((int)MainMenus.InGame);
		}

		UpdateAlerts();
	}
	#endregion

	#region Buttoncalls
	private void OnTK2DClick(tk2dUIItem uiItem)
	{
		string buttonFunction = uiItem.name.Substring(0, uiItem.name.Length - 1);
		string dummyLevel = uiItem.name.Substring(uiItem.name.Length - 1, 1);
		int buttonLevel;
		if (int.TryParse(dummyLevel, out buttonLevel)) {
			try {
				typeof(Menuswitcher).GetMethod(buttonFunction).Invoke(this, new object[] { buttonLevel });
			}
			catch (System.NullReferenceException) {
			}
		}
		else {
			try {
				typeof(Menuswitcher).GetMethod(buttonFunction).Invoke(this, null);
			}
			catch (System.NullReferenceException) {
			}
		}
	}

	public void Do_ToMenu(int menu)
	{
		// the credits builder stays active (see the scene): leaving the credits clears them
		if (currentMenu == MainMenus.Credits && creditsBuilder != null) {
			creditsBuilder.KillIt();
		}
		currentMenu = (MainMenus)menu;
		for (int i = 0; i < menus.Length; i++) {
			if (menus[i] != null) {
				menus[i].SetActive(i == menu);
			}
		}

		switch (currentMenu) {
		case MainMenus.Main:
			rotater.idlerotate = true;
			break;
		case MainMenus.Select_1d:
			rotater.enabled = true;
			rotater.idlerotate = false;
			rotater.RotateTo(selectedAlliance, 1f);
			SetText(selectionInfoText, string.Empty);
			// the unlocks earned meanwhile (saved counters and conquests) take effect
			unlockManager.LoadState();
			RefreshSelection();
			break;
		case MainMenus.Credits:
			if (creditsBuilder != null) {
				creditsBuilder.StartCoroutine(creditsBuilder.BuildCredits());
			}
			break;
		}
	}

	public void Do_SwipeR()
	{
		StepAlliance(1);
	}

	public void Do_SwipeL()
	{
		StepAlliance(-1);
	}

	/// <summary>
	/// Starts a game for the selected alliance against that many CPU enemies.
	/// </summary>
	public void Do_StartGame(int enemies)
	{
		if (currentMenu != MainMenus.Select_1d) {
			return;
		}

		DisableFastPlay();
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;

		player.playeralliance = selectedAlliance;
		int maxAdditional = Mathf.Max(0, enemies - (unlockManager.NrOfUnlockedNations() - 1));
		List<Nation> playerNations = AIGame.Instance.StartGame(selectedAlliance, enemies, maxAdditional);

		if (playerNations == null) {
			return;
		}

		EnterGame(playerNations);
	}

	/// <summary>
	/// Toggles fast play during a game.
	/// </summary>
	public void Do_FastPlay()
	{
		if (fastplay) {
			DisableFastPlay();
			return;
		}
		if (currentMenu != MainMenus.InGame || player.GetPause() || player.selectedcommand != Player.Command.none) {
			return;
		}
		fastplay = true;
		Time.timeScale = AISettings.FAST_PLAY_TIMESCALE;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
	}

	/// <summary>
	/// From an end screen: the same alliances play again.
	/// </summary>
	public void Do_Restart()
	{
		if (currentMenu != MainMenus.GameOver && currentMenu != MainMenus.TrueEnd) {
			return;
		}
		rotater.truewinrotate = false;
		GameOver.Instance.SoftReset();
		sm.RequestStateMachineChange(SoundMachine.MusicStates.MainMusic);
		EnterGame(player.AssignedAI.DME.Alliance.Nations);
	}

	/// <summary>
	/// From an end screen back to the alliance selection.
	/// </summary>
	public void Do_BackToSelection()
	{
		if (currentMenu != MainMenus.GameOver && currentMenu != MainMenus.TrueEnd) {
			return;
		}
		rotater.truewinrotate = false;
		GameOver.Instance.HardReset();
		sm.RequestStateMachineChange(SoundMachine.MusicStates.MainMusic);
		introRockets.launching = true;
		Do_ToMenu((int)MainMenus.Select_1d);
	}
	#endregion

	#region Game
	void EnterGame(List<Nation> playerNations)
	{
		player.SetPause(false);
		StartCoroutine(StartFogDelayed(playerNations));
		sm.RequestStateMachineChange(SoundMachine.MusicStates.ToGameTransition);

		// the reverse of GameOver.EndGame
		rotater.idlerotate = false;
		rotater.truewinrotate = false;
		rotater.enabled = false;
		camorbit.enabled = true;
		introRockets.launching = false;
		introRockets.DestroyMyRockets();

		EvdarelCommon.AnalyticsCommon.logEvent("Game:Start", true);
		Do_ToMenu((int)MainMenus.InGame);
	}

	IEnumerator StartFogDelayed(List<Nation> playerNations)
	{
		// a reset has just started the fog's EndFog, whose kill flag holds for 0.2 s
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(fowmanager.StartFog(playerNations));
	}

	public void DisableFastPlay()
	{
		if (fastplay) {
			fastplay = false;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = Time.timeScale * 0.02f;
		}
	}

	public void AskMenuswitcherForDrama()
	{
		sm.RequestStateMachineChange(SoundMachine.MusicStates.ToDramaTransition);
	}

	public void AskMenuswitcherToDestroy(GameObject go)
	{
		StartCoroutine(DestroyAfterLaunch(go));
	}

	IEnumerator DestroyAfterLaunch(GameObject go)
	{
		yield return new WaitForSeconds(1f);
		if (go) {
			Destroy(go);
		}
	}

	public IEnumerator CoroutineKiller()
	{
		coroutineexit = true;
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexit = false;
	}
	#endregion

	#region Selection
	void StepAlliance(int direction)
	{
		Array names = Enum.GetValues(typeof(Alliance.Name));
		int index = Array.IndexOf(names, selectedAlliance);
		for (int i = 0; i < names.Length; i++) {
			index = (index + direction + names.Length) % names.Length;
			Alliance.Name candidate = (Alliance.Name)names.GetValue(index);
			if (candidate != Alliance.Name.neutral && unlockManager.isAllianceUnlocked(candidate)) {
				selectedAlliance = candidate;
				break;
			}
		}
		rotater.RotateTo(selectedAlliance, 1f);
		SetText(selectionInfoText, string.Empty);
		RefreshSelection();
	}

	void RefreshSelection()
	{
		SetText(allianceText, AllianceLabel(selectedAlliance));
		for (int i = 0; i < missionLines.Length; i++) {
			string line = string.Empty;
			if (unlockManager.CheckLineAvailability(i, selectedAlliance)) {
				line = (unlockManager.CheckLineDone(i, selectedAlliance) ? "[x] " : "[ ] ") + unlockManager.CheckLineMessage(i, selectedAlliance);
			}
			SetText(missionLines[i], line);
		}
	}
	#endregion

	#region Alerts
	public void RegisterAlert(string a, string b, AlertTypes type)
	{
		foreach (MenuSwitcherAlert pending in alerts) {
			if (pending.type == type && pending.attackAlliance == a && pending.targetContinent == b) {
				return;
			}
		}

		MenuSwitcherAlert alert = new MenuSwitcherAlert();
		alert.attackAlliance = a;
		alert.targetContinent = b;
		alert.type = type;
		alert.time = DateTime.Now;
		if (type == AlertTypes.ResearchCompleded) {
			alert.research = a;
		}
		else if (type == AlertTypes.TSARResearchRunning) {
			alert.research = b;
		}
		alerts.Add(alert);

		if (type == AlertTypes.ArsenalReduction) {
			StartCoroutine(CheckForTrueEndingSoon());
		}
	}

	IEnumerator CheckForTrueEndingSoon()
	{
		// the disarming nation reports its update right after the alert; the enemies' arsenals are
		// counted again first (the decision map does so only every 5 s)
		yield return new WaitForEndOfFrame();
		foreach (AIWrapper enemy in AIGame.Instance.EnemyAIs) {
			enemy.SC.DME.Recalculate();
		}
		GameOver.Instance.CheckForTrueEnding();
	}

	public void RegisterGiveUpAlert(Alliance.Name alliance, bool destroyed)
	{
		GiveUpAlert alert = new GiveUpAlert();
		alert.theAlliance = alliance;
		alert.destroyed = destroyed;
		giveUpAlerts.Add(alert);
	}

	public void KillAlerts()
	{
		alerts.Clear();
		giveUpAlerts.Clear();
		shownAlert = null;
		alertTimer = 0f;
		SetText(alertText, string.Empty);
	}

	void UpdateAlerts()
	{
		if (shownAlert != null) {
			if (Time.timeScale > 0f) {
				alertTimer -= Time.deltaTime / Time.timeScale;
			}
			if (alertTimer > 0f) {
				return;
			}
			giveUpAlerts.Remove(shownAlert as GiveUpAlert);
			alerts.Remove(shownAlert as MenuSwitcherAlert);
			shownAlert = null;
			SetText(alertText, string.Empty);
		}

		if (giveUpAlerts.Count > 0) {
			shownAlert = giveUpAlerts[0];
			SetText(alertText, Wording(giveUpAlerts[0]));
			alertTimer = alertDuration;
		}
		else if (alerts.Count > 0) {
			shownAlert = alerts[0];
			SetText(alertText, Wording(alerts[0]));
			alertTimer = alertDuration;
		}
	}

	string Wording(GiveUpAlert alert)
	{
		if (alert.destroyed) {
			return AllianceLabel(alert.theAlliance) + " has been wiped out";
		}
		return AllianceLabel(alert.theAlliance) + " gives up";
	}

	string Wording(MenuSwitcherAlert alert)
	{
		switch (alert.type) {
		case AlertTypes.FirstStrike:
			if (string.IsNullOrEmpty(alert.targetContinent)) {
				return "first strike by " + AllianceLabel(alert.attackAlliance) + "!";
			}
			return "first strike by " + AllianceLabel(alert.attackAlliance) + " on " + ContinentLabel(alert.targetContinent) + "!";
		case AlertTypes.CityDestroyed:
			return alert.attackAlliance + " destroyed, population " + alert.targetContinent + " lost";
		case AlertTypes.ResearchCompleded:
			return "research completed: " + alert.research;
		case AlertTypes.ArsenalReduction:
			return AllianceLabel(alert.attackAlliance) + " reduces its arsenal";
		case AlertTypes.ProspectiveImpact:
			return "incoming rocket: impact ahead";
		case AlertTypes.TSARResearchRunning:
			return AllianceLabel(alert.attackAlliance) + " is researching a super weapon: " + alert.research;
		}
		return string.Empty;
	}
	#endregion

	#region End
	public IEnumerator EndAnimation(bool playerWon)
	{
		if (ending) {
			yield break;
		}
		ending = true;
		DisableFastPlay();
		player.CleanUpRequest();
		player.SetPause(true);
		if (currentMenu == MainMenus.Research) {
			Do_ToMenu((int)MainMenus.InGame);
		}

		// the world runs on in slow motion for a while
		Time.timeScale = 0.3f;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		float t = 0f;
		while (t < 3f) {
			if (coroutineexit) {
				break;
			}
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / Time.timeScale;
		}
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;

		if (!coroutineexit) {
			if (playerWon) {
				GameOver.Instance.PlayerWon();
			}
			else {
				GameOver.Instance.PlayerLost();
			}
		}
		ending = false;
	}

	public IEnumerator TrueWinAnimation()
	{
		if (ending) {
			yield break;
		}
		ending = true;
		DisableFastPlay();
		player.SetPause(true);
		if (currentMenu == MainMenus.Research) {
			Do_ToMenu((int)MainMenus.InGame);
		}
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;

		// the camera leaves the orbit and circles the quiet globe from afar
		camorbit.enabled = false;
		rotater.truewinrotate = true;
		rotater.idlerotate = true;
		rotater.enabled = true;
		float t = 0f;
		while (t < 5f) {
			if (coroutineexit) {
				break;
			}
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / Time.timeScale;
		}

		if (!coroutineexit) {
			unlockManager.foundTrueEnding = true;
			GameOver.Instance.PlayerTrueEnd();
		}
		ending = false;
	}

	public IEnumerator UpdateGameOverScreen(bool playerWon)
	{
		Do_ToMenu((int)MainMenus.GameOver);
		sm.RequestStateMachineChange(SoundMachine.MusicStates.ToFinishTransition);
		return ShowFigures(gameOverText, playerWon ? "you won" : "you lost");
	}

	public IEnumerator UpdateTrueEndScreen()
	{
		Do_ToMenu((int)MainMenus.TrueEnd);
		sm.RequestStateMachineChange(SoundMachine.MusicStates.ToFinishTransition);
		return ShowFigures(trueEndText, "true ending: no rockets left");
	}

	// the figures appear line by line
	IEnumerator ShowFigures(tk2dTextMesh textMesh, string headline)
	{
		cities.calculatePopulation();
		int seconds = Mathf.FloorToInt(player.totaltime);
		string[] lines = new string[] {
			headline,
			"time " + (seconds / 60) + ":" + (seconds % 60).ToString("00"),
			"megatons " + player.totaldamage.ToString("0.0"),
			"population lost " + (cities.totalpopulation - cities.restpopulation)
		};
		string shown = string.Empty;
		for (int i = 0; i < lines.Length; i++) {
			if (coroutineexit) {
				yield break;
			}
			shown += (i > 0 ? "\n" : string.Empty) + lines[i];
			SetText(textMesh, shown);
			sm.StartExternalSoundPlay(2);
			yield return new WaitForSeconds(0.5f);
		}
		sm.StartExternalSoundPlay(3);
	}

	public IEnumerator ShowUnlockMenu(Alliance.Name alliance)
	{
		// one notice at a time
		while (unlockNotice.activeSelf) {
			yield return new WaitForEndOfFrame();
		}
		SetText(unlockText, "new alliance unlocked: " + AllianceLabel(alliance));
		unlockNotice.SetActive(true);
		float t = 0f;
		while (t < unlockNoticeTime) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime / Time.timeScale;
		}
		unlockNotice.SetActive(false);
	}
	#endregion

	#region Text
	/// <summary>
	/// Writes the text into the text mesh one character per step, delay seconds apart.
	/// </summary>
	public IEnumerator DecodeText(string text, tk2dTextMesh textMesh, float delay)
	{
		for (int i = 1; i <= text.Length; i++) {
			if (textMesh == null) {
				yield break;
			}
			textMesh.text = text.Substring(0, i);
			textMesh.Commit();
			yield return new WaitForSeconds(delay);
		}
	}

	void SetText(tk2dTextMesh textMesh, string text)
	{
		if (textMesh != null) {
			textMesh.text = text;
			textMesh.Commit();
		}
	}

	static string AllianceLabel(string lowerName)
	{
		foreach (Alliance.Name name in Enum.GetValues(typeof(Alliance.Name))) {
			if (name.ToString().ToLower() == lowerName) {
				return AllianceLabel(name);
			}
		}
		return lowerName;
	}

	static string AllianceLabel(Alliance.Name alliance)
	{
		switch (alliance) {
		case Alliance.Name.USA: return "usa";
		case Alliance.Name.WesternEurope: return "western europe";
		case Alliance.Name.NorthKorea: return "north korea";
		case Alliance.Name.Russia: return "russia";
		case Alliance.Name.IndiaPakistan: return "india&pakistan";
		case Alliance.Name.SouthAfrica: return "south africa";
		case Alliance.Name.China: return "china";
		case Alliance.Name.Brasil: return "brazil";
		case Alliance.Name.Australia: return "australia";
		case Alliance.Name.Israel: return "israel";
		case Alliance.Name.Iran: return "iran";
		}
		return alliance.ToString().ToLower();
	}

	// "02_Continent_SA" -> "sa"
	static string ContinentLabel(string objectName)
	{
		int at = objectName.LastIndexOf("Continent_");
		if (at >= 0) {
			return objectName.Substring(at + "Continent_".Length).ToLower();
		}
		return objectName.ToLower();
	}
	#endregion
}
