/*
 * Runs the hidden-object pairs scene. Start adds the background, starts a randomly chosen music
 * track and shows the level number. It then dispatches on LevelController.levelMode to the
 * matching HOGenerator routine, passing the attributes LevelController holds for that mode, and
 * opens the help panel. Each frame DoUpdate forwards to HOGenerator.Update, so the generated
 * objects advance only while this scene is updating.
 */
using System.Collections.Generic;
using UnityEngine;

public class Script_scene_pairs : QuestScene
{
	private List<string> randomMusic = new List<string> { "track01", "track02", "track03", "track04" };

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		CreateBackground();
		// Random.Range with integer bounds excludes the upper bound, so the index always falls
		// within 0 to Count-1. The full list is passed along with the chosen track.
		AudioSystem.PlayMusic(randomMusic[Random.Range(0, randomMusic.Count)], randomMusic);
		// IngamePanel.instance is used here without a check, so the panel must already exist when
		// this scene starts.
		IngamePanel.instance.textLevelNumber = Profiles.current.lastLevel;
		// Modes without a case here, such as Puzzle and Sliders, generate no objects in this
		// scene.
		switch (LevelController.levelMode)
		{
		case LevelController.LevelMode.Pairs:
			HOGenerator.GeneratePairs(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount, LevelController.pairsAttributes.isMoving);
			break;
		case LevelController.LevelMode.Tripples:
			HOGenerator.GenerateTripples(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount, LevelController.pairsAttributes.isMoving);
			break;
		case LevelController.LevelMode.TripplesPairs:
			HOGenerator.GenerateTripplePairs(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount, LevelController.pairsAttributes.isMoving);
			break;
		case LevelController.LevelMode.Halfs:
			HOGenerator.GenerateHalfs(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount, LevelController.pairsAttributes.isMoving);
			break;
		case LevelController.LevelMode.BlackWhite:
			// Black-and-white mode takes no moving flag.
			HOGenerator.GenerateBlackWhite(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount);
			break;
		case LevelController.LevelMode.Heap:
			// Heap mode reads heapAttributes instead of pairsAttributes, with its own double and
			// black-and-white flags.
			HOGenerator.GenerateHeap(LevelController.heapAttributes.groups, LevelController.heapAttributes.pairsCount, LevelController.heapAttributes.isDouble, LevelController.heapAttributes.isBW);
			break;
		case LevelController.LevelMode.BigSmall:
			HOGenerator.GenerateBigSmall(LevelController.pairsAttributes.groups, LevelController.pairsAttributes.fakeCount, LevelController.pairsAttributes.pairsCount, LevelController.pairsAttributes.isMoving);
			break;
		}
		// Help opens on every start of this scene, unlike the puzzle and sliders scenes, which
		// gate it with a GameState flag.
		IngamePanel.instance.OnHelpButton(IngamePanel.instance.m_helpButton);
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		HOGenerator.Update();
	}

	/// <summary>
	/// Same background as the other scenes: level_bg centred at local (960, 555) under the current
	/// scene and ignoring the mouse.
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
