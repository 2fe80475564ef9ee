// Stand-in for the Unity engine: Object, the base of every engine object, with Unity's null rule.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = string.Empty;
		internal bool m_destroyed;

		public Object()
		{
			if (!(this is GameObject) && !(this is Component))
				Engine.RegisterAsset(this);
		}

		// A component's name is its GameObject's name.
		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && (object)c.m_gameObject != null)
					return c.m_gameObject.name;
				return m_name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && (object)c.m_gameObject != null)
					c.m_gameObject.name = value;
				else
					m_name = value ?? string.Empty;
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Unity's null rule: a destroyed object equals null and tests false.
		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		// Removes the object at the end of the frame; a GameObject takes its components and children along.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.ScheduleDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		// Scene objects of the type: GameObjects and components of active GameObjects; the array's element type is `type`.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.s_gameObjects)
			{
				if (!go.m_destroyed && go.activeInHierarchy)
					AddOfType(go, type, found);
			}
			return ToArray(found, type);
		}

		// The GameObject and its live components, those of the type.
		internal static void AddOfType(GameObject go, Type type, List<Object> found)
		{
			if (type.IsInstanceOfType(go))
				found.Add(go);
			foreach (Component c in go.m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		internal static Object[] ToArray(List<Object> list, Type type)
		{
			Object[] array = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
			for (int i = 0; i < list.Count; i++)
				array[i] = list[i];
			return array;
		}

		// A copy: a GameObject is copied with its children and components (references inside the copy point into the copy).
		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				Debug.LogError("Instantiate: the original is null");
				return null;
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null)
				go = comp.gameObject;
			if (go != null)
			{
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				GameObject copy;
				Engine.BeginBuild();
				try
				{
					copy = CloneTree(go, null, map);
					foreach (KeyValuePair<Object, Object> pair in map)
					{
						if (pair.Key is Component && !(pair.Key is Transform))
							CopyFields((Component)pair.Key, (Component)pair.Value, map);
					}
					copy.name = go.name + "(Clone)";
				}
				finally
				{
					Engine.EndBuild();
				}
				return comp != null ? map[comp] : copy;
			}
			Object clone = (Object)original.MemberwiseClone();
			clone.m_name = original.m_name + "(Clone)";
			Engine.RegisterAsset(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_activeSelf = source.m_activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			Transform st = source.transform, ct = copy.transform;
			ct.SetParent(parent, false);
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.m_components.ToArray())
			{
				if (c is Transform || c.m_destroyed)
					continue;
				Component cc = copy.GetComponent(c.GetType()) ?? copy.AddComponent(c.GetType());
				map[c] = cc;
			}
			foreach (Transform child in st.m_children.ToArray())
				CloneTree(child.gameObject, ct, map);
			return copy;
		}

		// Copies the instance fields that a script declares (engine components: all their own fields).
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(from);
					Object o = value as Object;
					Object mapped;
					if (o != null && map.TryGetValue(o, out mapped))
						value = mapped;
					f.SetValue(to, value);
				}
			}
		}
	}
}
