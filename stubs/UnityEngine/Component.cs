// Stand-in for the Unity engine: Component (a part of a GameObject) and Behaviour (a component that can be enabled).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_pendingAwake;

		public Component()
		{
			// Set before the subclass's field initializers run, so they may reach gameObject/transform.
			m_gameObject = Engine.s_constructingFor;
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_onEnableSent;

		// Enabling an awake behaviour of an active object sends OnEnable, disabling sends OnDisable; only enabled ones get Update.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (m_destroyed || !m_awoken || m_pendingAwake || !m_gameObject.activeInHierarchy)
					return;
				if (value)
					Engine.SendOnEnable(this);
				else
					Engine.SendOnDisable(this);
			}
		}
	}
}
