// Stand-in for Unity's engine (UnityEngine.Screen): the screen size in pixels, 960 x 640 unless the
// host changes it with Screen.SetResolution.
using System;

namespace UnityEngine
{
	public sealed class Screen
	{
		static int s_Width = 960;
		static int s_Height = 640;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}

		/// <summary>Sets the screen size (takes effect at once in the stand-in).</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}
}
