/*
 * Extension methods of the AI: shuffling a list in place (callers then take the first fitting
 * element) and limiting a need value to the 0..1 range the AISettings needs use.
 */
using System.Collections.Generic;

public static class Extensions
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// Clamps a need value to 0..1, as the AISettings *Need setters do.
	/// </summary>
	public static float LimitToNeed(this float value)
	{
		if (value > 1.0f)
		{
			return 1.0f;
		}
		if (value < 0.0f)
		{
			return 0.0f;
		}
		return value;
	}
}
