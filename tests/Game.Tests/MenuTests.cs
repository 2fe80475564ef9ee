/*
 * Plays the main menu's screens through the player's command lines and checks the top of the
 * screen stack, shown texts, saved profile files and game settings after each step. Each test
 * begins with StartWithProfile, a new profile in a temporary save folder. Run is stricter than
 * Play: every command must print nothing. Find picks, among active objects with the given name and
 * component, the one with the smallest z, so a control on a screen in front wins over a same-named
 * one behind.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The screens the main menu opens, each used through the player as a player uses it.
public class MenuTests : EngineTest
{
	private static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Any output at all from a command fails the test.
			Assert.Equal(string.Empty, Player.Execute(line));
		}
	}

	// The frontmost active object of that name with a T.
	private static T Find<T>(string name) where T : Component
	{
		T found = null;
		foreach (T item in (T[])UnityEngine.Object.FindObjectsOfType(typeof(T)))
		{
			// Ties in z keep the first found; an object inactive in the hierarchy is never chosen,
			// and finding none fails the assert below.
			if (item.name == name && item.gameObject.activeInHierarchy && (found == null || item.transform.position.z < found.transform.position.z))
			{
				found = item;
			}
		}
		Assert.NotNull(found);
		return found;
	}

	private string SaveFile(string name)
	{
		return Path.Combine(Profiles.GetSavePath(), name + ".xml");
	}

	private static void AddProfileOnProfilesScreen(string name)
	{
		// New opens the name dialog; the typed name is sent with Return, and a second passes for
		// the dialog to close.
		Run("click m_btnNew", "wait 1", "type " + name, "key Return", "wait 1");
	}

	[Fact]
	public void ProfilesAddSelectDeleteAndOk()
	{
		StartWithProfile("Alice");
		Run("click m_btnProfile", "wait 1");
		Assert.Equal("profiles", TopScreen());
		AddProfileOnProfilesScreen("Bob");
		Assert.Equal("profiles", TopScreen());
		Assert.Contains("\"Bob\"", Player.Execute("screen"));

		// Selecting the first row shows it at full opacity and the second at zero; the delete
		// below then removes the first profile's save file.
		Run("click textZone1");
		Assert.Equal(1f, Find<Sprite>("textZone1").opacity);
		Assert.Equal(0f, Find<Sprite>("textZone2").opacity);

		Run("click m_btnDelete", "wait 1");
		Assert.Equal("yesno_dialog", TopScreen());
		Run("click m_btnOk", "wait 1");
		Assert.Equal("profiles", TopScreen());
		Assert.False(File.Exists(SaveFile("Alice")));
		Assert.Equal(new[] { "Bob" }, Profiles.GetProfileNames());

		Run("click m_btnOk", "wait 1");
		Assert.Equal("main_menu", TopScreen());
		Assert.Equal("Bob", Profiles.current.name);
		Assert.Equal("BOB", Find<TextMesh>("m_playerName").text);
	}

	[Fact]
	public void ProfilesRefuseATakenNameAndASeventh()
	{
		StartWithProfile("Alice");
		Run("click m_btnProfile", "wait 1");
		// The name differs from the existing one only by case and is still refused as taken.
		AddProfileOnProfilesScreen("ALICE");
		Assert.Equal("message_dialog", TopScreen());
		Assert.Equal(Localization.GetString("profile_name_taken"), Find<TextMesh>("m_textMesh").text);
		Run("click m_btnOk", "wait 1");

		foreach (string name in new[] { "B", "C", "D", "E", "F" })
		{
			AddProfileOnProfilesScreen(name);
		}
		// Six profiles are the limit: after five more, New is refused at once, before any name is
		// typed.
		Assert.Equal(6, Profiles.GetProfileNames().Count);
		Run("click m_btnNew", "wait 1");
		Assert.Equal("message_dialog", TopScreen());
		Assert.Equal(Localization.GetString("profile_many_players"), Find<TextMesh>("m_textMesh").text);
		Assert.Equal(6, Profiles.GetProfileNames().Count);
	}

	[Fact]
	public void OptionsApplyLiveAndOkSaves()
	{
		StartWithProfile("Alice");
		Run("click m_optionsButton", "wait 1");
		Assert.Equal("options", TopScreen());
		Vector3 sound = Find<LinearSlider>("m_sliderSoundVolume").transform.position;

		// The starting values are full music and sound, full screen on and the custom cursor (see
		// the cancel test); leftButton brings music from 1 to 0.9, the drag moves the sound knob
		// left, and the two boxes flip full screen and cursor.
		Run("click leftButton", string.Format("drag {0} {1} {2} {1}", (int)sound.x + 100, (int)sound.y, (int)sound.x - 60),
			"click m_fullScreenCheckBox", "click m_customCursorCheckBox");
		Assert.Equal(0.9f, Profiles.current.options.musicVolume, 3);
		Assert.Equal(0.9f, AudioSystem.MusicVolume, 3);
		Assert.Equal(0.2f, Profiles.current.options.soundVolume, 3);
		Assert.Equal(0.2f, AudioSystem.SoundVolume, 3);
		Assert.False(UnityEngine.Screen.fullScreen);
		Assert.True(App.useSystemCursor);

		Run("click m_buttonOK", "wait 1");
		Assert.Equal("main_menu", TopScreen());
		string saved = File.ReadAllText(SaveFile("Alice"));
		Assert.Contains("MusicVolume=\"0.9\"", saved);
		Assert.Contains("Fullscreen=\"False\"", saved);
		Assert.Contains("CustomCursor=\"False\"", saved);
	}

	[Fact]
	public void OptionsEscapeOrCancelPutsTheOldValuesBack()
	{
		StartWithProfile("Alice");
		foreach (string leave in new[] { "key Escape", "click m_buttonCancel" })
		{
			// Whether the screen is left with Escape or Cancel, the music, sound, full screen and
			// cursor changes are undone.
			Run("click m_optionsButton", "wait 1", "click rightButton", "click leftButton", "click leftButton",
				"click m_fullScreenCheckBox", "click m_customCursorCheckBox", leave, "wait 1");
			Assert.Equal("main_menu", TopScreen());
			Assert.Equal(1f, Profiles.current.options.musicVolume);
			Assert.Equal(1f, AudioSystem.SoundVolume);
			Assert.True(UnityEngine.Screen.fullScreen);
			Assert.False(App.useSystemCursor);
		}
	}

	[Fact]
	public void ModeSelectSetsTheModeThenTheGameStarts()
	{
		StartWithProfile("Alice");
		Run("click m_playButton", "wait 1");
		Assert.Equal("mode_select", TopScreen());
		Run("click m_checkBoxVeryCasual", "click m_buttonOK", "wait 2");
		// The very casual box sets game type 0, which starts with 10 hints and hides the time left
		// in the level.
		Assert.Equal(0, Profiles.current.options.gameType);
		Assert.Equal(10f, GameState.Get("hints_count"));
		Assert.NotNull(IngamePanel.instance);
		Assert.Equal("1", Profiles.current.lastLevel);
		Run("wait 1", "click m_btnOk", "wait 1");
		Assert.False(IngamePanel.instance.m_textTimeLeft.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void CoveredScreenTakesNoClicks()
	{
		StartWithProfile("Alice");
		Run("click m_optionsButton", "wait 1", "click m_buttonMode", "wait 1");
		Assert.Equal("mode_select", TopScreen());
		// A Cancel click must close neither the covered options screen nor the mode_select over
		// it.
		Run("click m_buttonCancel", "wait 1");
		Assert.Equal("mode_select", TopScreen());
		Assert.NotNull(GameObject.Find("options"));
	}

	[Fact]
	public void CreditsScrollAndReturnToTheMainMenuOnce()
	{
		StartWithProfile("Alice");
		Run("click m_creditsButton", "wait 1");
		Assert.Equal("credits", TopScreen());
		float y = Find<TextMesh>("company").transform.position.y;
		Run("wait 2");
		Assert.True(Find<TextMesh>("company").transform.position.y > y + 50f);
		Run("click m_btnClose", "wait 1");
		Assert.Equal("main_menu", TopScreen());

		// Left alone for 100 s the credits end and return to the main menu by themselves, leaving
		// only one main menu screen.
		Run("click m_creditsButton", "wait 100");
		Assert.Equal("main_menu", TopScreen());
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(MainMenuScreen)));
	}

	[Fact]
	public void ExitAsksNoKeepsTheGameYesQuitsAndSaves()
	{
		StartWithProfile("Alice");
		Run("click m_exitButton", "wait 1");
		Assert.Equal("yesno_dialog", TopScreen());
		Assert.Equal(Localization.GetString("want_to_exit"), Find<TextMesh>("m_textMesh").text);
		Run("click m_btnCancel", "wait 1");
		Assert.Equal("main_menu", TopScreen());
		Assert.False(Engine.QuitRequested);

		// A state set just before leaving must appear in the save file, so answering yes saves the
		// profile before quitting.
		GameState.Set("unsaved", true);
		Run("click m_exitButton", "wait 1", "click m_btnOk", "wait 1");
		Assert.True(Engine.QuitRequested);
		Assert.Contains("unsaved", File.ReadAllText(SaveFile("Alice")));
	}

	[Fact]
	public void FocusLostPausesTheGameUntilItComesBack()
	{
		StartWithProfile("Alice");
		int fired = 0;
		App.screenStack.Top().AddTimer(1f, timer => fired++);
		// While focus is off, the pause screen covers and freezes the menu, and its 1 s timer does
		// not fire through 2 s; it fires once after focus returns.
		Run("focus off", "wait 2");
		Assert.Equal("pause_screen", TopScreen());
		Assert.Equal(Localization.GetString("APP_PAUSE"), Find<TextMesh>("m_text").text);
		Assert.True(Find<MainMenuScreen>("main_menu").frozen);
		Assert.Equal(0, fired);

		Run("focus on", "wait 2");
		Assert.Equal("main_menu", TopScreen());
		Assert.Equal(1, fired);
	}

	[Fact]
	public void IngameMenuContinuesOpensOptionsAndLeavesForTheMainMenu()
	{
		StartWithProfile("Alice");
		Profiles.current.options.gameType = 1;
		Run("click m_playButton", "wait 3", "click m_btnOk", "wait 1");
		string level = TopScreen();
		Assert.StartsWith("scene_", level);

		// Escape in a level opens the in-game menu and freezes the panel; Continue unfreezes it,
		// Escape from options returns to the in-game menu, and leaving for the main menu asks
		// first, removes the panel and saves the level reached.
		Run("key Escape", "wait 1");
		Assert.Equal("ingame_menu", TopScreen());
		Assert.True(IngamePanel.instance.frozen);
		Run("click m_btnContinue", "wait 1");
		Assert.Equal(level, TopScreen());
		Assert.False(IngamePanel.instance.frozen);

		Run("key Escape", "wait 1", "click m_btnOptions", "wait 1");
		Assert.Equal("options", TopScreen());
		Run("key Escape", "wait 1");
		Assert.Equal("ingame_menu", TopScreen());

		Run("click m_btnMainMenu", "wait 1");
		Assert.Equal("yesno_dialog", TopScreen());
		Run("click m_btnOk", "wait 1");
		Assert.Equal("main_menu", TopScreen());
		Assert.True(IngamePanel.instance == null);
		Assert.Contains("LastLevel=\"1\"", File.ReadAllText(SaveFile("Alice")));
	}
}
