/*
 * Shows animated hand cursors over MouseResponder targets and keeps them in a static list, so they
 * can be removed per screen or after a delay. Each cursor is parented to its target and sets the
 * target's userInfo "cursorShowed" to true. Removing it sets the flag back to false if the parent
 * is still a MouseResponder.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TouchScreenHint
{
	private static float s_minLowBound;
	private static List<Sprite> s_cursors = new List<Sprite>();

	public static float minLowBound
	{
		get { return s_minLowBound; }
		set { s_minLowBound = value; }
	}

	public static void ShowNavigationCursor(MouseResponder target, float time = 0f)
	{
		Texture texture = WebPTexturesCache.GetTextureEx("gui/cursor/hand_anim");
		// The sheet is 5 columns by 4 rows, so a frame is a fifth of the width and a quarter of
		// the height; with no texture the size is zero.
		Vector2 frameSize = texture != null ? new Vector2(texture.width / 5f, texture.height / 4f) : Vector2.zero;
		Sprite cursor = Sprite.Create("navigation_cursor", Shader.Find("vexillum/Sprites/Normal"), texture, new Vector2(20, 51), frameSize);
		cursor.colsCount = 5;
		cursor.rowsCount = 4;
		cursor.framesCount = 17;
		cursor.FPS = 24;
		cursor.autoPlayType = ChangeType.StartToEndCycled;
		cursor.ignoreMouse = true;
		cursor.gameObject.layer = LayerMask.NameToLayer("GUI");
		cursor.transform.parent = target.transform;
		Vector3 position = target.transform.position;
		// Keeps the hint no lower than minLowBound and 10 units lower on z than the target.
		position.y = Mathf.Max(position.y, s_minLowBound);
		position.z -= 10f;
		cursor.transform.position = position;

		target.userInfo["cursorShowed"] = true;
		s_cursors.Add(cursor);
		if (time > 0f)
		{
			// The timer sits on the cursor itself, so destroying the cursor earlier also removes
			// the timer.
			cursor.AddTimer(time, delegate(Timer timer)
			{
				DestroyCursor(cursor);
			});
		}
	}

	public static void DestroyAllNavigationCursor(Screen screen)
	{
		// Walks a copy because DestroyCursor removes entries. Cursors Unity already destroyed
		// compare equal to null and are dropped here as well.
		foreach (Sprite cursor in s_cursors.ToArray())
		{
			if (cursor == null || cursor.transform.IsChildOf(screen.transform))
			{
				DestroyCursor(cursor);
			}
		}
	}

	private static void DestroyCursor(Sprite cursor)
	{
		s_cursors.Remove(cursor);
		if (cursor == null)
		{
			return;
		}
		MouseResponder target = cursor.transform.parent != null ? cursor.transform.parent.GetComponent<MouseResponder>() : null;
		if (target != null)
		{
			target.userInfo["cursorShowed"] = false;
		}
		Object.Destroy(cursor.gameObject);
	}
}
