using UnityEngine;

// A scene where hidden objects are searched for; OnComplete is called when all are found (App's "win" command calls it too).
public class HiddenObjectScene : Scene
{
	public virtual void OnComplete()
	{
		complete = true;
	}
}
