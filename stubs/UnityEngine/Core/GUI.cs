// Stand-in for Unity's engine: immediate-mode GUI (GUI, GUISkin, GUIStyle, Font) and the legacy GUIText/GUILayer.
// Nothing is drawn; GUI.Button returns true once for the label the host clicked (Host.ClickGUI).
namespace UnityEngine
{
	public static class GUI
	{
		internal static string s_PendingClick;   // set by Host.ClickGUI, armed for the next OnGUI pass
		static string s_Click;

		public static GUISkin skin { get; set; }

		public static bool Button(Rect position, string text)
		{
			if (s_Click != null && s_Click == text)
			{
				s_Click = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }

		internal static void BeginPass()
		{
			s_Click = s_PendingClick;
			s_PendingClick = null;
		}

		internal static void EndPass() { s_Click = null; }

		internal static void Reset()
		{
			s_PendingClick = null;
			s_Click = null;
			skin = null;
		}
	}

	public class GUISkin : Object { }

	public class Font : Object { }

	public class GUIStyle
	{
		public string name { get; set; } = "";
		public GUIStyleState normal { get; } = new GUIStyleState();

		/// <summary>A style by name (Unity looks it up in the current skin).</summary>
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
	}

	public class GUILayer : Behaviour { }
}
