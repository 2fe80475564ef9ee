/*
 * Plays a picture-and-text story chapter after a puzzle or sliders level. Start hides all in-game
 * controls, loads the level data for Profiles.current.lastLevel, and from its mode picks group "a"
 * for puzzle or "b" for sliders along with the chapter number. Every texture under
 * story_pics/group/chapter becomes one page, and each page's text key is group, chapter and
 * texture name joined by underscores. The Next button walks the pages, and going past the last
 * page runs the close handler, which loads the next level.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_scene_story : QuestScene
{
	private List<string> randomMusic = new List<string> { "track01", "track101", "track103", "track104", "track105" };

	[SerializeField]
	private TextMesh m_storyText;

	[SerializeField]
	private TextButton m_btnClose;

	[SerializeField]
	private TextButton m_btnNext;

	[SerializeField]
	private Sprite m_layerImage;

	[SerializeField]
	private GameContainer m_textPanel;

	/// <summary>
	/// Pages in the order Resources.LoadAll returned them; index points at the page on screen.
	/// </summary>
	private List<Texture2D> allFiles = new List<Texture2D>();

	private string group = string.Empty;

	private int chapter;

	private int index;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		m_textPanel.Hide();
		m_storyText.text = string.Empty;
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
		CreateBackground();
		AudioSystem.PlayMusic("story_song");
		AudioSystem.PlaySound("common/level_finish_1");
		// lastLevel must parse as an integer, or int.Parse throws.
		LevelController.LoadLevelData(int.Parse(Profiles.current.lastLevel));
		// For any other mode group stays empty and chapter stays 0, giving the path
		// "story_pics//0".
		if (LevelController.levelMode == LevelController.LevelMode.Puzzle)
		{
			group = "a";
			chapter = LevelController.puzzleAttributes.number;
		}
		else if (LevelController.levelMode == LevelController.LevelMode.Sliders)
		{
			group = "b";
			chapter = LevelController.sliderAttributes.number;
		}
		foreach (Texture2D item in Resources.LoadAll<Texture2D>("story_pics/" + group + "/" + chapter))
		{
			allFiles.Add(item);
		}
		m_btnNext.onMouseClick += NextClick;
		m_btnClose.onMouseClick += CloseClick;
		// At least one texture must be loaded, since page 0 is read unconditionally.
		m_layerImage.texture = allFiles[0];
		// A pending congratulation message, shown for 10 seconds, appears first, and the text
		// panel and first page text appear only in its callback. The flag is removed, so the
		// message appears once.
		if (GameState.Has("need_show_congrats"))
		{
			GameState.Remove("need_show_congrats");
			MessageDialog.DoShow("message_dialog", Localization.GetString("extra_hints", "common"), delegate
			{
				m_textPanel.Show();
				// For group "a", chapter 3 and a texture named "1", the key is "a_3_1" in the
				// "stories" table.
				m_storyText.text = Localization.GetString(group + "_" + chapter + "_" + allFiles[0].name, "stories");
			}, 10f);
		}
		else
		{
			m_textPanel.Show();
			m_storyText.text = Localization.GetString(group + "_" + chapter + "_" + allFiles[0].name, "stories");
		}
	}

	private void NextClick(MouseResponder mr)
	{
		// index is incremented before the check. With three pages, the first two clicks show pages
		// 1 and 2 and the third reaches Count and closes.
		index++;
		if (index < allFiles.Count)
		{
			AudioSystem.PlaySound("common/open_note");
			m_storyText.text = Localization.GetString(group + "_" + chapter + "_" + allFiles[index].name, "stories");
			m_layerImage.texture = allFiles[index];
		}
		else
		{
			// Invokes the Close button's click delegate directly, so CloseClick runs as if Close
			// had been pressed.
			m_btnClose.onMouseClick(mr);
		}
	}

	private void CloseClick(MouseResponder mr)
	{
		Debug.Log("close");
		LevelController.LoadNextLevel();
	}

	/// <summary>
	/// Same background as in the puzzle scene, including the move to the PERSPECTIVE layer.
	/// </summary>
	public static void CreateBackground()
	{
		Sprite sprite = Sprite.Create("background", Shader.Find("evnodor/Sprites/Normal"), Resources.Load("gui/common/level_bg") as Texture2D);
		sprite.transform.parent = Scene.CurrentScene.transform;
		sprite.HotSpotToCenter();
		sprite.gameObject.layer = LayerMask.NameToLayer("PERSPECTIVE");
		sprite.transform.localPosition = new Vector3(960f, 555f, 0f);
		sprite.visible = true;
		sprite.ignoreMouse = true;
		sprite.opacity = 1f;
		sprite.Show();
	}
}
