/*
 * A scene whose Close runs once: it pops itself from the screen stack and raises onClose.
 */
using System;
using UnityEngine;

public class ZoomScene : Scene
{
	public event Action<ZoomScene> onClose;

	private bool m_closing;

	public void Close(MouseResponder sender)
	{
		if (m_closing)
		{
			return;
		}
		m_closing = true;

		if (m_screenStack != null)
		{
			m_screenStack.Pop(this);
		}
		if (onClose != null)
		{
			onClose(this);
		}
	}
}
