using System;
using UnityEngine;

// A mouse cursor of the game (not UnityEngine's): an animated sprite that App moves with the mouse, one for each
// Type (App.PrepareCursors). When the system cursor is in use, the small still sprite systemCursor, placed below
// this one, is shown instead of the animation.
public class Cursor : Sprite
{
	public enum Type
	{
		Default,
		Zoom,
		Apply,
		MoveLeft,
		MoveRight,
		MoveUp,
		MoveDown,
		MoveLeftUp,
		MoveRightUp,
		MoveLeftDown,
		MoveRightDown,
		Hand,
		HandAnimated,
		PunishIn,
		PunishOut,
		Slingshot,
		None
	}

	private bool m_shown = true;
	private IntPtr m_systemRepresentation = IntPtr.Zero;
	private Sprite m_systemCursor;
	private bool m_useSystemCursor;

	// The operating system's cursor loaded for this type (a cursor handle), IntPtr.Zero if there is none.
	public IntPtr systemRepresentation
	{
		get { return m_systemRepresentation; }
		set { m_systemRepresentation = value; }
	}

	// The sprite shown in place of the animation while the system cursor is in use.
	public Sprite systemCursor
	{
		get { return m_systemCursor; }
		set { m_systemCursor = value; }
	}

	public bool useSystemCursor
	{
		get { return m_useSystemCursor; }
		set
		{
			m_useSystemCursor = value;
			if (m_systemCursor != null)
			{
				m_systemCursor.visible = value;
			}
		}
	}

	// Showing and hiding the cursor concerns its own picture only: systemCursor, placed below it, is shown
	// exactly while the system cursor is in use, whether the animated picture is shown or not.
	public override bool visible
	{
		get { return m_shown; }
		set
		{
			m_shown = value;
			Renderer r = GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = value;
			}
		}
	}

	// The cursor sits under the mouse; the mouse points at what is behind it.
	public override bool HitTest(RaycastHit hit)
	{
		return false;
	}

	// Makes the quad the size of one frame of the sheet (colsCount x rowsCount frames).
	public void FitToFrame()
	{
		Texture tex = texture;
		if (tex == null)
		{
			return;
		}
		width = (float)tex.width / colsCount;
		height = (float)tex.height / rowsCount;
	}
}
