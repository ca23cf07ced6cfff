// Stand-in for Unity's engine: Input (mouse edges and position set by the host; no touches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly Queue<KeyValuePair<bool, Vector2>> s_Pending = new Queue<KeyValuePair<bool, Vector2>>();
		static Vector3 s_MousePosition;
		static bool s_Down, s_Up;

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && s_Down; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && s_Up; }

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		/// <summary>Host side: a press (down = true) or release that shows in the next frame.</summary>
		internal static void Queue(bool down, Vector2 screen) { s_Pending.Enqueue(new KeyValuePair<bool, Vector2>(down, screen)); }

		/// <summary>One queued edge per frame: position and GetKeyDown/GetKeyUp for that frame.</summary>
		internal static void BeginFrame()
		{
			s_Down = s_Up = false;
			if (s_Pending.Count == 0) return;
			var e = s_Pending.Dequeue();
			s_MousePosition = e.Value;
			if (e.Key) s_Down = true; else s_Up = true;
		}

		internal static void EndFrame() { s_Down = s_Up = false; }

		internal static void Reset()
		{
			s_Pending.Clear();
			s_Down = s_Up = false;
			s_MousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}
}
