using UnityEngine;
using Xunit;

// The sliders and puzzle levels, their Skip, and the story after them, as a player runs them.
public class StoryTests : EngineTest
{
	private static int HintsCount()
	{
		// Hints are stored as a float, as the Set calls show, so the value is cast to float before
		// int.
		return (int)(float)GameState.Get("hints_count");
	}

	private static int StripX(int position)
	{
		return (int)GameObject.Find("slider_" + position).transform.position.x;
	}

	private static int Slot(int index)
	{
		// Slots are 80 apart from OFFSET_LEFT; slot 3 starts at OFFSET_LEFT + 240.
		return SlidersGame.OFFSET_LEFT + 80 * index;
	}

	[Fact]
	public void SlidersPutInPlaceByDragsWinAHintAndShowTheStory()
	{
		PlayLevel(5);
		Assert.Equal("scene_sliders", TopScreen());
		Assert.Equal(10, HintsCount());

		// Strip k goes to slot k, from the left; the strips it passes shift over. The level is won when, and only
		// when, every strip is in its slot.
		bool solved = false;
		for (int k = 0; k < 15 && !solved; k++)
		{
			if (StripX(k) != Slot(k))
			{
				// Drags run along the OFFSET_BOTTOM row, from the strip's x to its slot's x.
				Player.Execute("drag " + StripX(k) + " " + SlidersGame.OFFSET_BOTTOM + " " + Slot(k) + " " + SlidersGame.OFFSET_BOTTOM);
				Player.Execute("wait 0.25");
				solved = true;
				for (int i = 0; i < 15; i++)
				{
					solved &= StripX(i) == Slot(i);
				}
				Player.Execute("wait 1");
				// The win dialog must appear once the last strip is in its slot, and never
				// earlier.
				Assert.Equal(solved ? "message_dialog" : "scene_sliders", TopScreen());
			}
		}
		Assert.Equal("message_dialog", TopScreen());
		Assert.Contains("\"Well done! You get one extra hint.\"", Player.Execute("screen"));
		Assert.Equal(11, HintsCount());
		Player.Execute("click m_btnOk");
		Player.Execute("wait 1");
		Assert.Equal("scene_story", TopScreen());
		Assert.Contains("\"The strips of the old painting lie mixed on the forest floor.\"", Player.Execute("screen"));
	}

	[Fact]
	public void SkipCostsAHintAndDoesNothingWithoutOne()
	{
		PlayLevel(10);
		GameState.Set("hints_count", 0f);
		Player.Execute("click m_returnButton");
		Player.Execute("wait 2");
		Player.Execute("click m_skipButton");
		Player.Execute("wait 2");
		// With no hints, Skip is refused and the level stays open.
		Assert.Equal("scene_puzzle_1", TopScreen());
		Assert.Equal(0, HintsCount());

		GameState.Set("hints_count", 1f);
		Player.Execute("click m_returnButton");
		Player.Execute("wait 2");
		Player.Execute("click m_skipButton");
		Player.Execute("wait 2");
		Assert.Equal("scene_story", TopScreen());
		Assert.Equal(0, HintsCount());
	}
}
