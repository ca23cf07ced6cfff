// Stand-in for Unity's engine (UnityEngine.Collider): the base of the colliders Physics.Raycast tests.
// A Component (not a Behaviour) with its own enabled flag; the plain base has no shape and is never hit.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		/// <summary>Disabled colliders are ignored by Physics.Raycast.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		/// <summary>Stand-in only: the world-space sphere this collider is treated as; false if it has no shape.</summary>
		internal virtual bool GetWorldSphere(out Vector3 center, out float radius)
		{
			center = Vector3.zero;
			radius = 0f;
			return false;
		}

		/// <summary>Stand-in only: the hit's texture coordinate (Unity gives one for MeshColliders only).</summary>
		internal virtual Vector2 TextureCoordAt(Vector3 worldPoint)
		{
			return Vector2.zero;
		}

		// world radius of a sphere of local radius r: scaled by the largest absolute lossyScale component (as Unity)
		internal float ScaledRadius(float r)
		{
			Vector3 s = transform.lossyScale;
			return Mathf.Abs(r) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}

		/// <summary>Stand-in only: intersection of a ray (normalised direction) with this collider's sphere.
		/// A ray that starts inside the sphere does not hit it (as Unity's convex colliders).</summary>
		internal bool IntersectRay(Ray ray, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 c;
			float r;
			if (!GetWorldSphere(out c, out r) || r <= 0f)
				return false;
			Vector3 d = ray.direction;
			if (d.sqrMagnitude < 1E-12f)
				return false;
			Vector3 l = ray.origin - c;
			double ll = (double)l.x * l.x + (double)l.y * l.y + (double)l.z * l.z;
			double rr = (double)r * r;
			if (ll < rr)
				return false;
			double b = (double)l.x * d.x + (double)l.y * d.y + (double)l.z * d.z;
			double disc = b * b - (ll - rr);
			if (disc < 0.0)
				return false;
			double t = -b - Math.Sqrt(disc);
			if (t < 0.0 || t > maxDistance)
				return false;
			Vector3 point = ray.origin + d * (float)t;
			hitInfo = new RaycastHit(point, (float)t, this, TextureCoordAt(point));
			return true;
		}
	}
}
