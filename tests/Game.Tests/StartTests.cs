/*
 * Drives the game through the player harness from a temporary save folder and checks which screen
 * is on top after each step. Tests cover a profile that is created by name, saved on quit and
 * found again after an engine reset, and a splash logo that is read while another stream holds the
 * file. A name that is typed and then erased must save nothing.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The start as a player runs it: the publisher's logo, the main menu, and the first profile.
public class StartTests : EngineTest
{
	private static void StartGame()
	{
		Player.Start();
		// Callers assert an interactive screen right after this, so the wait must outlast the
		// opening logo.
		Player.Execute("wait 6");
	}

	[Fact]
	public void FirstNameBecomesTheProfileAndIsFoundAgain()
	{
		UseTempSaveFolder();
		StartGame();
		Assert.Equal("newProfile", TopScreen());

		Player.Execute("type Alice");
		Player.Execute("key Return");
		Player.Execute("wait 1");
		Assert.Equal("main_menu", TopScreen());
		Assert.Equal("Alice", Profiles.current.name);
		// The menu label shows the name in capitals, while the profile keeps it as typed.
		Assert.Equal("ALICE", GameObject.Find("m_playerName").GetComponent<TextMesh>().text);
		Player.Execute("quit");
		Assert.True(File.Exists(Profiles.GetSavePath() + "/Alice.xml"));

		// Reset and start again, with no typing, to prove the saved profile alone leads to the
		// main menu.
		Engine.Reset();
		StartGame();
		Assert.Equal("main_menu", TopScreen());
		Assert.Equal("Alice", Profiles.current.name);
	}

	[Fact]
	public void SplashLogoIsShownFromAFileThatCanOnlyBeRead()
	{
		UseTempSaveFolder();
		// The data path points to TempDir/Assets, so splash.ini and logo.png are written to its
		// parent folder.
		Application.dataPath = Path.Combine(TempDir, "Assets");
		File.WriteAllText(Path.Combine(TempDir, "splash.ini"), "logo1=logo.png\n");
		string logo = Path.Combine(TempDir, "logo.png");
		File.WriteAllBytes(logo, new Texture2D(320, 200).EncodeToPNG());
		// Held open by another reader: the file may be read, not written.
		using (new FileStream(logo, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			Player.Start();
			Player.Execute("wait 0.1");
		}
		Assert.Equal("publisher_logo", TopScreen());
		Assert.Equal(320, GameObject.Find("m_logo").GetComponent<Sprite>().texture.width);
	}

	[Fact]
	public void EmptyNameCreatesNoProfile()
	{
		UseTempSaveFolder();
		StartGame();
		Player.Execute("type A");
		// One letter and a backspace leave the field empty; both the button and Return are then
		// tried.
		Player.Execute("key Backspace");
		Player.Execute("click m_btnOk");
		Player.Execute("key Return");
		Player.Execute("wait 1");
		Assert.Equal("newProfile", TopScreen());
		Assert.Null(Profiles.current);
		Assert.Empty(Directory.GetFiles(Profiles.GetSavePath(), "*.xml"));
	}
}
