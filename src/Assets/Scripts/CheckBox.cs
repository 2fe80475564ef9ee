/*
 * A button that flips Value on each enabled click, shows it as frame 0 or 1, and then calls
 * onChange.
 */
using System;
using UnityEngine;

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
			// A disabled click still goes to Button.Click, which raises onDisabledClick.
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

	/// <summary>
	/// Shows only the value, so Button's hover and pressed frames are not used.
	/// </summary>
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
