/*
 * Builds the end-of-level summary screen. Start hides every in-game panel control, plays the
 * finish music and sound, and adds the shared background. It then fills the statistic texts from
 * GameState keys written during the level and shows the short story text and illustration for
 * Profiles.current.lastLevel. The OK button hands control to LevelController.LoadNextLevel, and
 * the illustration is framed by whichever border suits its orientation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_scene_endlevel : QuestScene
{
	private List<string> randomMusic = new List<string> { "track01", "track101", "track103", "track104", "track105" };

	[SerializeField]
	private Sprite m_layerBorderHor;

	[SerializeField]
	private Sprite m_layerBorderVert;

	[SerializeField]
	private TextButton m_btnOk;

	[SerializeField]
	private TextMesh m_levelTime;

	[SerializeField]
	private LocalizedText m_levelTimeText;

	[SerializeField]
	private TextMesh m_levelScore;

	[SerializeField]
	private TextMesh m_bonusScore;

	[SerializeField]
	private TextMesh m_totalCombo;

	[SerializeField]
	private TextMesh m_longestCombo;

	[SerializeField]
	private TextMesh m_crystalsFound;

	[SerializeField]
	private TextMesh m_hintsUsed;

	[SerializeField]
	private TextMesh m_totalScore;

	[SerializeField]
	private TextMesh m_storyText;

	private int index;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		IngamePanel.Show();
		if (IngamePanel.instance)
		{
			IngamePanel.instance.m_skipButton.Hide();
			IngamePanel.instance.m_hintButton.Hide();
			IngamePanel.instance.m_hintFill.Hide();
			IngamePanel.instance.m_helpButton.Hide();
			IngamePanel.instance.m_returnButton.Hide();
			IngamePanel.instance.m_textCurrentScore.Hide();
			IngamePanel.instance.m_textHintsCount.Hide();
			IngamePanel.instance.m_textPairsLeft.Hide();
			IngamePanel.instance.m_textTimeLeft.Hide();
			IngamePanel.instance.m_textTotalScore.Hide();
			IngamePanel.instance.m_panel1.Hide();
			IngamePanel.instance.m_panel4.Hide();
			IngamePanel.instance.m_panel5.Hide();
			IngamePanel.instance.m_panel6.Hide();
			IngamePanel.instance.m_panel7.Hide();
		}
		AudioSystem.PlayMusic("level_end");
		AudioSystem.PlaySound("common/level_finish_1");
		CreateBackground();
		// The key is "level_" plus the last level identifier, looked up in the "stories_short"
		// table.
		m_storyText.text = Localization.GetString("level_" + Profiles.current.lastLevel, "stories_short");
		int levelSeconds = 0;
		// A missing or non-numeric value leaves levelSeconds at 0.
		int.TryParse(GameState.Get("stats_leveltime", "0").ToString(), out levelSeconds);
		// Minutes are not padded and seconds are padded to two digits, so 125 seconds shows as
		// "2:05".
		m_levelTime.text = $"{levelSeconds / 60}:{levelSeconds % 60:00}";
		// Easy mode has no time display, so both the value and its label are removed.
		if (Profiles.current.options.gameType == GameType.Easy)
		{
			Object.Destroy(m_levelTime);
			m_levelTimeText.Hide();
		}
		// The score values go through decimal.Parse, so unlike the time above a non-numeric stored
		// value throws rather than falling back to 0.
		m_levelScore.text = decimal.Parse(GameState.Get("stats_levelscore", "0").ToString()).ToString();
		m_bonusScore.text = decimal.Parse(GameState.Get("stats_comboscore", "0").ToString()).ToString();
		m_totalCombo.text = GameState.Get("stats_totalcombos", "0").ToString();
		m_longestCombo.text = GameState.Get("stats_longestcombo", "0").ToString();
		// Shown as found over total, for example "3 / 5".
		m_crystalsFound.text = GameState.Get("stats_crystalsfound", "0").ToString() + " / " + GameState.Get("stats_crystalstotal", "0").ToString();
		m_hintsUsed.text = GameState.Get("stats_hintsused", "0").ToString();
		m_totalScore.text = decimal.Parse(GameState.Get("score_total", "0").ToString()).ToString();
		m_btnOk.onMouseClick += delegate
		{
			LevelController.LoadNextLevel();
		};
		// A texture named after the last level must exist under story_pics_small, because its
		// width and height are read directly.
		Texture2D illustration = Resources.Load("story_pics_small/" + Profiles.current.lastLevel) as Texture2D;
		Vector3 borderPos = new Vector3(0f, 0f, 0f);
		// Landscape images use the horizontal border. Portrait and square images use the vertical
		// one, and the unused border is hidden.
		if (illustration.width > illustration.height)
		{
			m_layerBorderVert.Hide();
			borderPos = m_layerBorderHor.transform.position;
		}
		else
		{
			m_layerBorderHor.Hide();
			borderPos = m_layerBorderVert.transform.position;
		}
		Sprite sprite = Sprite.Create("illustration", Shader.Find("evnodor/Sprites/Normal"), illustration);
		sprite.transform.parent = Scene.CurrentScene.transform;
		sprite.HotSpotToCenter();
		// One unit further along z than the chosen border, so the picture sits relative to that
		// frame.
		sprite.transform.position = borderPos + new Vector3(0f, 0f, 1f);
		sprite.visible = true;
		sprite.ignoreMouse = true;
		sprite.opacity = 1f;
		sprite.Show();
	}

	/// <summary>
	/// Builds the level background sprite from gui/common/level_bg, parented to the current scene
	/// and centred at local (960, 555). It ignores mouse input, so it never blocks clicks on the
	/// controls above it.
	/// </summary>
	public static void CreateBackground()
	{
		Sprite sprite = Sprite.Create("background", Shader.Find("evnodor/Sprites/Normal"), Resources.Load("gui/common/level_bg") as Texture2D);
		sprite.transform.parent = Scene.CurrentScene.transform;
		sprite.HotSpotToCenter();
		sprite.transform.localPosition = new Vector3(960f, 555f, 0f);
		sprite.visible = true;
		sprite.ignoreMouse = true;
		sprite.opacity = 1f;
		sprite.Show();
	}
}
