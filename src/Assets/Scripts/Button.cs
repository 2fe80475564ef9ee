/*
 * A sprite button drawn from four frames: normal, hover, pressed and disabled. The frame is chosen
 * on each update from the mouse and enabled state. The button plays its optional hover and click
 * sounds only while enabled. A click while disabled goes to onDisabledClick instead of the normal
 * click.
 */
using UnityEngine;

public class Button : Sprite
{
	protected bool m_enabled = true;

	private string m_mouseEnterSound;
	private string m_mouseClickSound;

	public static new Button Create(string name, Shader shader, Texture tex, Vector2 size)
	{
		Button button = Create<Button>(name, shader, tex);
		button.rowsCount = 4;
		button.width = size.x;
		button.height = size.y;
		button.HotSpotToCenter();
		return button;
	}

	public string MouseEnterSound
	{
		get { return m_mouseEnterSound; }
		set { m_mouseEnterSound = value; }
	}

	public string MouseClickSound
	{
		get { return m_mouseClickSound; }
		set { m_mouseClickSound = value; }
	}

	// Not the behaviour's enabled: a disabled button still updates and shows its state.
	public new bool enabled
	{
		get { return m_enabled; }
		set { m_enabled = value; }
	}

	public void Enable()
	{
		m_enabled = true;
	}

	public void Disable()
	{
		m_enabled = false;
	}

	public override void MouseEntered(Vector2 mousePos)
	{
		base.MouseEntered(mousePos);
		if (m_enabled && !string.IsNullOrEmpty(m_mouseEnterSound))
		{
			AudioSystem.PlaySound(m_mouseEnterSound);
		}
	}

	protected override void Click()
	{
		if (!m_enabled)
		{
			if (onDisabledClick != null)
			{
				onDisabledClick(this);
			}
			return;
		}
		if (!string.IsNullOrEmpty(m_mouseClickSound))
		{
			AudioSystem.PlaySound(m_mouseClickSound);
		}
		base.Click();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		// A texture with fewer than four frames keeps whatever frame it is on.
		if (framesCount < 4)
		{
			return;
		}
		// Disabled takes priority over pressed, and pressed over hover. An enabled button that is
		// both pressed and hovered shows frame 2.
		int state = !m_enabled ? 3 : (m_mouseDown ? 2 : (m_mouseOver ? 1 : 0));
		if (frame != state)
		{
			frame = state;
		}
	}
}
