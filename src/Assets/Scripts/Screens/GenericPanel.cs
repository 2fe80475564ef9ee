/*
 * Base for panels with one static instance per subclass, which is given as T. The static visible
 * and Hide work on that instance, and they return false or do nothing when there is no instance.
 */
using UnityEngine;

public class GenericPanel<T> : GameElement where T : GenericPanel<T>
{
	protected static T s_instance;

	public static T instance
	{
		get { return s_instance; }
	}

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

	public virtual void HideThis()
	{
		base.Hide();
	}

	public virtual void ShowThis()
	{
		base.Show();
	}
}
