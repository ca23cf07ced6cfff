// Stand-in for Unity's engine: UnityEngine.Object (fake null, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name;
		internal bool m_Destroyed;

		public Object() { }

		public string name
		{
			// The stored name is returned even after the object is destroyed; Unity throws a
			// MissingReferenceException when a destroyed object's name is read.
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		// Unity's fake null: a destroyed object compares equal to null and tests false.
		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null, yNull = (object)y == null;
			if (xNull && yNull) return true;
			if (yNull) return !IsAlive(x);
			if (xNull) return !IsAlive(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other == null) return !IsAlive(this);
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString()
		{
			return (GetName() ?? "") + " (" + GetType().FullName + ")";
		}

		internal Object CloneShallow() { return (Object)MemberwiseClone(); }

		/// <summary>Takes effect at the end of the current frame; a GameObject takes its children with it.</summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if ((object)c != null) go = c.gameObject;
			if ((object)go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			return all.Length > 0 ? (T)all[0] : null;
		}

		/// <summary>Live scene objects only (active, not prefabs, not destroyed); the array's element type is `type`.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == null || !typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("FindObjectsOfType: type must derive from UnityEngine.Object");
			var found = new List<Object>();
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.IsRunning) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}
	}
}
