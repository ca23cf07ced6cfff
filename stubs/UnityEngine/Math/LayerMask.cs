// Stand-in for Unity's engine (UnityEngine.LayerMask): a bit mask of layers (bit n = layer n),
// converting implicitly to and from int.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask result;
			result.m_Mask = intVal;
			return result;
		}
	}
}
