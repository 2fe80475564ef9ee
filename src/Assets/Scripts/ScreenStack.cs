/*
 * An ordered list of open screens, with the last one on top. Push freezes the old top and places
 * the new screen SCREEN_DEPTH lower in z. Pop destroys a screen, and only when it was the top does
 * it unfreeze and notify the screen beneath. Clear tears every screen down, starting from the top.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenStack
{
	public const float SCREEN_DEPTH = 1000f;

	private List<Screen> m_screens = new List<Screen>();

	public ScreenStack()
	{
	}

	public Screen Top()
	{
		if (m_screens.Count == 0)
		{
			return null;
		}
		return m_screens[m_screens.Count - 1];
	}

	public void Push(Screen screen)
	{
		// Pushing a screen that is already on the stack does nothing.
		if (m_screens.Contains(screen))
		{
			return;
		}

		Screen below = Top();
		if (below != null)
		{
			below.Freeze();
			below.OnResignTop();
			// For example, a screen pushed over one at z 0 gets z -1000.
			screen.z = below.z - SCREEN_DEPTH;
		}

		m_screens.Add(screen);
		screen.OnBecameTop();
	}

	public void Pop(Screen screen)
	{
		int index = m_screens.IndexOf(screen);
		if (index < 0)
		{
			return;
		}

		bool wasTop = index == m_screens.Count - 1;
		m_screens.RemoveAt(index);

		screen.OnLeave();
		Object.Destroy(screen.gameObject);

		Screen top = Top();
		if (wasTop && top != null)
		{
			top.UnFreeze();
			top.OnBecameTop();
		}
	}

	public void Clear()
	{
		List<Screen> screens = new List<Screen>(m_screens);
		// The list is emptied before any OnLeave runs, so those callbacks see an empty stack.
		m_screens.Clear();

		for (int i = screens.Count - 1; i >= 0; i--)
		{
			Screen screen = screens[i];
			// Screens that have already been destroyed compare equal to null and are skipped.
			if (screen != null)
			{
				screen.OnLeave();
				Object.Destroy(screen.gameObject);
			}
		}
	}
}
