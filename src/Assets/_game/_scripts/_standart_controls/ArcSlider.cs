/*
 * Moves the knob along an arc: x follows Value linearly, and y = 15·cos((Value-0.5)·π), so it is
 * 15 at the middle and 0 at both ends. The optional numbers sprite shows frame (int)(Value·10),
 * from 0 to 10.
 */
using System;
using UnityEngine;

public class ArcSlider : ScrollBar
{
	[SerializeField]
	private Sprite m_spriteNumbers;

	protected override void UpdateKnobPosition()
	{
		float offset = Value - 0.5f;
		float angle = offset * (float)Math.PI;
		slider.x = offset * range;
		slider.y = 15f * Mathf.Cos(angle);
		if (m_spriteNumbers != null)
		{
			m_spriteNumbers.frame = (int)(Value * 10f);
		}
	}
}
