/*
 * Small helpers of the AI: a weighted random choice.
 */
public static class Util
{
	/// <summary>
	/// Returns index i with probability weights[i] / sum of weights (negative weights count as 0).
	/// Returns -1 when no weight is positive.
	/// </summary>
	public static int WeightedRandomIndex(params float[] weights)
	{
		float sum = 0f;
		int last = -1;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] > 0f)
			{
				sum += weights[i];
				last = i;
			}
		}
		if (last < 0)
		{
			return -1;
		}

		float r = UnityEngine.Random.value * sum;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] <= 0f)
			{
				continue;
			}
			if (r < weights[i])
			{
				return i;
			}
			r -= weights[i];
		}
		return last;   // r == sum (Random.value may be 1) or rounding
	}
}
