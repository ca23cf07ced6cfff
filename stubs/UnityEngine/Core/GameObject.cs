// Stand-in for Unity's engine: GameObject (components, activation, Find by name/path/tag).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;        // prefab (Host.MakePrefab): not in the scene, no lifecycle
		internal bool m_DontDestroy;    // DontDestroyOnLoad (set on roots)
		internal bool m_Destroying;     // inside end-of-frame destruction
		internal string m_Tag = "Untagged";
		internal int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any string is stored as the tag here; Unity throws when the tag has not been defined in
		/// the tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here; Unity accepts only layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		/// <summary>Unity 4's obsolete form: setting it is SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		internal bool IsLive { get { return !m_IsAsset && !m_Destroying && !m_Destroyed; } }
		internal bool IsRunning { get { return IsLive && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Refresh(CollectTree());
		}

		/// <summary>Unity 4's obsolete form: sets activeSelf on this object and every descendant.</summary>
		public void SetActiveRecursively(bool state)
		{
			List<GameObject> tree = CollectTree();
			foreach (GameObject g in tree) g.m_ActiveSelf = state;
			Engine.Refresh(tree);
		}

		internal List<GameObject> CollectTree()
		{
			var list = new List<GameObject>();
			Collect(m_Transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform c in t.m_Children.ToArray()) Collect(c, list);
		}

		// --- components ---

		internal Component AddComponentRaw(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Behaviour b = c as Behaviour;
			if ((object)b != null) Engine.Register(b);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
				throw new ArgumentException("AddComponent: not a component type: " + componentType);
			if (componentType == typeof(Transform)) return m_Transform;
			Component c = AddComponentRaw(componentType);
			Behaviour b = c as Behaviour;
			if ((object)b != null) Engine.Refresh(new List<GameObject> { this });
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>By class name (the class or one of its base classes).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.m_Destroyed) continue;
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			}
			return null;
		}

		/// <summary>Depth first, this object first; active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)FindInChildren(m_Transform, typeof(T));
		}

		static Component FindInChildren(Transform t, Type type)
		{
			if (!t.m_GameObject.activeInHierarchy) return null;
			Component c = t.m_GameObject.GetComponent(type);
			if ((object)c != null) return c;
			foreach (Transform child in t.m_Children)
			{
				c = FindInChildren(child, type);
				if ((object)c != null) return c;
			}
			return null;
		}

		/// <summary>This object and all descendants, active objects only.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject g in CollectTree())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.m_Components)
				{
					T tc = c as T;
					if ((object)tc != null && !c.m_Destroyed) list.Add(tc);
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		/// <summary>
		/// As Unity's: calls the method of that name, private ones too, on every behaviour of this object
		/// (not its children) that has it, with the value or, for a method without parameters, without.
		/// An inactive object gets no message. With RequireReceiver, no receiver is logged as an error.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in activeInHierarchy ? m_Components.ToArray() : new Component[0])
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name != methodName || ps.Length > 1 || (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(value))) continue;
					m.Invoke(c, ps.Length == 0 ? null : new[] { value });
					received = true;
					break;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// --- finding ---

		/// <summary>Active scene objects by name, or by path "a/b" (a leading "/" anchors at a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.Objects)
					if (go.m_Name == name && go.IsRunning) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in Engine.Objects)
			{
				if (go.m_Name != parts[parts.Length - 1] || !go.IsRunning) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = (object)t != null && t.m_GameObject.m_Name == parts[i];
				}
				if (ok && rooted && (object)t.m_Parent != null) ok = false;
				if (ok) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that has not been defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects)
				if (go.m_Tag == tag && go.IsRunning) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.Objects)
				if (go.m_Tag == tag && go.IsRunning) list.Add(go);
			return list.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
