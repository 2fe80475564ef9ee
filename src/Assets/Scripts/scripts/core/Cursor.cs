using System;
using UnityEngine;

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

	public IntPtr systemRepresentation
	{
		get { return m_systemRepresentation; }
		set { m_systemRepresentation = value; }
	}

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

	// Its own picture only: systemCursor, below it, shows while the system cursor is in use.
	public override bool visible
	{
		get { return m_shown; }
		// The base setter is not called, so onToggleVisible is not raised and children are not
		// updated.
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

	/// <summary>
	/// The size of one frame of the sheet: 256 wide with 4 columns gives 64. Without a texture
	/// nothing changes.
	/// </summary>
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
