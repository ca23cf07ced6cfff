// Stand-in for Unity's engine (UnityEngine.Random): Unity's xorshift128 generator. value and
// Range(float, float) include both ends; Range(int, int) excludes max. Seeded from the clock at start
// as in Unity; setting Random.seed makes the sequence repeatable.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static uint s_x, s_y, s_z, s_w;
		static int s_seed;

		static Random()
		{
			seed = Environment.TickCount;
		}

		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				s_x = (uint)value;
				s_y = s_x * 1812433253u + 1u;
				s_z = s_y * 1812433253u + 1u;
				s_w = s_z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s_x ^ (s_x << 11);
			s_x = s_y;
			s_y = s_z;
			s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
			return s_w;
		}

		/// <summary>A random number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (Next() & 0x7FFFFF) / 8388607f; }
		}

		/// <summary>A random float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			float t = value;
			return (1f - t) * min + t * max;
		}

		/// <summary>A random int in [min, max) (max excluded); min when min == max.</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)(Next() % (uint)((long)max - min));
			if (min > max)
				return min - (int)(Next() % (uint)((long)min - max));
			return min;
		}
	}
}
