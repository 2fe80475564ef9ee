using UnityEngine;

// A panel of which there is at most one at a time (the inventory, the hidden-object list, the mini-game panel).
// The subclass sets s_instance when it wakes; the static members reach the panel from anywhere and do nothing
// while there is none.
public class GenericPanel<T> : GameElement where T : GenericPanel<T>
{
	protected static T s_instance;

	public static T instance
	{
		get { return s_instance; }
	}

	// Whether the panel is there and shown.
	public static new bool visible
	{
		get { return s_instance != null && ((GameElement)s_instance).visible; }
	}

	public static new void Hide()
	{
		if (s_instance != null)
		{
			s_instance.HideThis();
		}
	}

	// Hides the panel and everything on it.
	public virtual void HideThis()
	{
		base.Hide();
	}

	public virtual void ShowThis()
	{
		base.Show();
	}
}
