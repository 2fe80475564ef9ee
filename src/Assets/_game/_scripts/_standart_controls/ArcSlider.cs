using System;
using UnityEngine;

public class ArcSlider : ScrollBar
{
	[SerializeField]
	private Sprite m_spriteNumbers;

	protected override void UpdateKnobPosition()
	{
		float num = Value - 0.5f;
		float f = num * (float)Math.PI;
		slider.x = num * range;
		slider.y = 15f * Mathf.Cos(f);
		if (m_spriteNumbers != null)
		{
			m_spriteNumbers.frame = (int)(Value * 10f);
		}
	}
}
