/*
 * Exercises profiles, localization, actions and timers straight through the game's static classes,
 * without the player's commands. Profile tests save to a temporary folder and load back, or tamper
 * with a saved file so its checksum is refused. The localization test writes a table as a
 * temporary resource and clears the table afterward. Action and timer tests advance the engine in
 * set time steps and check position and call counts between steps.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// Profiles, localization, actions and timers through the game's own code.
public class FoundationTests : EngineTest
{
	[Fact]
	public void SavedProfileLoadsBackWithItsValues()
	{
		UseTempSaveFolder();
		Profiles.AddProfile("Alice", true);
		Profiles.current.lastLevel = "7";
		Profiles.current.options.musicVolume = 0.25f;
		Profiles.current.options.gameType = 2;
		GameState.Set("door_open");
		GameState.Set("ratio", 2.5f);
		GameState.Set("word", "forest");
		Profile saved = Profiles.current;
		Profiles.Save();

		// Load builds a new Profile object from the file, so the values checked below come from
		// disk, not from the object kept in saved.
		Assert.True(Profiles.Load());
		Assert.NotSame(saved, Profiles.current);
		Assert.Equal("Alice", Profiles.current.name);
		Assert.Equal("7", Profiles.current.lastLevel);
		Assert.Equal(0.25f, Profiles.current.options.musicVolume);
		Assert.Equal(2, Profiles.current.options.gameType);
		Assert.Equal(true, GameState.Get("door_open"));
		Assert.Equal(2.5f, GameState.Get("ratio"));
		Assert.Equal("forest", GameState.Get("word"));
	}

	[Fact]
	public void RemovingAProfileKeepsTheCurrentOneOrTakesTheLastLeft()
	{
		UseTempSaveFolder();
		Profiles.AddProfile("Alice", true);
		Profiles.AddProfile("Bob", false);
		Profiles.AddProfile("Carol", false);
		Profiles.SetCurrent("Carol");

		Profiles.Remove("Alice");
		Assert.Equal("Carol", Profiles.current.name);
		Profiles.Remove("Carol");
		Assert.Equal("Bob", Profiles.current.name);
	}

	[Fact]
	public void ProfileWithWrongChecksumIsReportedCorrupt()
	{
		UseTempSaveFolder();
		Profiles.AddProfile("Bob", true);
		Profiles.current.lastLevel = "3";
		Profiles.Save();
		string file = Path.Combine(Profiles.GetSavePath(), "Bob.xml");
		// Changing the level without updating the stored checksum must make Load fail, list the
		// name as corrupt and leave no current profile.
		File.WriteAllText(file, File.ReadAllText(file).Replace("LastLevel=\"3\"", "LastLevel=\"9\""));

		Assert.False(Profiles.Load());
		Assert.Contains("Bob", Profiles.corruptProfiles);
		Assert.Null(Profiles.current);
	}

	[Fact]
	public void LocalizationAnswersFromTableAndNamesMissingKey()
	{
		UseTempResources(("text/en/common.txt", Encoding.UTF8.GetBytes("# menu\nplay = Play the game\nquit=Quit\n")));
		Localization.Clear();
		Localization.Init("text/en");
		try
		{
			Assert.Equal("Play the game", Localization.GetString("play"));
			Assert.Equal("Quit", Localization.GetString("quit", "common"));
			Assert.Equal("$No str nothing in #common.", Localization.GetString("nothing"));
		}
		finally
		{
			Localization.Clear();
		}
	}

	[Fact]
	public void SequenceMovesThenCallsAfterItsDurations()
	{
		GameElement element = new GameObject("element").AddComponent<GameElement>();
		int calls = 0;
		element.RunAction(Actions.Sequence.Create(
			Actions.MoveTo.Create(0.5f, new Vector3(100f, 50f, 0f)),
			Actions.Nop.Create(0.25f),
			Actions.CallFunc.Create(() => calls++)));

		// MoveTo lasts 0.5 s, so at 0.25 s x should be near 50 of 100; the 30 to 70 range allows
		// for frame steps.
		Engine.Run(0.25f);
		Assert.InRange(element.transform.position.x, 30f, 70f);
		// At 0.6 s the move is done but the 0.25 s Nop runs until 0.75 s, so no call yet; by 0.85
		// s it has run once, and never again.
		Engine.Run(0.35f);
		Assert.True(element.transform.position == new Vector3(100f, 50f, 0f));
		Assert.Equal(0, calls);
		Engine.Run(0.25f);
		Assert.Equal(1, calls);
		Engine.Run(1f);
		Assert.Equal(1, calls);
	}

	[Fact]
	public void MoveToWithNoTimeStopsTheMoveUnderWay()
	{
		GameElement element = new GameObject("element").AddComponent<GameElement>();
		element.MoveTo(new Vector2(100f, 0f), 1f);
		Engine.Run(0.25f);
		element.MoveTo(new Vector2(-50f, 20f), 0f);
		Engine.Run(1f);
		Assert.True(element.transform.localPosition == new Vector3(-50f, 20f, 0f));
	}

	[Fact]
	public void TimerFiresOnceAfterItsTime()
	{
		GameElement element = new GameObject("element").AddComponent<GameElement>();
		int fired = 0;
		element.AddTimer(0.5f, timer => fired++);

		Engine.Run(0.4f);
		Assert.Equal(0, fired);
		Engine.Run(0.2f);
		Assert.Equal(1, fired);
		Engine.Run(1f);
		Assert.Equal(1, fired);
	}
}
