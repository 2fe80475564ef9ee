/*
 * Receives mouse events from an outside dispatcher, forwards them to optional callbacks and keeps
 * hover and press state. A click fires only when the left button goes up after going down on this
 * responder, with no leave in between, because MouseLeft clears the pressed flag. Entering pushes
 * this responder's cursor type and leaving pops one, so enter and leave calls must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MouseResponder : MonoBehaviourEx
{
	public Action<MouseResponder> onMouseClick;
	public Action<MouseResponder> onMouseDown;
	public Action<MouseResponder> onMouseUp;
	public Action<MouseResponder> onRightMouseDown;
	public Action<MouseResponder> onMouseEnter;
	public Action<MouseResponder> onMouseLeave;
	public Action<MouseResponder> onDisabledClick;

	protected bool m_mouseOver;
	protected bool m_mouseDown;

	private bool m_ignoreMouse;
	private Cursor.Type m_cursor = Cursor.Type.Default;
	private Dictionary<string, object> m_userInfo;

	public bool ignoreMouse
	{
		get { return m_ignoreMouse; }
		set { m_ignoreMouse = value; }
	}

	public bool mouseOver
	{
		get { return m_mouseOver; }
	}

	public Cursor.Type cursor
	{
		get { return m_cursor; }
		set { m_cursor = value; }
	}

	/// <summary>
	/// Created on first read, so responders that never use it hold no dictionary.
	/// </summary>
	public Dictionary<string, object> userInfo
	{
		get
		{
			if (m_userInfo == null)
			{
				m_userInfo = new Dictionary<string, object>();
			}
			return m_userInfo;
		}
	}

	/// <summary>
	/// By default every ray hit counts; subclasses narrow this, as Sprite does with a bit map.
	/// </summary>
	public virtual bool HitTest(RaycastHit hit)
	{
		return true;
	}

	public virtual void MouseEntered(Vector2 mousePos)
	{
		m_mouseOver = true;
		App.PushCursor(m_cursor);
		if (onMouseEnter != null)
		{
			onMouseEnter(this);
		}
	}

	public virtual void MouseLeft(Vector2 mousePos)
	{
		m_mouseOver = false;
		m_mouseDown = false;
		App.PopCursor();
		if (onMouseLeave != null)
		{
			onMouseLeave(this);
		}
	}

	public virtual void MouseMoved(Vector2 mousePos)
	{
	}

	public virtual void LeftMouseDown(Vector2 mousePos)
	{
		m_mouseDown = true;
		if (onMouseDown != null)
		{
			onMouseDown(this);
		}
	}

	public virtual void LeftMouseUp(Vector2 mousePos)
	{
		// Read before clearing, so onMouseUp already sees the press as ended while Click still
		// knows the press happened.
		bool clicked = m_mouseDown;
		m_mouseDown = false;
		if (onMouseUp != null)
		{
			onMouseUp(this);
		}
		if (clicked)
		{
			Click();
		}
	}

	protected virtual void Click()
	{
		if (onMouseClick != null)
		{
			onMouseClick(this);
		}
	}

	public virtual void RightMouseDown(Vector2 mousePos)
	{
		if (onRightMouseDown != null)
		{
			onRightMouseDown(this);
		}
	}

	public virtual void RightMouseUp(Vector2 mousePos)
	{
	}

	public virtual void BegamZoom()
	{
	}

	public virtual void Zoom(float factor)
	{
	}
}
