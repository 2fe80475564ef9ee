// Stand-in for the Unity engine: GameObject, a node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		Transform m_transform;
		string m_tag = "Untagged";

		/// <summary>
		/// A plain field with no range check; Unity's layer property rejects a value outside 0 to
		/// 31 and logs an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.s_gameObjects.Add(this);
			m_transform = (Transform)Engine.CreateComponent(typeof(Transform), this);
			m_components.Add(m_transform);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		/// <summary>
		/// The setter takes any string, unlike Unity, where assigning a tag that is not defined in
		/// the project's tag list is an error.
		/// </summary>
		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
				{
					if (!t.m_gameObject.m_activeSelf)
						return false;
				}
				return !m_destroyed;
			}
		}

		// Activating sends Awake (first time) and OnEnable down the subtree; deactivating sends OnDisable and stops coroutines.
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
				return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				Engine.HierarchyActiveChanged(this, now);
		}

		// Adds a component of the type, and first those its [RequireComponent] attributes ask for.
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_destroyed)
				return null;
			if (componentType == typeof(Transform))
				return m_transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: " + componentType.Name + " is abstract or not a component (on " + name + ")");
				return null;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type t = req.m_Type0;
				if (t != null && t != componentType && GetComponent(t) == null)
					AddComponent(t);
			}
			Component c = Engine.CreateComponent(componentType, this);
			m_components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		// Components on this object and its descendants (depth first), active objects only unless includeInactive.
		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_components)
			{
				if (!c.m_destroyed && c is T)
					list.Add((T)(object)c);
			}
			foreach (Transform child in go.m_transform.m_children)
				CollectInChildren(child.m_gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.activeInHierarchy)
					continue;
				T c = t.m_gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		// The active GameObject of that name, or a path "a/b/c" from a root object.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.s_gameObjects)
				{
					if (go.m_destroyed || go.m_transform.m_parent != null || go.name != first)
						continue;
					Transform t = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_gameObject.activeInHierarchy)
						return t.m_gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.s_gameObjects)
			{
				if (!go.m_destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		// Active GameObjects with the tag (any tag is allowed here).
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.s_gameObjects)
			{
				if (!go.m_destroyed && go.m_tag == tag && go.activeInHierarchy)
					list.Add(go);
			}
			return list.ToArray();
		}
	}
}
