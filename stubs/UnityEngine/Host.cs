// Stand-in for Unity's engine: the host's handle (not a Unity API). The host builds scenes, registers prefabs,
// resources and levels, steps frames and feeds input; Unity's player loop does this in the real engine.
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Unscaled seconds per frame.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Folders Application.dataPath / persistentDataPath / streamingAssetsPath return.</summary>
		public static string DataPath, PersistentDataPath, StreamingAssetsPath;

		/// <summary>Where Debug.Log/LogWarning/LogError, print and script exceptions are written.</summary>
		public static System.IO.TextWriter Log = Console.Out;

		/// <summary>
		/// build() creates GameObjects and components and sets fields; no lifecycle messages while it runs.
		/// Afterwards every script on an active object gets Awake (creation order), then OnEnable; Start comes
		/// before its first Update.
		/// </summary>
		public static void LoadScene(Action build) { Engine.LoadScene(build); }

		/// <summary>Marks root's tree as an asset: not in the scene, no lifecycle, not found by Find/FindObjectsOfType/tags.</summary>
		public static GameObject MakePrefab(GameObject root)
		{
			var tree = root.CollectTree();
			foreach (GameObject g in tree) g.m_IsAsset = true;
			Engine.Refresh(tree);
			return root;
		}

		/// <summary>Resources.Load(path) returns asset.</summary>
		public static void RegisterResource(string path, Object asset) { Engine.Resources[path] = asset; }

		/// <summary>Application.LoadLevel(name) runs build after clearing the scene (DontDestroyOnLoad objects stay).</summary>
		public static void RegisterLevel(string name, Action build) { Engine.Levels[name] = build; }

		/// <summary>
		/// Runs frames: time, input edges, Start, FixedUpdate, Update, coroutines, Invoke, animations, LateUpdate,
		/// OnGUI, then end of frame (WaitForEndOfFrame coroutines, Destroy, LoadLevel).
		/// </summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		/// <summary>Runs frames until scaled Time.time grew by seconds (at most 100000 frames).</summary>
		public static void Advance(float seconds)
		{
			double target = Time.s_Time + seconds;
			for (int n = 0; n < 100000 && Time.s_Time < target - 1e-6; n++) Engine.Frame();
		}

		/// <summary>Next frame: Input.mousePosition = screen and GetKeyDown(Mouse0) true for that frame.</summary>
		public static void MouseDown(Vector2 screen) { Input.Queue(true, screen); }

		/// <summary>Next frame (after any earlier queued press): GetKeyUp(Mouse0) true for that frame.</summary>
		public static void MouseUp(Vector2 screen) { Input.Queue(false, screen); }

		/// <summary>In the next OnGUI pass, GUI.Button with this label returns true once.</summary>
		public static void ClickGUI(string label) { GUI.s_PendingClick = label; }

		/// <summary>
		/// OnApplicationQuit, then everything destroyed (scene, DontDestroyOnLoad, prefabs); time, input,
		/// resources and levels reset; PlayerPrefs read again from its file on next use.
		/// </summary>
		public static void Clear() { Engine.Clear(); }
	}
}
