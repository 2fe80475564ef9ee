using System;
using UnityEngine;

// A button that is ticked or not: a click toggles Value and calls onChange; setting Value from code does not call it.
// Its texture shows the unticked box in its first frame and the ticked one in its second.
public class CheckBox : Button
{
	public Action<CheckBox> onChange;

	private bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			ShowValue();
		}
	}

	protected override void Click()
	{
		if (!m_enabled)
		{
			base.Click();
			return;
		}
		Value = !m_value;
		base.Click();
		if (onChange != null)
		{
			onChange(this);
		}
	}

	// Shows the box's own two frames instead of the button's state frames.
	public override void DoUpdate(float timeDelta)
	{
		ShowValue();
	}

	private void ShowValue()
	{
		int shown = m_value ? 1 : 0;
		if (framesCount > 1 && frame != shown)
		{
			frame = shown;
		}
	}
}
