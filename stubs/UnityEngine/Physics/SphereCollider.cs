// Stand-in for Unity's engine (UnityEngine.SphereCollider): a sphere of `radius` around
// transform.position, its world radius scaled by the largest absolute component of transform.lossyScale.
// As in Unity, a hit on it has textureCoord (0, 0).
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		float m_Radius = 0.5f;

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal override bool GetWorldSphere(out Vector3 worldCenter, out float worldRadius)
		{
			worldCenter = transform.position;
			worldRadius = ScaledRadius(m_Radius);
			return true;
		}
	}
}
