using UnityEngine;

// A scene that holds a mini-game; OnComplete is called when the mini-game is won (App's "win" command calls it too).
public class MinigameScene : Scene
{
	public virtual void OnComplete()
	{
		complete = true;
	}
}
