/*
 * The host's part for one run of the game: Start loads the scene (Scene.Build) through the engine
 * stand-in's host handle and lets the first frames run; Run executes one command of the example
 * and returns what it printed, together with whatever the game logged meanwhile ("log: ..." lines).
 *
 * Commands (one a line):
 *   tap <NationName>     mouse press and release at the nation's screen point
 *   tapxy <x> <y>        mouse press and release at a screen point
 *   click <ObjectName>   a click on the active tk2dUIItem (button) of that name
 *   swipe left|right     a swipe gesture, handed to the main camera's swipe recognizer
 *   gui <label>          a click on the GUI button with that label (next OnGUI)
 *   wait <seconds>       let that many seconds of game time pass
 *   send <ObjectName> <Method> [number]   what a button wired in the scene does: SendMessage to that
 *                        object (every behaviour on it with the method; a number is passed as a float)
 *   state                the current menu, the nations, rockets in flight, alerts, the player's figures
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using AI;

public class Game
{
	/// <summary>Frames stepped after loading the scene: Awake/Start, the layout choice, the first Updates.</summary>
	public const int StartFrames = 3;

	readonly StringWriter log = new StringWriter();
	int logTaken;

	Game()
	{
	}

	/// <summary>
	/// A fresh start of the app: clears the engine, points its persistent and streaming folders into
	/// dataDir (the saved prefs live there), loads the scene (or, atLoader, the OBB loader's scene,
	/// which loads the game's) and runs the first frames.
	/// </summary>
	public static Game Start(string dataDir, bool atLoader = false)
	{
		Game game = new Game();
		Directory.CreateDirectory(dataDir);
		SetPaths(dataDir);
		// Clear reloads PlayerPrefs from its file under the persistent data path set just before
		Host.Clear();
		SetPaths(dataDir);
		Host.Log = game.log;
		// the game's scene is "scene_0": the OBB loader (Loader.FetchOBB) loads it by that name
		Host.RegisterLevel("scene_0", Scene.Build);
		Host.LoadScene(atLoader ? (Action)Scene.BuildLoader : Scene.Build);
		Host.Step(StartFrames);
		return game;
	}

	static void SetPaths(string dataDir)
	{
		// the app's bundled data (src/Raw, copied beside the program): the save database the game copies
		Host.DataPath = AppContext.BaseDirectory;
		Host.PersistentDataPath = dataDir;
		Host.StreamingAssetsPath = Path.Combine(dataDir, "streaming");
	}

	/// <summary>What the game logged since the last call (each line as "log: ...").</summary>
	public string TakeOutput()
	{
		StringBuilder sb = log.GetStringBuilder();
		string text = sb.ToString(logTaken, sb.Length - logTaken);
		logTaken = sb.Length;
		if (text.Length == 0) {
			return string.Empty;
		}
		StringBuilder outText = new StringBuilder();
		foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n')) {
			outText.Append("log: ").Append(line).Append('\n');
		}
		return outText.ToString();
	}

	/// <summary>Runs one command line and returns its output (ends with a newline).</summary>
	public string Run(string commandLine)
	{
		string result;
		try {
			result = Execute(commandLine.Trim());
		}
		catch (Exception e) {
			Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
			result = "error: " + inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace;
		}
		if (result.Length > 0 && !result.EndsWith("\n")) {
			result += "\n";
		}
		return TakeOutput() + result;
	}

	string Execute(string line)
	{
		string[] parts = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) {
			return string.Empty;
		}
		string cmd = parts[0].ToLowerInvariant();
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;

		switch (cmd) {
		case "tap":
			return TapNation(arg);
		case "tapxy": {
			string[] xy = arg.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			if (xy.Length != 2 || !TryFloat(xy[0], out x) || !TryFloat(xy[1], out y)) {
				return "usage: tapxy <x> <y>";
			}
			Tap(new Vector2(x, y));
			return "tapped " + Fmt(x) + " " + Fmt(y);
		}
		case "click":
			return Click(arg);
		case "swipe":
			return Swipe(arg);
		case "gui":
			if (arg.Length == 0) {
				return "usage: gui <label>";
			}
			Host.ClickGUI(arg);
			Host.Step(1);
			return "clicked gui \"" + arg + "\"";
		case "wait": {
			float seconds;
			if (!TryFloat(arg, out seconds) || seconds < 0f) {
				return "usage: wait <seconds>";
			}
			float before = Time.time;
			Host.Advance(seconds);
			return "waited " + Fmt(Time.time - before) + " s (game time " + Fmt(Time.time) + " s)";
		}
		case "send":
			return Send(arg);
		case "state":
			return State();
		default:
			return "unknown command: " + line + " (tap, tapxy, click, swipe, gui, wait, send, state)";
		}
	}

	#region Input

	string TapNation(string name)
	{
		if (name.Length == 0) {
			return "usage: tap <NationName>";
		}
		Nation nation = FindNation(name);
		if (nation == null) {
			return "tap: no nation named " + name;
		}
		Vector2 p;
		string where = ScreenPoint(nation, out p);
		if (where == null) {
			return "tap " + name + ": not in front of the camera";
		}
		Tap(p);
		return "tapped " + name + " at " + Fmt(p.x) + " " + Fmt(p.y) + (where.Length > 0 ? " (" + where + ")" : string.Empty);
	}

	static void Tap(Vector2 p)
	{
		Host.MouseDown(p);
		Host.Step(1);
		Host.MouseUp(p);
		Host.Step(1);
	}

	string Click(string name)
	{
		if (name.Length == 0) {
			return "usage: click <ObjectName>";
		}
		tk2dUIItem item = null;
		foreach (tk2dUIItem candidate in Live<tk2dUIItem>()) {
			if (candidate.gameObject.name == name && candidate.enabled && candidate.gameObject.activeInHierarchy) {
				item = candidate;
				break;
			}
		}
		if (item == null) {
			return "click: no button " + name + " on screen";
		}
		Collider c = item.GetComponent<Collider>();
		if (c != null && !c.enabled) {
			return "click " + name + ": the button is disabled";
		}
		item.SimulateClick();
		Host.Step(1);
		return "clicked " + name;
	}

	string Swipe(string direction)
	{
		FingerGestures.SwipeDirection dir;
		switch (direction.ToLowerInvariant()) {
		case "left":
			dir = FingerGestures.SwipeDirection.Left;
			break;
		case "right":
			dir = FingerGestures.SwipeDirection.Right;
			break;
		default:
			return "usage: swipe left|right";
		}
		SwipeRecognizer recognizer = null;
		foreach (SwipeRecognizer r in Live<SwipeRecognizer>()) {
			recognizer = r;
			break;
		}
		SwipeGesture gesture = recognizer != null ? recognizer.Recognize(dir) : null;
		Host.Step(1);
		return gesture != null ? "swiped " + direction : "swipe " + direction + ": no swipe recognizer listening";
	}

	// The engine logs an error when no behaviour on the object has the method.
	static string Send(string arg)
	{
		string[] a = arg.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float number = 0f;
		if (a.Length < 2 || a.Length > 3 || (a.Length == 3 && !TryFloat(a[2], out number))) {
			return "usage: send <ObjectName> <Method> [number]";
		}
		GameObject go = GameObject.Find(a[0]);
		if (go == null) {
			return "send: no object named " + a[0];
		}
		go.SendMessage(a[1], a.Length == 3 ? (object)number : null);
		Host.Step(1);
		return "sent " + a[1] + (a.Length == 3 ? " " + Fmt(number) : string.Empty) + " to " + a[0];
	}

	#endregion

	#region State

	/// <summary>The state as the command "state" prints it.</summary>
	public string State()
	{
		StringBuilder sb = new StringBuilder();
		Shell shell = Shell.Instance;
		Menuswitcher ms = shell != null ? shell.Menuswitcher : null;
		Player player = FindPlayer();
		UnlockManager unlock = UnlockManager.Instance;

		// menu, time, layout
		sb.Append("menu: ").Append(ms != null ? ms.currentMenu.ToString() : "-");
		sb.Append(" | game time ").Append(Fmt(Time.time)).Append(" s, time scale ").Append(Fmt(Time.timeScale));
		if (shell != null) {
			sb.Append(" | layout ").Append(shell.IsMobileLayout ? "phone" : "pad");
			if (shell.UiCam != null) {
				sb.Append(" (").Append(shell.UiCam.name).Append(")");
			}
		}
		sb.Append('\n');

		// camera
		Camera cam = Camera.main;
		if (cam != null) {
			NationRotations rot = cam.GetComponent<NationRotations>();
			TBOrbitMod orbit = cam.GetComponent<TBOrbitMod>();
			string mode = "still";
			if (rot != null && rot.enabled) {
				mode = rot.idlerotate ? "idle rotation" : "turned by the menu";
			}
			else if (orbit != null && orbit.enabled) {
				mode = "orbit (in game)";
			}
			Vector3 e = cam.transform.eulerAngles;
			sb.Append("camera: ").Append(mode).Append(", angles ").Append(Fmt(e.x)).Append(' ').Append(Fmt(e.y));
			sb.Append(", distance ").Append(Fmt(cam.transform.position.magnitude)).Append('\n');
		}

		// music
		if (shell != null && shell.sm != null) {
			SoundMachine sm = shell.sm;
			AudioSource music = sm.MusicTrack;
			sb.Append("music: ").Append(sm.musicState);
			if (music != null) {
				sb.Append(", ").Append(music.clip != null ? music.clip.name : "no clip");
				sb.Append(music.isPlaying ? " playing" : " stopped");
				sb.Append(", volume ").Append(Fmt(music.volume));
			}
			sb.Append('\n');
		}

		// unlocks and saved progress
		if (unlock != null) {
			List<string> unlocked = new List<string>();
			foreach (Alliance.Name name in Enum.GetValues(typeof(Alliance.Name))) {
				if (name != Alliance.Name.neutral && unlock.isAllianceUnlocked(name)) {
					unlocked.Add(name.ToString());
				}
			}
			sb.Append("unlocked: ").Append(string.Join(" ", unlocked.ToArray()));
			sb.Append(" | games ").Append(unlock.NrOfGames());
			sb.Append(" | progress ").Append(Fmt(unlock.totalpercentage)).Append("%\n");
		}

		// analytics
		List<string> events = EvdarelCommon.AnalyticsCommon.LoggedEvents;
		if (events.Count > 0) {
			sb.Append("analytics: ").Append(string.Join(" | ", events.ToArray())).Append('\n');
		}

		// menu texts
		if (ms != null) {
			if (ms.currentMenu == Menuswitcher.MainMenus.Select_1d) {
				sb.Append("selection: ").Append(ms.selectedAlliance).Append(" \"").Append(Text(ms.allianceText)).Append("\"");
				if (Text(ms.selectionInfoText).Length > 0) {
					sb.Append(" | ").Append(Text(ms.selectionInfoText));
				}
				sb.Append('\n');
				if (ms.missionLines != null) {
					foreach (tk2dTextMesh line in ms.missionLines) {
						if (Text(line).Length > 0) {
							sb.Append("  mission: ").Append(Text(line)).Append('\n');
						}
					}
				}
			}
			if (ms.currentMenu == Menuswitcher.MainMenus.GameOver) {
				sb.Append("game over: ").Append(Text(ms.gameOverText).Replace("\n", " | ")).Append('\n');
			}
			if (ms.currentMenu == Menuswitcher.MainMenus.TrueEnd) {
				sb.Append("true end: ").Append(Text(ms.trueEndText).Replace("\n", " | ")).Append('\n');
			}
		}

		// player
		if (player != null) {
			sb.Append("player: alliance ").Append(player.playeralliance);
			sb.Append(", ").Append(player.GetPause() ? "paused" : "playing");
			sb.Append(", command ").Append(player.selectedcommand);
			sb.Append(", selected ").Append(player.selectednation != null ? player.selectednation.name : "-");
			sb.Append(", time ").Append(Fmt(player.totaltime)).Append(" s, megatons ").Append(Fmt(player.totaldamage));
			if (player.AssignedAI != null && player.AssignedAI.DME != null) {
				sb.Append(", nations ").Append(player.AssignedAI.DME.Alliance.Nations.Count);
				sb.Append(", rockets ").Append(player.AssignedAI.DME.NumRocketsTotal);
			}
			sb.Append('\n');
		}

		// AIs in the game
		if (AIGame.Instance != null && AIGame.Instance.EnemyAIs != null && AIGame.Instance.PlayerAI != null) {
			sb.Append("game: mode ").Append(AIGame.Instance.GameCommandMode).Append(", enemies");
			foreach (AIWrapper w in AIGame.Instance.EnemyAIs) {
				sb.Append(' ').Append(w.allianceName);
				if (w.SC != null) {
					sb.Append('(').Append(w.SC.CommandMode).Append(w.IsRunning ? string.Empty : ", out").Append(')');
				}
			}
			sb.Append('\n');
		}

		// fog of war
		GameObject nationsGO = GameObject.Find("Nations");
		WriteFogAlpha fog = nationsGO != null ? nationsGO.GetComponent<WriteFogAlpha>() : null;
		if (fog != null && fog.therenderer != null && fog.therenderer.enabled) {
			sb.Append("fog of war: shown, alpha ").Append(Fmt(fog.therenderer.sharedMaterial.color.a)).Append('\n');
		}

		// nations
		sb.Append("nations:\n");
		foreach (Nation n in AllNations()) {
			sb.Append("  ").Append(Pad(n.name, 16)).Append(' ').Append(Pad(n.currentAllianceName.ToString(), 14)).Append(' ');
			sb.Append(Pad(n.currentstate.ToString(), 11));
			sb.Append(" health ").Append(Pad(n.health.ToString(), 2));
			sb.Append(" rockets ").Append(n.rocketAmount[0]).Append('/').Append(n.rocketAmount[1]).Append('/').Append(n.rocketAmount[2]);
			sb.Append(" cap ").Append(n.MaxRocketCapacity);
			Vector2 p;
			string where = ScreenPoint(n, out p);
			if (where == null || where.Length > 0) {
				sb.Append("  (not visible)");
			}
			else {
				sb.Append("  at ").Append(Fmt(p.x)).Append(' ').Append(Fmt(p.y));
			}
			sb.Append('\n');
		}

		// weapons in flight
		List<string> flying = new List<string>();
		foreach (Rocket r in Live<Rocket>()) {
			flying.Add(CloneName(r.name) + " of " + r.allianceName + " at " + Fmt(r.LerpPos * 100f) + "%");
		}
		foreach (StealthBomber b in Live<StealthBomber>()) {
			flying.Add(CloneName(b.name) + " of " + b.allianceName + (b.cloacked ? " (cloaked)" : string.Empty));
		}
		foreach (Rocket_Intercept ri in Live<Rocket_Intercept>()) {
			flying.Add(CloneName(ri.name));
		}
		int dummies = Live<RocketDummy>().Count;
		sb.Append("rockets in flight: ").Append(flying.Count);
		if (flying.Count > 0) {
			sb.Append(" - ").Append(string.Join(", ", flying.ToArray()));
		}
		if (dummies > 0) {
			sb.Append(" | intro rockets: ").Append(dummies);
		}
		sb.Append('\n');

		// alerts
		if (ms != null) {
			sb.Append("alerts: ");
			string shown = Text(ms.alertText);
			sb.Append(shown.Length > 0 ? "\"" + shown + "\"" : "none shown");
			sb.Append(", queued ").Append(ms.alerts.Count).Append(", give-ups ").Append(ms.giveUpAlerts.Count);
			if (ms.unlockNotice != null && ms.unlockNotice.activeInHierarchy) {
				sb.Append(" | unlock notice \"").Append(Text(ms.unlockText)).Append("\"");
			}
			foreach (AlertView view in Live<AlertView>()) {
				if (view.gameObject.activeInHierarchy) {
					sb.Append(" | alert view \"").Append(Text(view.headlineText)).Append(": ").Append(Text(view.messageText)).Append("\"");
				}
			}
			sb.Append('\n');
		}

		// tutorial
		Tutorial tutorial = Tutorial.Instance;
		if (tutorial != null && tutorial.overlay != null && tutorial.overlay.activeInHierarchy) {
			sb.Append("tutorial: \"").Append(Text(tutorial.pageText)).Append("\" (next: ").Append(tutorial.nextButton.name).Append(")\n");
		}

		// radial menu
		radialmaster radial = shell != null ? shell.Radialmaster : null;
		if (radial != null) {
			sb.Append("radial menu: ");
			if (!radial.gameObject.activeInHierarchy || player == null || player.selectedcommand == Player.Command.none) {
				sb.Append("closed");
			}
			else {
				List<string> buttons = new List<string>();
				bool moving = false;
				for (int i = 0; i < radial.thebuttons.Length; i++) {
					Transform button = radial.thebuttons[i];
					if (button == null || !button.gameObject.activeInHierarchy) {
						continue;
					}
					tk2dUIItem item = button.GetComponent<tk2dUIItem>();
					bool ready = radial.buttoncolliders[i] != null && radial.buttoncolliders[i].enabled;
					if (radial.animatebutton != null && i < radial.animatebutton.Length && radial.animatebutton[i]) {
						moving = true;
					}
					buttons.Add((item != null ? item.name : button.name) + (ready ? string.Empty : "(opening)"));
				}
				sb.Append("open at ").Append(player.selectednation != null ? player.selectednation.name : "-");
				sb.Append(" [").Append(string.Join(" ", buttons.ToArray())).Append("]");
				if (moving) {
					sb.Append(" moving");
				}
			}
			sb.Append('\n');
		}

		// HUD
		GameObject hud = GameObject.Find("HUD");
		if (hud != null) {
			List<string> hudButtons = new List<string>();
			foreach (HUDButton b in hud.GetComponentsInChildren<HUDButton>()) {
				Transform status = b.transform.Find("Status");
				Collider c = b.GetComponent<Collider>();
				hudButtons.Add(b.name + " \"" + (status != null ? Text(status.GetComponent<tk2dTextMesh>()) : string.Empty) + "\"" + (c != null && c.enabled ? string.Empty : " off"));
			}
			sb.Append("hud: ").Append(string.Join(", ", hudButtons.ToArray())).Append('\n');
		}

		return sb.ToString();
	}

	#endregion

	#region Helpers

	static Nation FindNation(string name)
	{
		foreach (Nation n in AllNations()) {
			if (n.name == name) {
				return n;
			}
		}
		foreach (Nation n in AllNations()) {
			if (string.Equals(n.name, name, StringComparison.OrdinalIgnoreCase)) {
				return n;
			}
		}
		return null;
	}

	static IEnumerable<Nation> AllNations()
	{
		if (AIGame.Instance != null && AIGame.Instance.AllNations != null) {
			List<Nation> list = new List<Nation>(AIGame.Instance.AllNations);
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
		List<Nation> live = Live<Nation>();
		live.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return live;
	}

	/// <summary>
	/// The screen point of a nation. Returns null if it is behind the camera, "" if the camera sees
	/// it, or a note if the globe hides it (the point is then on the globe's near side).
	/// </summary>
	static string ScreenPoint(Nation nation, out Vector2 point)
	{
		point = Vector2.zero;
		Camera cam = Camera.main;
		if (cam == null) {
			return null;
		}
		Vector3 s = cam.WorldToScreenPoint(nation.transform.position);
		if (s.z <= 0f) {
			return null;
		}
		point = new Vector2(s.x, s.y);
		if (s.x < 0f || s.y < 0f || s.x > Screen.width || s.y > Screen.height) {
			return "off screen";
		}
		// hidden if the ray to the point meets the globe well before the nation
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(point), out hit, Mathf.Infinity, 1 << Scene.SelectorLayer)) {
			if ((hit.point - nation.transform.position).magnitude > Scene.GlobeRadius * 0.2f) {
				return "behind the globe";
			}
		}
		return string.Empty;
	}

	static Player FindPlayer()
	{
		GameObject go = GameObject.Find("Player1Control");
		return go != null ? go.GetComponent<Player>() : null;
	}

	static List<T> Live<T>() where T : UnityEngine.Object
	{
		List<T> list = new List<T>();
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		if (found != null) {
			foreach (UnityEngine.Object o in found) {
				T t = o as T;
				if (t != null) {
					list.Add(t);
				}
			}
		}
		return list;
	}

	static string Text(tk2dTextMesh mesh)
	{
		return mesh != null && mesh.text != null ? mesh.text : string.Empty;
	}

	static string CloneName(string name)
	{
		return name.Replace("(Clone)", string.Empty).Trim();
	}

	static string Pad(string s, int width)
	{
		return s.Length >= width ? s : s + new string(' ', width - s.Length);
	}

	static bool TryFloat(string s, out float f)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	static string Fmt(float f)
	{
		double v = Math.Round(f, 2);
		return (v == 0.0 ? 0.0 : v).ToString("0.##", CultureInfo.InvariantCulture);
	}

	#endregion
}
