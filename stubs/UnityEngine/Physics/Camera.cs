// Stand-in for Unity's engine (UnityEngine.Camera): projection between the screen and the world.
// Screen coordinates are pixels with the origin at the bottom-left (as Unity), the camera looks along
// its transform's forward (+z) axis, fieldOfView is vertical, and the camera covers the whole screen.
// Camera.main (and the older Camera.mainCamera) is the first enabled camera on an active GameObject
// tagged "MainCamera". Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic = false;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public float depth = 0f;

		bool m_AspectSet;
		float m_Aspect;

		/// <summary>Width / height; the screen's unless set.</summary>
		public float aspect
		{
			get { return m_AspectSet ? m_Aspect : (float)Screen.width / (float)Screen.height; }
			set { m_Aspect = value; m_AspectSet = true; }
		}

		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged == null)
					return null;
				foreach (GameObject go in tagged)
				{
					if (go == null || !go.activeInHierarchy)
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		/// <summary>Unity 3/4 name of Camera.main.</summary>
		[Obsolete("use Camera.main instead.")]
		public static Camera mainCamera
		{
			get { return main; }
		}

		// camera-space half extents of the view at depth z (perspective) or at any depth (orthographic)
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			if (orthographic)
				halfH = orthographicSize;
			else
				halfH = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * z;
			halfW = halfH * aspect;
		}

		// camera-space point for a screen point (x, y pixels) at depth z along forward
		Vector3 ScreenToCameraSpace(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(position.z, out halfW, out halfH);
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			return new Vector3(nx * halfW, ny * halfH, position.z);
		}

		/// <summary>Ray from the near plane through the screen point (pixels, bottom-left origin; z ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 local = ScreenToCameraSpace(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 origin = t.position + rot * local;
			Vector3 dir = orthographic ? rot * Vector3.forward : rot * local;
			return new Ray(origin, dir);
		}

		/// <summary>World point at the screen point (pixels) and position.z world units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			return t.position + t.rotation * ScreenToCameraSpace(position);
		}

		/// <summary>Screen point (pixels, bottom-left origin) of a world point; z = its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfW, halfH;
			HalfExtents(local.z, out halfW, out halfH);
			float nx = halfW != 0f ? local.x / halfW : 0f;
			float ny = halfH != 0f ? local.y / halfH : 0f;
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
