// Stand-in for Unity's engine (UnityEngine.Physics): ray casts against the scene's colliders, every
// collider being a sphere (see SphereCollider and MeshCollider). A collider counts if it is live in the
// scene, enabled, on a GameObject that is active in the hierarchy and whose layer bit is in the mask
// (default: every layer but 2, "Ignore Raycast"), and the hit lies within distance; the nearest hit wins.
// A ray that starts inside a sphere does not hit it (as Unity).
//
// Texture coordinates (stand-in convention, also used by the host to paint textures):
//   d = normalised direction from the sphere centre to the hit point, in the collider's LOCAL frame
//       (transform.InverseTransformPoint of the hit point);
//   u = 0.5 + atan2(d.x, -d.z) / (2 pi)     longitude: u = 0.5 faces local -z, u grows towards local +x;
//   v = 0.5 + asin(d.y) / pi                latitude:  v = 0 at the local -y pole, 0.5 at the equator, 1 at +y.
// Physics.SphereUV(d) computes (u, v); Physics.SphereDirection(uv) is its inverse (a unit local direction).
using System;

namespace UnityEngine
{
	public class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		// ---- origin + direction, with hit info

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Cast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask);
		}

		// ---- ray, with hit info

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (direction.sqrMagnitude < 1E-12f || !(distance >= 0f))
				return false;
			Ray ray = new Ray(origin, direction);
			Collider[] colliders = Object.FindObjectsOfType(typeof(Collider)) as Collider[];
			if (colliders == null)
				return false;
			bool found = false;
			float nearest = distance;
			foreach (Collider c in colliders)
			{
				if (c == null || !c.enabled)
					continue;
				GameObject go = c.gameObject;
				if (go == null || !go.activeInHierarchy)
					continue;
				if (((1 << go.layer) & layerMask) == 0)
					continue;
				RaycastHit hit;
				if (c.IntersectRay(ray, nearest, out hit) && (!found || hit.distance < nearest))
				{
					hitInfo = hit;
					nearest = hit.distance;
					found = true;
				}
			}
			return found;
		}

		/// <summary>Stand-in only: texture coordinate (u, v) of a local direction from a sphere's centre
		/// (longitude/latitude mapping, see the file comment). The zero vector maps to (0.5, 0.5).</summary>
		public static Vector2 SphereUV(Vector3 localDir)
		{
			Vector3 d = localDir.normalized;
			if (d.sqrMagnitude < 0.5f)
				return new Vector2(0.5f, 0.5f);
			double u = 0.5 + Math.Atan2(d.x, -d.z) / (2.0 * Math.PI);
			double v = 0.5 + Math.Asin(Math.Max(-1.0, Math.Min(1.0, d.y))) / Math.PI;
			return new Vector2((float)u, (float)v);
		}

		/// <summary>Stand-in only: the unit local direction whose texture coordinate is uv (inverse of SphereUV).</summary>
		public static Vector3 SphereDirection(Vector2 uv)
		{
			double lon = (uv.x - 0.5) * 2.0 * Math.PI;
			double lat = (uv.y - 0.5) * Math.PI;
			double cl = Math.Cos(lat);
			return new Vector3((float)(cl * Math.Sin(lon)), (float)Math.Sin(lat), (float)(-cl * Math.Cos(lon)));
		}
	}
}
