// Stand-in for Unity's engine (UnityEngine.Screen): the screen size in pixels, 960 x 640.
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
	}
}
