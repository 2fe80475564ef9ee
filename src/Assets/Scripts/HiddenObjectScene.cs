/*
 * A Scene whose OnComplete sets the inherited complete flag.
 */
using UnityEngine;

public class HiddenObjectScene : Scene
{
	public virtual void OnComplete()
	{
		complete = true;
	}
}
