// Stand-in for the Unity engine: Engine, the frame driver (not a Unity type): the object registry, messages by name,
// coroutines, Invoke, end-of-frame destroys, and the input feeding API for the player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> s_gameObjects = new List<GameObject>();
		static List<WeakReference<Object>> s_assets = new List<WeakReference<Object>>();
		internal static GameObject s_constructingFor;
		internal static int s_buildDepth;
		static List<Component> s_pendingAwake = new List<Component>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static List<Object> s_destroys = new List<Object>();
		static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		class InvokeEntry
		{
			public MonoBehaviour behaviour;
			public string methodName;
			public float time;
		}

		// ---- public API for the player and the tests ----

		// Every GameObject alive (active or not), in creation order.
		public static IEnumerable<GameObject> AllObjects
		{
			get { return s_gameObjects.FindAll(go => !go.m_destroyed); }
		}

		// True once Application.Quit has been called (OnApplicationQuit has been sent).
		public static bool QuitRequested
		{
			get { return Application.s_quitting; }
		}

		// One frame: Start for new behaviours, Update, Invokes, coroutines, LateUpdate, destroys, pending level loads,
		// OnRenderObject, OnGUI for each queued input event then Layout and Repaint,
		// destroys; then this frame's input Down/Up flags are cleared.
		public static void Frame()
		{
			// A frame here sends no FixedUpdate. Unity calls FixedUpdate on its fixed timestep
			// before Update.
			Time.BeginFrame();
			RunStarts();
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.m_started && b.m_onEnableSent && !b.m_destroyed)
					Send(b, "Update");
			}
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (b.m_started && b.m_onEnableSent && !b.m_destroyed)
					Send(b, "LateUpdate");
			}
			ProcessDestroys();
			Application.ProcessPendingLoads();

			foreach (Camera camera in Object.FindObjectsOfType<Camera>())
			{
				Camera.s_current = camera;
				foreach (MonoBehaviour b in LiveBehaviours())
				{
					Renderer r = b.GetComponent<Renderer>();
					// Sent, once per camera, to every behaviour whose object has an enabled
					// Renderer. Unity sends it only when the object is visible to that camera.
					if (r != null && r.enabled && !b.m_destroyed && FindMethod(b.GetType(), "OnWillRenderObject", 0) != null)
						Send(b, "OnWillRenderObject");
				}
				SendToLive("OnRenderObject", null);
			}
			Camera.s_current = null;

			List<Event> events = new List<Event>(Input.s_events);
			// Only one Layout is sent, after the queued input events and before Repaint. Unity
			// sends a Layout event ahead of every event.
			events.Add(new Event { type = EventType.Layout });
			events.Add(new Event { type = EventType.Repaint });
			List<MonoBehaviour> gui = LiveBehaviours().FindAll(b => FindMethod(b.GetType(), "OnGUI", 0) != null);
			foreach (Event e in events)
			{
				Event.current = e;
				foreach (MonoBehaviour b in gui)
				{
					if (b.m_onEnableSent && !b.m_destroyed)
						Send(b, "OnGUI");
				}
			}
			Event.current = null;

			ProcessDestroys();
			Input.EndFrame();
		}

		// Runs frames for that much game time (1/60 s each).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.c_step - 0.001);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		// Destroys every object (OnDisable/OnDestroy sent) and resets time, input, screen, pending loads and destroys,
		// coroutines, Invokes, the log callback and the Resources cache. Keeps the level table and Application.dataPath.
		public static void Reset()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
			{
				if (!go.m_destroyed && go.transform.m_parent == null)
					DestroyNow(go);
			}
			s_gameObjects.Clear();
			s_assets.Clear();
			s_pendingAwake.Clear();
			s_buildDepth = 0;
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Cursor.visible = true;
			Event.current = null;
			Application.ResetState();
			Resources.ClearCache();
		}

		// The window gains or loses focus: OnApplicationFocus(focus) to every live behaviour, then OnApplicationPause(!focus).
		public static void SetFocus(bool focus)
		{
			SendToLive("OnApplicationFocus", focus);
			SendToLive("OnApplicationPause", !focus);
		}

		// Runs build (which creates objects) holding Awake/OnEnable back until it returns, as loading a scene does.
		public static void Build(Action build)
		{
			BeginBuild();
			try
			{
				build();
			}
			finally
			{
				EndBuild();
			}
		}

		// Mouse position in screen pixels (0,0 bottom left .. Screen.width, Screen.height).
		public static void SetMousePosition(float x, float y)
		{
			Input.s_mousePosition = new Vector3(x, y, 0f);
		}

		// Presses a mouse button (0 left, 1 right, 2 middle): GetMouseButtonDown is true in the next frame.
		public static void MouseDown(int button)
		{
			Input.PressButton(button);
		}

		// Releases a mouse button: GetMouseButtonUp is true in the next frame.
		public static void MouseUp(int button)
		{
			Input.ReleaseButton(button);
		}

		// Moves the mouse there, presses the button for one frame, releases it for one frame.
		public static void Click(float x, float y, int button = 0)
		{
			SetMousePosition(x, y);
			MouseDown(button);
			Frame();
			MouseUp(button);
			Frame();
		}

		// Presses the key for one frame (GetKeyDown, and a KeyDown event for OnGUI) and releases it for one frame (GetKeyUp, a KeyUp event).
		public static void PressKey(KeyCode key)
		{
			Input.PressKey(key);
			Frame();
			Input.ReleaseKey(key);
			Frame();
		}

		// Typed characters for the next frame: a KeyDown event with each character for OnGUI.
		public static void TypeText(string text)
		{
			Input.TypeText(text);
		}

		// ---- registry, components and activation ----

		internal static void RegisterAsset(Object o)
		{
			if (s_assets.Count > 256 && (s_assets.Count & 255) == 0)
				s_assets.RemoveAll(w => !w.TryGetTarget(out Object t) || t.m_destroyed);
			s_assets.Add(new WeakReference<Object>(o));
		}

		// Live assets (textures, materials...), for Resources.FindObjectsOfTypeAll.
		internal static List<Object> Assets()
		{
			List<Object> list = new List<Object>();
			foreach (WeakReference<Object> w in s_assets)
			{
				if (w.TryGetTarget(out Object o) && !o.m_destroyed)
					list.Add(o);
			}
			return list;
		}

		internal static Component CreateComponent(Type type, GameObject owner)
		{
			GameObject previous = s_constructingFor;
			s_constructingFor = owner;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_gameObject = owner;
				return c;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				s_constructingFor = previous;
			}
		}

		// While a level (or a copy) is being built, Awake/OnEnable wait until the whole of it is built.
		internal static void BeginBuild()
		{
			s_buildDepth++;
		}

		internal static void EndBuild()
		{
			if (--s_buildDepth > 0)
				return;
			List<Component> pending = new List<Component>(s_pendingAwake);
			s_pendingAwake.Clear();
			foreach (Component c in pending)
				c.m_pendingAwake = false;
			foreach (Component c in pending)
			{
				if (!c.m_destroyed && c.m_gameObject.activeInHierarchy)
					Activate(c);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (s_buildDepth > 0)
			{
				c.m_pendingAwake = true;
				s_pendingAwake.Add(c);
			}
			else if (c.m_gameObject.activeInHierarchy)
			{
				Activate(c);
			}
		}

		// Awake (once, even for a disabled behaviour) and OnEnable (if enabled).
		static void Activate(Component c)
		{
			if (c.m_destroyed || c.m_pendingAwake)
				return;
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					Send(mb, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.m_enabled && !b.m_onEnableSent && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
				SendOnEnable(b);
		}

		internal static void SendOnEnable(Behaviour b)
		{
			b.m_onEnableSent = true;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null)
				Send(mb, "OnEnable");
		}

		internal static void SendOnDisable(Behaviour b)
		{
			b.m_onEnableSent = false;
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null)
				Send(mb, "OnDisable");
		}

		// The GameObject's activeInHierarchy changed: pass it down to the components of it and of its active children.
		internal static void HierarchyActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_pendingAwake || c.m_destroyed)
					continue;
				if (active)
				{
					Activate(c);
					continue;
				}
				Behaviour b = c as Behaviour;
				if (b != null && b.m_onEnableSent)
					SendOnDisable(b);
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					StopCoroutines(mb, r => true);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				if (child.m_gameObject.m_activeSelf && !child.m_destroyed)
					HierarchyActiveChanged(child.m_gameObject, active);
			}
		}

		// Enabled behaviours of active objects (those that got OnEnable), in creation order.
		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			for (int i = 0; i < s_gameObjects.Count; i++)
			{
				GameObject go = s_gameObjects[i];
				if (go.m_destroyed)
					continue;
				foreach (Component c in go.m_components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.m_onEnableSent && !b.m_destroyed)
						list.Add(b);
				}
			}
			return list;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> todo = LiveBehaviours().FindAll(b => !b.m_started);
				if (todo.Count == 0)
					return;
				foreach (MonoBehaviour b in todo)
				{
					if (b.m_started || !b.m_onEnableSent || b.m_destroyed)
						continue;
					b.m_started = true;
					MethodInfo m = FindMethod(b.GetType(), "Start", 0);
					if (m == null)
						continue;
					IEnumerator routine = Call(b, m, null) as IEnumerator;
					if (routine != null && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
						StartCoroutine(b, routine);
				}
			}
		}

		// ---- messages ----

		// The most-derived instance method of that name (any visibility) taking paramCount parameters.
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					if (m.GetParameters().Length == paramCount)
					{
						found = m;
						break;
					}
				}
			}
			s_methods[key] = found;
			return found;
		}

		// Calls the method; an exception in it is logged (Debug.LogException) and the frame goes on, as in Unity.
		static object Call(MonoBehaviour target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Sends a message with no argument; false if the behaviour has no such method.
		internal static bool Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m == null)
				return false;
			Call(b, m, null);
			return true;
		}

		// A message to every live behaviour: with no argument if arg is null, else with the one argument.
		internal static void SendToLive(string message, object arg)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.m_onEnableSent || b.m_destroyed)
					continue;
				MethodInfo m = FindMethod(b.GetType(), message, arg == null ? 0 : 1);
				if (m != null)
					Call(b, m, arg == null ? null : new object[] { arg });
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_routine = routine;
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs the routine to its next yield and notes what it waits for.
		static void Step(Coroutine c)
		{
			c.m_lastStepFrame = Time.frameCount;
			bool more;
			try
			{
				more = c.m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || c.m_done)
			{
				c.m_done = true;
				return;
			}
			object yielded = c.m_routine.Current;
			c.m_waitFor = yielded;
			WaitForSeconds w = yielded as WaitForSeconds;
			if (w != null)
				c.m_resumeTime = Time.time + w.m_Seconds;
		}

		// Resumes the coroutines whose wait is over: yield null / WaitForSeconds after Update (not in the frame they yielded).
		static void RunCoroutines()
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
					continue;
				if (c.m_owner.m_destroyed)
				{
					c.m_done = true;
					continue;
				}
				object yielded = c.m_waitFor;
				bool ready;
				// A WaitForSeconds waits for its time. Any other yielded value, a Coroutine among
				// them, resumes after the next Update, whereas Unity waits for a yielded Coroutine
				// to finish.
				if (c.m_lastStepFrame >= Time.frameCount)
					ready = false;
				else if (yielded is WaitForSeconds)
					ready = Time.time >= c.m_resumeTime;
				else
					ready = true;
				if (ready)
					Step(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines)
			{
				if (ReferenceEquals(c.m_owner, owner) && match(c))
					c.m_done = true;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour b, string methodName, float delay)
		{
			s_invokes.Add(new InvokeEntry { behaviour = b, methodName = methodName, time = Time.time + delay });
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.behaviour.m_destroyed)
				{
					s_invokes.Remove(e);
					continue;
				}
				if (Time.time < e.time || !s_invokes.Contains(e))
					continue;
				s_invokes.Remove(e);
				MethodInfo m = FindMethod(e.behaviour.GetType(), e.methodName, 0);
				if (m == null)
					Debug.LogError("Invoke: " + e.behaviour.GetType().Name + " has no method " + e.methodName);
				else
					Call(e.behaviour, m, null);
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj)
		{
			s_destroys.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 10 && s_destroys.Count > 0; pass++)
			{
				List<Object> due = new List<Object>(s_destroys);
				s_destroys.Clear();
				foreach (Object obj in due)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
				DestroyGameObject(go);
			else if (comp is Transform)
				Debug.LogError("Destroy: the Transform of '" + comp.name + "' goes only with its GameObject");
			else if (comp != null)
				DestroyComponent(comp);
			else
				obj.m_destroyed = true;
		}

		// OnDisable then OnDestroy (for those that got Awake) through the subtree, then all of it is gone.
		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.m_onEnableSent && !b.m_destroyed)
						SendOnDisable(b);
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_awoken && !mb.m_destroyed)
						Send(mb, "OnDestroy");
				}
			}
			Transform t = root.transform;
			if (t.m_parent != null)
			{
				t.m_parent.m_children.Remove(t);
				t.m_parent = null;
			}
			foreach (GameObject go in tree)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
			}
			s_gameObjects.RemoveAll(g => g.m_destroyed);
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			if (go.m_destroyed)
				return;
			tree.Add(go);
			foreach (Transform child in go.transform.m_children)
				CollectTree(child.m_gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.m_onEnableSent)
				SendOnDisable(b);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken)
				Send(mb, "OnDestroy");
			c.m_destroyed = true;
			c.m_gameObject.m_components.Remove(c);
		}
	}
}
