/*
 * Sets up the puzzle scene. Start shows the in-game panel with the skip, help, return and
 * hint-count controls and hides the score, pairs and time texts. It then reads the stored hint
 * count, adds the background and starts the puzzle music. Help opens automatically only when
 * GameState.SetIfNot returns true for the help_puzzle_shown key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_scene_puzzle : QuestScene
{
	private List<string> randomMusic = new List<string> { "track01", "track101", "track103", "track104", "track105" };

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
			IngamePanel.instance.m_hintButton.Hide();
			IngamePanel.instance.m_hintFill.Hide();
			IngamePanel.instance.m_skipButton.Show();
			IngamePanel.instance.m_textCurrentScore.Hide();
			IngamePanel.instance.m_helpButton.Show();
			IngamePanel.instance.m_textHintsCount.Show();
			IngamePanel.instance.m_returnButton.Show();
			// Stays 0 when hints_count is absent or its value does not parse as an integer.
			int hintsCount = 0;
			if (GameState.Has("hints_count"))
			{
				int.TryParse(GameState.Get("hints_count", 0).ToString(), out hintsCount);
			}
			Debug.Log("hints count " + hintsCount);
			// The hint count and level number are written 0.1 seconds after Start rather than
			// immediately, as the sliders scene does.
			AddTimer(0.1f, delegate
			{
				IngamePanel.instance.textHintsCount = hintsCount;
				IngamePanel.instance.textLevelNumber = Profiles.current.lastLevel;
			});
			IngamePanel.instance.m_textPairsLeft.Hide();
			IngamePanel.instance.m_textTimeLeft.Hide();
			IngamePanel.instance.m_textTotalScore.Hide();
			IngamePanel.instance.m_panel1.Show();
			IngamePanel.instance.m_panel4.Hide();
			IngamePanel.instance.m_panel5.Show();
			IngamePanel.instance.m_panel6.Hide();
			IngamePanel.instance.m_panel7.Show();
		}
		CreateBackground();
		AudioSystem.PlayMusic("puzzle_song");
		if (GameState.SetIfNot("help_puzzle_shown"))
		{
			// This call also relies on IngamePanel.instance, which the earlier block only checks
			// for the panel setup.
			IngamePanel.instance.OnHelpButton(IngamePanel.instance.m_helpButton);
		}
	}

	public static void CreateBackground()
	{
		Sprite sprite = Sprite.Create("background", Shader.Find("evnodor/Sprites/Normal"), Resources.Load("gui/common/level_bg") as Texture2D);
		sprite.transform.parent = Scene.CurrentScene.transform;
		sprite.HotSpotToCenter();
		// Unlike the pairs and sliders backgrounds, this one is moved to the PERSPECTIVE layer.
		sprite.gameObject.layer = LayerMask.NameToLayer("PERSPECTIVE");
		sprite.transform.localPosition = new Vector3(960f, 555f, 0f);
		sprite.visible = true;
		sprite.ignoreMouse = true;
		sprite.opacity = 1f;
		sprite.Show();
	}
}
