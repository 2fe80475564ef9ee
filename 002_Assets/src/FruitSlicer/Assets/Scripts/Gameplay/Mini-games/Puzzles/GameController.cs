using UnityEngine;

// The puzzle game's control. Winning a puzzle, as winning the sliders: a hint more, the
// congratulations, and on to the story.
public static class GameController
{
	public static void Win()
	{
		Scene.CurrentScene.AddTimer(0.3f, delegate(Timer timer)
		{
			int hintsCount = 0;
			if (GameState.Has("hints_count"))
			{
				int.TryParse(GameState.Get("hints_count", 0).ToString(), out hintsCount);
			}
			hintsCount += 1;
			GameState.Set("hints_count", (float)hintsCount);
			GameState.Set("need_show_congrats");
			App.LoadLevel("scene_story");
		});
	}
}
