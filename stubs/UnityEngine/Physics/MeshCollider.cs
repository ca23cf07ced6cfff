// Stand-in for Unity's engine (UnityEngine.MeshCollider). The stand-in has no meshes: every
// MeshCollider is a sphere of `radius` (default 0.5, the radius of Unity's built-in sphere mesh) around
// transform.position, scaled by the largest absolute component of transform.lossyScale. A hit's
// textureCoord is the sphere's longitude/latitude mapping of the hit point in the collider's local
// frame: see Physics.SphereUV.
using System;

namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		/// <summary>Stand-in only: radius of the sphere standing in for the mesh (local units).</summary>
		public float radius = 0.5f;

		internal override bool GetWorldSphere(out Vector3 worldCenter, out float worldRadius)
		{
			worldCenter = transform.position;
			worldRadius = ScaledRadius(radius);
			return true;
		}

		internal override Vector2 TextureCoordAt(Vector3 worldPoint)
		{
			return Physics.SphereUV(transform.InverseTransformPoint(worldPoint));
		}
	}
}
