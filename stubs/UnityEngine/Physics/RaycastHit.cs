// Stand-in for Unity's engine (UnityEngine.RaycastHit): what Physics.Raycast found.
// A default RaycastHit (no hit) has a null collider.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		float m_Distance;
		Collider m_Collider;
		Vector2 m_UV;

		internal RaycastHit(Vector3 point, float distance, Collider collider, Vector2 uv)
		{
			m_Point = point;
			m_Distance = distance;
			m_Collider = collider;
			m_UV = uv;
		}

		/// <summary>World-space point where the ray hit the collider.</summary>
		public Vector3 point
		{
			get { return m_Point; }
			set { m_Point = value; }
		}

		/// <summary>Distance from the ray origin to the hit point.</summary>
		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		public Collider collider
		{
			get { return m_Collider; }
		}

		/// <summary>Texture coordinate of the hit (MeshCollider only, see Physics.SphereUV; (0, 0) otherwise).</summary>
		public Vector2 textureCoord
		{
			get { return m_UV; }
		}
	}
}
