// Stand-in for the Unity engine: Application (paths, quit, log callback, screenshots) and level loading from the
// level table that the player registers (a level is built from its root component's type; no scene files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		class Level
		{
			public Type rootType;
			public List<KeyValuePair<string, Type>> children = new List<KeyValuePair<string, Type>>();
		}

		static Dictionary<string, Level> s_levels = new Dictionary<string, Level>();
		static List<string> s_pendingLoads = new List<string>();
		static string s_dataPath;
		// The 12x9 grid of 160x120 cells over the view where level-made children are put, and who holds each cell.
		static GameObject[] s_cells = new GameObject[12 * 9];
		static int s_cellsUsed;
		internal static LogCallback s_logCallback;
		internal static bool s_quitting;

		// <checkout>/src/Assets, the checkout being the folder above the current directory (or this assembly)
		// that holds Program.sln; the player and the tests may set it.
		public static string dataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string root = FindCheckout(Directory.GetCurrentDirectory()) ?? FindCheckout(AppContext.BaseDirectory);
					s_dataPath = Path.Combine(root ?? Directory.GetCurrentDirectory(), "src", "Assets").Replace('\\', '/');
				}
				return s_dataPath;
			}
			// Settable in this stub, unlike Unity's Application.dataPath, which has no setter.
			set { s_dataPath = value; }
		}

		static string FindCheckout(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				if (File.Exists(Path.Combine(d.FullName, "Program.sln")))
					return d.FullName;
			}
			return null;
		}

		public static bool isEditor
		{
			// Always false in this stub. Unity gives true when running inside the Editor.
			get { return false; }
		}

		// Sends OnApplicationQuit to every live behaviour (once) and marks the application as quitting (Engine.QuitRequested).
		public static void Quit()
		{
			if (s_quitting)
				return;
			// The program keeps running after this. In a Unity player the application then shuts
			// down.
			s_quitting = true;
			Engine.SendToLive("OnApplicationQuit", null);
		}

		// Nothing is opened: the URL is logged.
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		// Writes a blank PNG of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
		}

		// One handler (a new one replaces the old; null removes it), called for every Debug log.
		public static void RegisterLogCallback(LogCallback handler)
		{
			s_logCallback = handler;
		}

		// ---- the level table (filled by the player) and level loading ----

		// Registers (or replaces) a level: loading it creates a GameObject named levelName holding a rootType component.
		public static void RegisterLevel(string levelName, Type rootType)
		{
			s_levels[levelName] = new Level { rootType = rootType };
		}

		// A child GameObject named childName with a childType component, created under the level's root when it loads.
		public static void RegisterLevelChild(string levelName, string childName, Type childType)
		{
			s_levels[levelName].children.Add(new KeyValuePair<string, Type>(childName, childType));
		}

		// The level is added to the scene at the end of the current frame.
		public static void LoadLevelAdditive(string name)
		{
			Queue(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return Queue(name);
		}

		// An unknown level is an error, and nothing is loaded (null operation), as in Unity.
		static AsyncOperation Queue(string name)
		{
			if (name == null || !s_levels.ContainsKey(name))
			{
				Debug.LogError("LoadLevel: no level named '" + name + "' in the level table");
				return null;
			}
			s_pendingLoads.Add(name);
			return new AsyncOperation();
		}

		// Called by Engine.Frame after LateUpdate: builds the levels asked for so far.
		internal static void ProcessPendingLoads()
		{
			if (s_pendingLoads.Count == 0)
				return;
			List<string> loads = new List<string>(s_pendingLoads);
			s_pendingLoads.Clear();
			foreach (string load in loads)
			{
				Build(load);
			}
		}

		// The root object with its component; each null serialized field of the root filled (a child object named as
		// the field for a GameObject/Component field, whose own fields are filled the same way, a blank texture, an
		// empty array/list/string, a default font; a Camera field, a scene's optional scroll camera, stays null); then the table's
		// children. Children lie each in its own cell of a 160x120 grid over the 1920x1080 view (root at the origin), z 0.
		// Awake/OnEnable run at the end.
		static void Build(string levelName)
		{
			Level level = s_levels[levelName];
			Engine.BeginBuild();
			try
			{
				GameObject root = new GameObject(levelName);
				Component rootComponent = root.AddComponent(level.rootType);
				if (rootComponent != null)
					FillReferences(rootComponent, root.transform, 0);
				foreach (KeyValuePair<string, Type> child in level.children)
					NewChild(child.Key, root.transform).AddComponent(child.Value);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Engine.EndBuild();
			}
		}

		// A child in the first grid cell that no living level-made child holds.
		static GameObject NewChild(string name, Transform parent)
		{
			int cell = Array.FindIndex(s_cells, c => c == null);
			if (cell < 0)
				cell = s_cellsUsed % s_cells.Length;
			s_cellsUsed++;
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.position = new Vector3(80f + 160f * (cell % 12), 1020f - 120f * (cell / 12), 0f);
			s_cells[cell] = go;
			return go;
		}

		static void FillReferences(Component component, Transform parent, int depth)
		{
			List<Type> chain = new List<Type>();
			for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				chain.Insert(0, t);
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						continue;
					if (f.GetValue(component) != null)
						continue;
					Type ft = f.FieldType;
					object made = null;
					if (ft == typeof(GameObject))
						made = NewChild(f.Name, parent);
					else if (ft == typeof(Transform))
						made = NewChild(f.Name, parent).transform;
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour) && ft != typeof(Camera))
					{
						GameObject child = NewChild(f.Name, parent);
						made = child.AddComponent(ft);
						if (depth < 2)
							FillReferences((Component)made, child.transform, depth + 1);
					}
					else if (typeof(Texture).IsAssignableFrom(ft) && ft.IsAssignableFrom(typeof(Texture2D)))
						made = new Texture2D(64, 64) { name = f.Name };
					else if (ft == typeof(Font))
						made = new Font();
					else if (ft.IsArray)
						made = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						made = Activator.CreateInstance(ft);
					else if (ft == typeof(string))
						made = string.Empty;
					if (made != null)
						f.SetValue(component, made);
				}
			}
		}

		internal static void ResetState()
		{
			s_pendingLoads.Clear();
			Array.Clear(s_cells, 0, s_cells.Length);
			s_cellsUsed = 0;
			s_logCallback = null;
			s_quitting = false;
		}
	}
}
