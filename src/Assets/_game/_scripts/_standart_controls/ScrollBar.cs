/*
 * Horizontal slider that maps the knob's x across range units, centred on the bar's origin, to a
 * Value from 0 to 1. Pressing the knob starts mouse tracking through App, and each move sets Value
 * from the pointer x.
 */
using System;
using UnityEngine;

public class ScrollBar : MonoBehaviourEx
{
	public Sprite slider;

	public float range = 200f;

	public Action<ScrollBar> onChange;

	/// <summary>
	/// Starts at -1 so the first assignment always differs, which places the knob and raises
	/// onChange even for 0.
	/// </summary>
	private float m_value = -1f;

	public float Value
	{
		get { return m_value; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (m_value != clamped)
			{
				m_value = clamped;
				UpdateKnobPosition();
				if (onChange != null)
				{
					onChange(this);
				}
			}
		}
	}

	public void Start()
	{
		slider.onMouseDown += delegate
		{
			App.OverrideCursor(Cursor.Type.Hand);
			App.TrackMouse(UpdateTracking, FinishTracking);
		};
	}

	private void UpdateTracking(Vector2 mp)
	{
		// Example: range 200, pointer 50 right of the bar origin gives 0.75; values outside are
		// clamped.
		Value = (mp.x - transform.position.x) / range + 0.5f;
	}

	private void FinishTracking(Vector2 mp)
	{
		App.OverrideCursor(null);
	}

	protected virtual void UpdateKnobPosition()
	{
		slider.x = (m_value - 0.5f) * range;
	}
}
