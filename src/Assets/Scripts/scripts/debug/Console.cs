/*
 * In-game debug console drawn with IMGUI. Backquote toggles it, typed characters build an input
 * line and Enter runs that line. The line is split on spaces, and the first word picks a
 * registered handler. The handler gets all words, the command name included, and may return text
 * to print. Output keeps the last MAX_LINES lines and also goes to Debug.Log. No key is read until
 * the first RegisterCommand or Show creates the ConsoleInput object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Console
{
	private const int MAX_LINES = 30;

	private static Dictionary<string, Func<string[], string>> s_commands = new Dictionary<string, Func<string[], string>>();
	private static List<string> s_lines = new List<string>();
	private static string s_input = string.Empty;
	private static bool s_visible;
	private static ConsoleInput s_inputReader;

	public static bool visible
	{
		get { return s_visible; }
	}

	public static void RegisterCommand(string name, Func<string[], string> handler)
	{
		CreateInputReader();
		// A name that is already registered gets its handler replaced.
		s_commands[name] = handler;
	}

	public static void LOG(string text)
	{
		s_lines.Add(text);
		// Removes the oldest line once the count passes 30, so at most 30 remain.
		if (s_lines.Count > MAX_LINES)
		{
			s_lines.RemoveAt(0);
		}
		Debug.Log(text);
	}

	public static void Show()
	{
		CreateInputReader();
		s_visible = true;
	}

	private static void Toggle()
	{
		s_visible = !s_visible;
		// Pending input is cleared both when opening and when closing.
		s_input = string.Empty;
	}

	private static void Execute(string line)
	{
		// Runs of spaces collapse, so "  give  tool " gives ["give", "tool"]; a blank line does
		// nothing and is not echoed.
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		LOG("> " + line);
		Func<string[], string> handler;
		if (!s_commands.TryGetValue(words[0], out handler))
		{
			LOG("unknown command " + words[0]);
			return;
		}
		string answer = handler(words);
		if (!string.IsNullOrEmpty(answer))
		{
			LOG(answer);
		}
	}

	private static void CreateInputReader()
	{
		if (s_inputReader == null)
		{
			s_inputReader = new GameObject("console").AddComponent<ConsoleInput>();
		}
	}

	private class ConsoleInput : MonoBehaviour
	{
		void OnGUI()
		{
			Event evt = Event.current;
			if (evt.type == EventType.KeyDown)
			{
				if (evt.keyCode == KeyCode.BackQuote)
				{
					Toggle();
				}
				else if (s_visible)
				{
					if (evt.keyCode == KeyCode.Return || evt.keyCode == KeyCode.KeypadEnter)
					{
						string line = s_input;
						s_input = string.Empty;
						Execute(line);
					}
					else if (evt.keyCode == KeyCode.Backspace || evt.character == '\b')
					{
						if (s_input.Length > 0)
						{
							s_input = s_input.Substring(0, s_input.Length - 1);
						}
					}
					else if (evt.character != '\0' && evt.character != '`' && !char.IsControl(evt.character))
					{
						s_input += evt.character;
					}
				}
			}
			// Drawing runs on every OnGUI pass, while only key-down events change state.
			if (s_visible)
			{
				foreach (string line in s_lines)
				{
					GUILayout.Label(line, new GUILayoutOption[0]);
				}
				GUILayout.Label("> " + s_input, new GUILayoutOption[0]);
			}
		}
	}
}
