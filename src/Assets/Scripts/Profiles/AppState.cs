/*
 * Keeps app-wide settings in one static instance, stored as name=value lines in app_state.ini
 * under the profiles save path. Every Set or Reset rewrites the whole file at once. Load replaces
 * the in-memory states with the parsed file, and does nothing when the file is missing.
 */
using System.Collections.Generic;
using System.IO;

// An .ini, not .xml: Profiles.Load takes every .xml file in the save folder for a profile.
public class AppState : State
{
	private const string FILE_NAME = "app_state.ini";
	private const string WIDESCREEN = "widescreen";

	private static AppState s_instance = new AppState();

	public static void Load()
	{
		s_instance.Load(FILE_NAME);
	}

	public static bool widescreen
	{
		get
		{
			object value = s_instance.GetState(WIDESCREEN);
			// Anything other than a stored bool, including a missing entry, reads as false.
			return value is bool && (bool)value;
		}
		set
		{
			Set(WIDESCREEN, value);
		}
	}

	public static void Set(string name, object value)
	{
		s_instance.SetState(name, value);
		s_instance.Save();
	}

	public static void Reset()
	{
		s_instance.ResetStates();
		s_instance.Save();
	}

	public override void Save()
	{
		using (StreamWriter writer = new StreamWriter(Path.Combine(Profiles.GetSavePath(), FILE_NAME)))
		{
			foreach (KeyValuePair<string, object> state in m_states)
			{
				// Values are written through ToString; for example, a true bool is written as
				// True.
				writer.WriteLine(state.Key + "=" + state.Value);
			}
		}
	}

	public override bool Load(string fileName)
	{
		string filePath = Path.Combine(Profiles.GetSavePath(), fileName);
		if (!File.Exists(filePath))
		{
			return false;
		}

		StringTable table = new StringTable();
		table.Load(filePath);
		m_states.Clear();
		foreach (string name in table.keys)
		{
			m_states.Add(name, GetValue(table[name]));
		}
		return true;
	}
}
