// Stand-in for the Unity player: the first scene's object "app_root" (Camera, App, DebugInformer), the level table,
// frames, and the commands of a player read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Player
{
	// Each level the game loads, with the class of its root.
	static readonly Dictionary<string, Type> s_levels = new Dictionary<string, Type>
	{
		{ "publisher_logo", typeof(PublisherLogoScreen) },
		{ "main_menu", typeof(MainMenuScreen) },
		{ "profiles", typeof(ProfilesScreen) },
		{ "newProfile", typeof(NewProfileScreen) },
		{ "mode_select", typeof(ModeSelect) },
		{ "options", typeof(OptionsScreen) },
		{ "credits", typeof(credits) },
		{ "message_dialog", typeof(MessageDialog) },
		{ "yesno_dialog", typeof(YesNoDialog) },
		{ "pause_screen", typeof(PauseScreen) },
		{ "ingame_menu", typeof(IngameMenuScreen) },
		{ "demo_screen", typeof(demo_screen) },
		{ "ingame_panel", typeof(IngamePanel) },
		{ "scene_pairs", typeof(Script_scene_pairs) },
		{ "scene_sliders", typeof(Script_scene_sliders) },
		{ "scene_story", typeof(Script_scene_story) },
		{ "scene_endlevel", typeof(Script_scene_endlevel) },
	};

	const int PUZZLE_SCENES = 10;
	const int PROFILE_TEXT_ZONES = 6;

	// Registers the level table and builds the first scene, as the player does when it starts.
	public static void Start()
	{
		foreach (KeyValuePair<string, Type> level in s_levels)
		{
			Application.RegisterLevel(level.Key, level.Value);
		}
		for (int i = 1; i <= PUZZLE_SCENES; i++)
		{
			Application.RegisterLevel("scene_puzzle_" + i, typeof(Script_scene_puzzle));
		}
		for (int i = 1; i <= PROFILE_TEXT_ZONES; i++)
		{
			Application.RegisterLevelChild("profiles", "textZone" + i, typeof(Sprite));
		}

		Engine.Build(delegate
		{
			GameObject root = new GameObject("app_root");
			root.AddComponent<Camera>();
			root.AddComponent<App>();
			root.AddComponent<DebugInformer>();
		});
		Engine.Frame();
	}

	// Carries out one command line and returns what it prints.
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return string.Empty;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "click":
			case "rclick":
				Vector2 at;
				if (!Locate(words, 1, out at))
				{
					return "no object " + rest;
				}
				Engine.Click(at.x, at.y, words[0] == "click" ? 0 : 1);
				return string.Empty;
			case "drag":
				Vector2 from = new Vector2(Number(words[1]), Number(words[2]));
				Vector2 to = new Vector2(Number(words[3]), Number(words[4]));
				Engine.SetMousePosition(from.x, from.y);
				Engine.Frame();
				Engine.MouseDown(0);
				Engine.Frame();
				// Unlike real mouse input, a drag is ten evenly spaced moves, one frame each,
				// after the button goes down at the start point; from 0 0 to 100 0 it steps 10,
				// 20, … 100.
				for (int i = 1; i <= 10; i++)
				{
					Vector2 p = Vector2.Lerp(from, to, i / 10.0f);
					Engine.SetMousePosition(p.x, p.y);
					Engine.Frame();
				}
				Engine.MouseUp(0);
				Engine.Frame();
				return string.Empty;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				return string.Empty;
			case "type":
				Engine.TypeText(rest);
				Engine.Frame();
				return string.Empty;
			case "wait":
				Engine.Run(Number(rest));
				return string.Empty;
			case "focus":
				Engine.SetFocus(rest == "on");
				Engine.Frame();
				return string.Empty;
			case "screen":
				return Describe();
			case "quit":
				Application.Quit();
				return string.Empty;
			default:
				return "unknown command " + words[0];
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// A point "X Y", or the position of the active GameObject of that name (the frontmost, if several have it).
	static bool Locate(string[] words, int first, out Vector2 at)
	{
		float x, y;
		if (words.Length > first + 1 && float.TryParse(words[first], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(words[first + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			at = new Vector2(x, y);
			return true;
		}
		string name = string.Join(" ", words, first, words.Length - first);
		GameObject found = null;
		foreach (GameObject go in Engine.AllObjects)
		{
			if (go.activeInHierarchy && go.name == name && (found == null || go.transform.position.z < found.transform.position.z))
			{
				found = go;
			}
		}
		at = found != null ? (Vector2)found.transform.position : Vector2.zero;
		return found != null;
	}

	// The renderer's stand-in: the screen stack and every active object that has a renderer.
	static string Describe()
	{
		StringBuilder text = new StringBuilder();
		List<Screen> screens = new List<Screen>((Screen[])UnityEngine.Object.FindObjectsOfType(typeof(Screen)));
		// Highest z comes first, and the top of App.screenStack is starred.
		screens.Sort((a, b) => b.transform.position.z.CompareTo(a.transform.position.z));
		Screen top = App.screenStack != null ? App.screenStack.Top() : null;
		text.Append("screens:");
		foreach (Screen screen in screens)
		{
			text.Append(" " + screen.name + (screen == top ? "*" : string.Empty));
		}
		text.AppendLine();
		// In place of a drawn frame, each active object with a Renderer gets a line: its name, its
		// position to one decimal, any TextMesh text in quotes with newlines written as \n, and
		// "hidden" when the renderer is disabled.
		foreach (GameObject go in Engine.AllObjects)
		{
			Renderer renderer = go.GetComponent<Renderer>();
			if (!go.activeInHierarchy || renderer == null)
			{
				continue;
			}
			Vector3 p = go.transform.position;
			text.Append(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#}, {3:0.#})", go.name, p.x, p.y, p.z));
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null)
			{
				text.Append(" \"" + mesh.text.Replace("\n", "\\n") + "\"");
			}
			text.AppendLine(renderer.enabled ? string.Empty : " hidden");
		}
		return text.ToString();
	}

	public static int Main(string[] args)
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
		{
			string output = Execute(line);
			if (output.Length > 0)
			{
				System.Console.WriteLine(output.TrimEnd());
			}
		}
		Application.Quit();
		return 0;
	}
}
