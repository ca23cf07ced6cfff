// Stand-in for Unity's engine: Transform (hierarchy, local/world pose, Unity's 3D math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		// --- hierarchy ---

		/// <summary>Setting it keeps the world position, rotation and (as far as possible) scale.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent)) return;
				for (Transform t = value; (object)t != null; t = t.m_Parent)
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Cannot make '" + name + "' a child of itself or of its own descendant.");
						return;
					}
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				bool wasActive = m_GameObject.activeInHierarchy;

				if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if ((object)value != null) value.m_Children.Add(this);

				position = pos;
				rotation = rot;
				Vector3 ps = (object)value == null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));

				if (wasActive != m_GameObject.activeInHierarchy) Engine.Refresh(m_GameObject.CollectTree());
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		/// <summary>Direct children by name, path segments "a/b" walk down; inactive children are found too.</summary>
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (!c.m_Destroyed && c.m_GameObject.m_Name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		/// <summary>
		/// Walks a copy of the child list taken when the loop starts, so adding or reparenting
		/// children inside a foreach does not change the loop. Unity walks the live children by
		/// index, so detaching a child during the loop skips the one after it.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// --- local pose ---

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// --- world pose ---

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			Vector3 d = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(d.x, m_LocalScale.x), Div(d.y, m_LocalScale.y), Div(d.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// --- motion ---

		/// <summary>Moves along the object's own axes (Space.Self); scale does not apply.</summary>
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		/// <summary>Rotates about the object's own axes (Space.Self).</summary>
		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
