using System;
using System.IO;
using UnityEngine;
using Xunit;

// Engine and game state are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine; a test that saves or reads data gets its own temporary folder.
public abstract class EngineTest : IDisposable
{
	private string m_tempDir;
	private bool m_tempSaveFolder;
	/// <summary>
	/// The environment and data path are taken when the test is built, so that Dispose puts back
	/// what the test changed.
	/// </summary>
	private readonly string m_oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
	private readonly string m_oldDataPath = Application.dataPath;

	protected EngineTest()
	{
		// Reset runs here and again in Dispose, so each test starts from an empty engine whatever
		// ran before it.
		Engine.Reset();
	}

	protected string TempDir
	{
		get
		{
			if (m_tempDir == null)
			{
				// "N" gives 32 hex digits without dashes, so each test has a folder of its own.
				m_tempDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(m_tempDir);
			}
			return m_tempDir;
		}
	}

	// Profiles are saved under $XDG_CONFIG_HOME: point it at a fresh folder (it must exist, or .NET gives no
	// application data folder) and forget the profiles held.
	protected void UseTempSaveFolder()
	{
		string config = Path.Combine(TempDir, "config");
		Directory.CreateDirectory(config);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		// If the save path did not follow the variable, profiles would be written outside the
		// temporary folder; this stops the test first.
		Assert.StartsWith(config, Profiles.GetSavePath());
		m_tempSaveFolder = true;
		Profiles.Clear();
		// The list of corrupt profiles is static too, and is emptied with the profiles.
		Profiles.corruptProfiles.Clear();
	}

	// The name of the screen on top of the stack.
	protected static string TopScreen()
	{
		return App.screenStack.Top().name;
	}

	// Carries out the player's command lines in turn; each must find the object it names.
	protected static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Player.Execute answers with "no object" when a line names an object it cannot find.
			Assert.DoesNotContain("no object", Player.Execute(line));
		}
	}

	// The game started with an empty save folder, and its first profile made at the new-profile dialog.
	protected void StartWithProfile(string name)
	{
		UseTempSaveFolder();
		Player.Start();
		Play("wait 6", "type " + name, "key Return", "wait 1");
		Assert.Equal("main_menu", TopScreen());
	}

	// A new profile plays the given level of scenario.xml (laid out from a fixed seed); its first help is closed.
	protected void PlayLevel(int level)
	{
		StartWithProfile("Alice");
		Profiles.current.lastLevel = level.ToString();
		// Seeded with the level number, so each level is laid out the same on every run.
		UnityEngine.Random.InitState(level);
		Play("click m_playButton", "wait 2", "click m_buttonOK", "wait 3", "click m_btnOk", "wait 1");
	}

	// Resources read from a temporary folder: writes the files (path under Resources, content) there.
	protected void UseTempResources(params (string path, byte[] content)[] files)
	{
		Application.dataPath = TempDir;
		foreach (var file in files)
		{
			string full = Path.Combine(TempDir, "Resources", file.path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			File.WriteAllBytes(full, file.content);
		}
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (m_tempSaveFolder)
		{
			// Profiles are cleared only when the test used its own save folder.
			Profiles.Clear();
		}
		Application.dataPath = m_oldDataPath;
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_oldConfigHome);
		if (m_tempDir != null)
		{
			// Deleted with everything under it.
			Directory.Delete(m_tempDir, true);
		}
	}
}
