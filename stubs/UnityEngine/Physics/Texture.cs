// Stand-in for Unity's engine (UnityEngine.Texture): the base of textures, with their size in pixels.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}
}
