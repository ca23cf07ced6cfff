// Stand-in for Unity's engine (UnityEngine.RaycastHit): what Physics.Raycast found.
// A default RaycastHit (no hit) has a null collider and transform.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;
		Vector2 m_UV;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider, Vector2 uv)
		{
			m_Point = point;
			m_Normal = normal;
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

		/// <summary>Surface normal at the hit point.</summary>
		public Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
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

		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}

		/// <summary>Texture coordinate of the hit (MeshCollider only, see Physics.SphereUV; (0, 0) otherwise).</summary>
		public Vector2 textureCoord
		{
			get { return m_UV; }
		}
	}
}
