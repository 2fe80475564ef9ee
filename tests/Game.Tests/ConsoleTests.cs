/*
 * Drives the cheat console as a player does and checks its replies, what the set commands store
 * and save, and what cheats switch on. Send opens the console with BackQuote, captures standard
 * output while a line is typed and sent, and keeps the lines from the echo on. StartWithCheats
 * writes its own app.ini, moves the data folder and working directory to the temporary folder and
 * clears App's private read flag so the file is read again. Dispose closes the console and undoes
 * the directory and flag before the base cleanup.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

// The cheat console's commands as the player types them, and what cheats (app.ini) turn on.
public class ConsoleTests : EngineTest
{
	/// <summary>
	/// Working directory from before StartWithCheats; it stays null in tests that never call it,
	/// and Dispose restores it only when set.
	/// </summary>
	private string m_oldCurrentDir;

	// Opens the console if it is closed, types the line, sends it with Return and gives the console's lines from the
	// echoed line on (the game's other output, printed before it, is left out).
	private static string[] Send(string line)
	{
		if (!Console.visible)
		{
			Player.Execute("key BackQuote");
		}
		StringWriter output = new StringWriter();
		// Standard output goes to a buffer only while the line is typed and sent, and is put back
		// in finally even if a command throws.
		TextWriter old = System.Console.Out;
		System.Console.SetOut(output);
		try
		{
			Player.Execute("type " + line);
			Player.Execute("key Return");
		}
		finally
		{
			System.Console.SetOut(old);
		}
		string[] lines = output.ToString().TrimEnd('\n').Split('\n');
		// The slice starts at the echo "> line", so answer[0] is the echo and answer[1] the reply;
		// with no echo, IndexOf gives -1 and building the range throws.
		return lines[System.Array.IndexOf(lines, "> " + line)..];
	}

	// App reads app.ini once a run; the test's own app.ini (cheats on, beside a temporary data folder) is read anew.
	private void StartWithCheats()
	{
		File.WriteAllText(Path.Combine(TempDir, "app.ini"), "CommandLineInit=1953658213\n");
		Application.dataPath = Path.Combine(TempDir, "Assets");
		m_oldCurrentDir = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(TempDir);
		// Without clearing the flag App keeps the cheats setting it read earlier in the run and
		// ignores the new app.ini.
		ForgetCheatsFlag();
		UseTempSaveFolder();
		Player.Start();
		Assert.True(App.CHEATS_ENABLED);
	}

	private static void ForgetCheatsFlag()
	{
		// The private static field is found by name, so if it is renamed GetField returns null and
		// SetValue throws a null reference.
		typeof(App).GetField("s_cheatsFileRead", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	public override void Dispose()
	{
		if (Console.visible)
		{
			Engine.PressKey(KeyCode.BackQuote);
		}
		if (m_oldCurrentDir != null)
		{
			Directory.SetCurrentDirectory(m_oldCurrentDir);
			// Cleared again so a later test reads app.ini afresh instead of keeping cheats on.
			ForgetCheatsFlag();
		}
		base.Dispose();
	}

	[Fact]
	public void WrongArgumentsAnswerWithTheCommandsMessages()
	{
		Player.Start();
		string[,] cases =
		{
			{ "loadlevel", "not enough arguments" },
			{ "loadlevel one", "first argument should be integer" },
			{ "loadlevel -1", "level num should be positive." },
			{ "addhint", "not enough arguments" },
			{ "addhint x", "first argument should be integer" },
			{ "addtool", "not enough arguments" },
			{ "setstate key", "not enough arguments" },
			{ "setsystemstate key", "not enough arguments" },
			{ "sethdstate", "not enough arguments" },
			{ "sethdstate maybe", "parse argument error" },
			{ "settutorialstep", "not enough arguments" },
			{ "settutorialstep x", "first argument should be integer" },
			{ "settutorialstep -1", "tutorial step should be positive." },
			{ "nosuchcommand 1", "unknown command nosuchcommand" },
		};
		for (int i = 0; i < cases.GetLength(0); i++)
		{
			string[] answer = Send(cases[i, 0]);
			Assert.Equal("> " + cases[i, 0], answer[0]);
			Assert.Equal(cases[i, 1], answer[1]);
		}
	}

	[Fact]
	public void LoadLevelInALevelStartsThatLevel()
	{
		StartWithProfile("Alice");
		Play("click m_playButton", "wait 2", "click m_buttonOK", "wait 4");
		Scene first = Scene.CurrentScene;
		Assert.Equal("scene_pairs", first.name);

		Assert.Contains("loading level 5", Send("loadlevel 5"));
		Play("wait 4");
		Assert.True(first == null);
		Assert.Equal("scene_sliders", Scene.CurrentScene.name);
		Assert.Equal("5", Profiles.current.lastLevel);
	}

	[Fact]
	public void SetStateKeepsBoolsAndWordsAndTheyAreSaved()
	{
		UseTempSaveFolder();
		Player.Start();
		Profiles.AddProfile("Tester", true);
		Profiles.SetCurrent("Tester");

		Assert.Equal("setting state door to True as bool", Send("setstate door true")[1]);
		Assert.Equal("setting state word to forest as string", Send("setstate word forest")[1]);
		Assert.Equal(true, GameState.Get("door"));
		Assert.Equal("forest", GameState.Get("word"));

		Play("quit");
		string saved = File.ReadAllText(Profiles.GetSavePath() + "/Tester.xml");
		Assert.Contains("<State Name=\"door\" Value=\"True\" />", saved);
		Assert.Contains("<State Name=\"word\" Value=\"forest\" />", saved);
	}

	[Fact]
	public void WithCheatsErrorsAreLoggedToGameLogsAndOpenTheConsole()
	{
		StartWithCheats();
		Assert.False(Console.visible);

		// Only the error and the warning should reach gameLogs.xml, in that order; the plain
		// Debug.Log is not written, so the count is 2.
		Debug.Log("plain message");
		Debug.LogError("first error");
		Assert.True(Console.visible);
		Debug.LogWarning("a warning");

		XmlDocument logs = new XmlDocument();
		logs.Load(Path.Combine(TempDir, "gameLogs.xml"));
		XmlNodeList entries = logs.SelectNodes("/Logs/Log");
		Assert.Equal(2, entries.Count);
		Assert.Equal("Error", entries[0].Attributes["type"].Value);
		Assert.Equal("first error", entries[0].SelectSingleNode("Condition").InnerText);
		Assert.Equal("Warning", entries[1].Attributes["type"].Value);
	}

	[Fact]
	public void WithCheatsFunctionKeysToggleTheDebugOverlay()
	{
		StartWithCheats();
		Renderer coords = GameObject.Find("dbg_mouse_coords").GetComponent<Renderer>();
		Renderer hits = GameObject.Find("dbg_hit_test_list").GetComponent<Renderer>();
		Renderer time = GameObject.Find("dbg_playing_time").GetComponent<Renderer>();

		// F9 alone leaves the hit-test list off, F10 shows the mouse coordinates and hit list
		// together, F7 the playing time, and F10 and F7 again hide all three.
		Play("key F9");
		Assert.False(hits.enabled);
		Play("key F10");
		Assert.True(coords.enabled);
		Assert.True(hits.enabled);
		Play("key F7");
		Assert.True(time.enabled);
		Play("key F10", "key F7");
		Assert.False(coords.enabled);
		Assert.False(hits.enabled);
		Assert.False(time.enabled);
	}
}
