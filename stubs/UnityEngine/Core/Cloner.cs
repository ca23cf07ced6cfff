// Stand-in for Unity's engine: what Object.Instantiate does (clone a tree, copy fields, re-point inner references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");

			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if ((object)srcComp != null) srcGo = srcComp.gameObject;

			if ((object)srcGo == null)
			{
				// An asset such as a Material or a Texture.
				Material mat = original as Material;
				if ((object)mat != null) return new Material(mat) { name = mat.name + "(Clone)" };
				Object copy = original.CloneShallow();
				copy.m_Destroyed = false;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(srcGo, null, map, pairs);
			root.m_Name = srcGo.m_Name + "(Clone)";

			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (var p in pairs) p.Value.AfterClone(p.Key);

			Transform t = root.transform;
			if (setPose) { t.position = position; t.rotation = rotation; }
			else { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }

			Engine.Refresh(root.CollectTree());

			if ((object)srcComp != null) return (Object)map[srcComp];
			return root;
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map,
			List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.m_Name);
			go.m_Tag = src.m_Tag;
			go.m_Layer = src.m_Layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			if ((object)parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }

			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = go.AddComponentRaw(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children.ToArray())
				if (!child.m_Destroyed) CloneObject(child.gameObject, dt, map, pairs);
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if ((object)sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				// Unlike Unity, which copies only serialized fields (public or marked
				// SerializeField) and leaves the others at their constructed values, this copies
				// every instance field declared below the engine base types, private and
				// non-serialized ones included.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(src);
					bool keep;
					object nv = Remap(v, map, out keep);
					if (!keep) f.SetValue(dst, nv);
				}
			}
		}

		/// <summary>
		/// Objects inside the cloned tree map to their copies; arrays and List&lt;T&gt; get fresh copies (elements
		/// remapped); delegates and other collections keep the copy's own constructed value (keep = true);
		/// anything else is copied shallow.
		/// </summary>
		static object Remap(object v, Dictionary<object, object> map, out bool keep)
		{
			keep = false;
			if (v == null || v is string) return v;
			if (v is Object)
			{
				object r;
				return map.TryGetValue(v, out r) ? r : v;
			}
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return arr.Clone();
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(RemapElement(arr.GetValue(i), map), i);
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) list.Add(RemapElement(item, map));
				return list;
			}
			if (v is Delegate || v is IEnumerable) { keep = true; return null; }
			// Unity gives the clone its own copy of a [Serializable] class instance held in a
			// field; here the clone and the original share the same object.
			return v;
		}

		static object RemapElement(object item, Dictionary<object, object> map)
		{
			object r;
			if (item is Object && map.TryGetValue(item, out r)) return r;
			return item;
		}
	}
}
