/*
 * A Scene whose OnComplete sets the inherited complete flag.
 */
using UnityEngine;

public class MinigameScene : Scene
{
	public virtual void OnComplete()
	{
		complete = true;
	}
}
