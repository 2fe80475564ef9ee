using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The hidden-object levels of scenario.xml played through the player: the pair modes, the in-game panel's
// hint, the end of a level and the time running out.
public class LevelTests : EngineTest
{
	private static void Click(Component c)
	{
		Vector3 p = c.transform.position;
		// Invariant culture keeps a point as the decimal separator, which the click command reads.
		Player.Execute(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
	}

	// The live sprites whose name starts so.
	private static List<Sprite> Board(string prefix)
	{
		List<Sprite> found = new List<Sprite>();
		foreach (Sprite s in (Sprite[])UnityEngine.Object.FindObjectsOfType(typeof(Sprite)))
		{
			if (s.name.StartsWith(prefix))
			{
				found.Add(s);
			}
		}
		return found;
	}

	// The sets on the board, the frontmost first (a piece may lie under a piece of a set laid out after it): the
	// pieces of one name; a bigsmall name holds two sets of a big and a small piece.
	private static List<List<Sprite>> Sets()
	{
		Dictionary<string, List<Sprite>> byName = new Dictionary<string, List<Sprite>>();
		List<List<Sprite>> sets = new List<List<Sprite>>();
		foreach (Sprite s in Board("pair_"))
		{
			if (!byName.ContainsKey(s.name))
			{
				byName[s.name] = new List<Sprite>();
				sets.Add(byName[s.name]);
			}
			byName[s.name].Add(s);
		}
		// Walking backwards, the set inserted at i + 1 is never visited again.
		for (int i = sets.Count - 1; i >= 0; i--)
		{
			// Four pieces of one name are a bigsmall level's two sets; the big pieces have a scale
			// of exactly 1.
			if (sets[i].Count == 4)
			{
				List<Sprite> big = sets[i].FindAll(s => s.transform.localScale.x == 1f);
				List<Sprite> small = sets[i].FindAll(s => s.transform.localScale.x != 1f);
				sets[i] = new List<Sprite> { big[0], small[0] };
				sets.Insert(i + 1, new List<Sprite> { big[1], small[1] });
			}
		}
		// Sorted by z ascending: the smallest z is the frontmost.
		sets.Sort((a, b) => a[0].transform.position.z.CompareTo(b[0].transform.position.z));
		return sets;
	}

	private static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	[Theory]
	[InlineData(1)] // pairs
	[InlineData(2)] // tripples
	[InlineData(3)] // tripplespairs
	[InlineData(4)] // halfs
	[InlineData(6)] // blackwhite
	[InlineData(9)] // bigsmall
	public void SetsClickedInTurnScoreTwentyEachAndTheLastWinsTheLevel(int level)
	{
		PlayLevel(level);
		List<List<Sprite>> sets = Sets();
		int crystalsTotal = Board("crystal_").Count;
		// The counter of sets left starts at the number of sets on the board.
		Assert.Equal(sets.Count.ToString(), IngamePanel.instance.m_textPairsLeft.Text);

		// A piece of another set first: the next set's first piece only takes the selection from it.
		Click(sets[sets.Count - 1][0]);
		int crystalsFound = 0;
		for (int k = 0; k < sets.Count; k++)
		{
			// Five seconds before each set make the level time at least 5 × sets, which is checked
			// at the end.
			Player.Execute("wait 5");
			foreach (Sprite piece in sets[k])
			{
				Click(piece);
			}
			Player.Execute("wait 1");
			// The last set ends the level, so the checks on the board and panel are made only for
			// the sets before it.
			if (k == sets.Count - 1)
			{
				break;
			}
			// Twenty points a set: after the third set the score reads "60".
			Assert.Equal((20 * (k + 1)).ToString(), IngamePanel.instance.m_textCurrentScore.Text);
			Assert.Equal((sets.Count - k - 1).ToString(), IngamePanel.instance.m_textPairsLeft.Text);
			Assert.Equal(sets.Count - k - 1, Sets().Count);

			// A crystal the set lay on is uncovered.
			foreach (Sprite crystal in Board("crystal_"))
			{
				// A crystal counts as uncovered when no pair piece lies at its x and y; the cast
				// to Vector2 drops z, and == allows float error.
				if (Board("pair_").TrueForAll(p => (Vector2)p.transform.position != (Vector2)crystal.transform.position))
				{
					Click(crystal);
					crystalsFound++;
				}
			}
			Player.Execute("wait 0.5");
			Assert.Equal(crystalsTotal - crystalsFound, Board("crystal_").Count);
		}

		Assert.Equal("scene_endlevel", TopScreen());
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Script_scene_endlevel)));
		Assert.Equal((20 * sets.Count).ToString(), Text("m_levelScore"));
		Assert.Equal("0", Text("m_bonusScore"));
		Assert.Equal(crystalsFound + " / " + crystalsTotal, Text("m_crystalsFound"));
		Assert.Equal(crystalsFound, GameState.Get("crystals_count"));
		int time = HOGenerator.stats.levelTime;
		Assert.True(time >= 5 * sets.Count);
		// The time is shown as minutes and two-digit seconds: 75 s reads "1:15".
		Assert.Equal(string.Format("{0}:{1:00}", time / 60, time % 60), Text("m_levelTime"));

		Player.Execute("click m_btnOk");
		Player.Execute("wait 2");
		Assert.Equal((level + 1).ToString(), Profiles.current.lastLevel);
		Assert.NotEqual("scene_endlevel", TopScreen());
	}

	[Theory]
	[InlineData(7)] // one heap
	[InlineData(8)] // two heaps, black and white first copies
	public void HeapPiecesDraggedAsideThenClickedInPairsWinTheLevel(int level)
	{
		PlayLevel(level);
		int pairs = Sets().Count;

		// The topmost of the pieces lying on one another goes aside; a crystal uncovered is clicked.
		int spot = 0;
		while (true)
		{
			List<Sprite> all = Board("pair_");
			all.AddRange(Board("crystal_"));
			// Stacked pieces are those that share x and y with another piece or crystal.
			List<Sprite> stacked = all.FindAll(a => all.Exists(b => b != a && (Vector2)b.transform.position == (Vector2)a.transform.position));
			if (stacked.Count == 0)
			{
				break;
			}
			// The smallest z comes first, so stacked[0] is the topmost.
			stacked.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
			Sprite top = stacked[0];
			Vector3 from = top.transform.position;
			// Pieces go into a row at y 300, 110 apart from x 350: 350, 460, 570 and on.
			Vector2 to = new Vector2(350 + 110 * spot++, 300);
			if (top.name.StartsWith("crystal_"))
			{
				Click(top);
			}
			else
			{
				Player.Execute(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y));
			}
			Player.Execute("wait 0.7");
			// A clicked crystal is destroyed, and == null catches it; only moved pieces are
			// checked, x exactly and y within 20.
			if (top != null && !top.name.StartsWith("crystal_"))
			{
				Assert.Equal(to.x, top.transform.position.x);
				Assert.InRange(top.transform.position.y, to.y - 20, to.y + 20);
			}
		}
		// More than one piece had to be moved aside.
		Assert.True(spot > 1);
		foreach (Sprite crystal in Board("crystal_"))
		{
			Click(crystal);
		}
		Player.Execute("wait 0.5");
		Assert.Empty(Board("crystal_"));

		foreach (List<Sprite> set in Sets())
		{
			foreach (Sprite piece in set)
			{
				Click(piece);
			}
			Player.Execute("wait 0.7");
		}
		Player.Execute("wait 1");
		Assert.Equal("scene_endlevel", TopScreen());
		// The level score is 20 a pair plus whatever bonus the level gives.
		Assert.Equal((20 * pairs + int.Parse(Text("m_bonusScore"))).ToString(), Text("m_levelScore"));
		Assert.Equal("1 / 1", Text("m_crystalsFound"));
	}

	[Fact]
	public void HintSpendsOneAndCirclesTheSetLeftThenNoHintSound()
	{
		PlayLevel(1);
		Player.Execute("wait 3");
		// The sets taken one right after another, all but the first one laid out (z -300).
		foreach (List<Sprite> set in Sets())
		{
			if (set[0].transform.position.z != HOGenerator.PAIRS_Z_OFFSET)
			{
				Click(set[0]);
				Click(set[1]);
			}
		}
		Player.Execute("wait 1");
		List<Sprite> left = Sets()[0];
		Assert.Single(Sets());
		Assert.Equal(HOGenerator.PAIRS_Z_OFFSET, left[0].transform.position.z);

		Player.Execute("click m_hintButton");
		Player.Execute("wait 0.2");
		// Ten hints at the start, so one spent leaves "9".
		Assert.Equal("9", IngamePanel.instance.m_textHintsCount.Text);
		Assert.Equal(1, HOGenerator.stats.hintsUsed);
		foreach (Sprite piece in left)
		{
			Assert.NotNull(piece.transform.Find("m_hintCircle(clone)"));
		}

		// Nine more clicks spend the rest; the eleventh leaves the count at 0 and plays the
		// no_hint sound instead.
		for (int i = 0; i < 9; i++)
		{
			Player.Execute("click m_hintButton");
			Player.Execute("wait 0.2");
		}
		Assert.Equal("0", IngamePanel.instance.m_textHintsCount.Text);
		Player.Execute("click m_hintButton");
		Assert.Equal("0", IngamePanel.instance.m_textHintsCount.Text);
		Assert.Contains((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)),
			s => s.clip != null && s.clip.name == "no_hint" && s.isPlaying);
	}

	[Fact]
	public void TimeRunningOutShowsTimeOverAndRestartsTheLevel()
	{
		PlayLevel(1);
		// 300 s is the level's five minutes.
		Player.Execute("wait 300");
		Assert.Equal("message_dialog", TopScreen());
		// The screen command shows texts quoted, with the newline escaped.
		Assert.Contains("\"Time is up! Try the level\\nagain.\"", Player.Execute("screen"));

		Player.Execute("click m_btnOk");
		Player.Execute("wait 1");
		Player.Execute("click m_btnOk");
		Player.Execute("wait 1");
		Assert.Equal("scene_pairs", TopScreen());
		Assert.Equal("1", Profiles.current.lastLevel);
		Assert.Equal(3, Sets().Count);
		Assert.Equal("3", IngamePanel.instance.m_textPairsLeft.Text);
		// The restarted level's clock has run for the last second's wait.
		Assert.Equal("4:59", IngamePanel.instance.m_textTimeLeft.Text);
	}
}
