/*
 * A horizontal slider with a value from 0 to 1. Every real change clamps the value, moves the
 * knob, rescales the progress bar and then fires onChange. The arrow buttons step by 0.1, and
 * dragging maps the mouse x, relative to this transform, across range. Disable blocks only mouse
 * input; code can still set Value.
 */
using System;
using UnityEngine;

public class LinearSlider : MonoBehaviourEx
{
	private const float m_offset = 20f;

	public Sprite slider;

	public Sprite progressScale;

	public Sprite leftButton;

	public Sprite rightButton;

	public Action<LinearSlider> onChange;

	public float range = 200f;

	private bool m_isEnabled = true;

	/// <summary>
	/// Starts at -1, which no clamped value equals, so the first assignment always counts as a
	/// change and lays out the knob.
	/// </summary>
	private float m_value = -1f;

	private float m_prevValue;

	public float Value
	{
		get
		{
			return m_value;
		}
		set
		{
			float clamped = Mathf.Clamp01(value);
			// Equal values fire nothing; at 1, a right click clamps back to 1 and raises no
			// onChange.
			if (m_value != clamped)
			{
				m_value = clamped;
				UpdateKnobPosition();
				RecalcProgressScale();
				if (onChange != null)
				{
					onChange(this);
				}
			}
		}
	}

	public void Start()
	{
		if (leftButton != null && rightButton != null)
		{
			leftButton.onMouseClick += delegate
			{
				if (m_isEnabled)
				{
					Value -= 0.1f;
				}
			};
			rightButton.onMouseClick += delegate
			{
				if (m_isEnabled)
				{
					Value += 0.1f;
				}
			};
		}
		slider.onMouseDown += delegate
		{
			if (m_isEnabled)
			{
				App.OverrideCursor(Cursor.Type.Hand);
				App.TrackMouse(UpdateTracking, FinishTracking);
			}
		};
	}

	private void UpdateTracking(Vector2 mp)
	{
		// With range 200 and the transform at x 0, a mouse x of 50 gives 50/200 + 0.5 = 0.75, and
		// -150 gives -0.25, which clamps to 0.
		Value = Mathf.Clamp01((mp.x - base.transform.position.x) / range + 0.5f);
	}

	private void FinishTracking(Vector2 mp)
	{
		App.OverrideCursor(null);
	}

	protected virtual void UpdateKnobPosition()
	{
		// Puts the knob between -range/2 and +range/2 around the centre; 0.75 with range 200 gives
		// x = 50.
		slider.x = (m_value - 0.5f) * range;
	}

	protected virtual void RecalcProgressScale()
	{
		if (!(progressScale == null))
		{
			// Scales the bar to Value times range in world width: with width 100, range 200 and
			// Value 0.5 the scale is 1. The x position is fixed at -width - 20 whatever the value.
			float scaleX = range / progressScale.width * Value;
			progressScale.transform.localScale = new Vector3(scaleX, 1f, 1f);
			Vector3 localPosition = progressScale.transform.localPosition;
			progressScale.transform.localPosition = new Vector3(0f - progressScale.width - m_offset, localPosition.y, localPosition.z);
		}
	}

	public void Enable()
	{
		m_isEnabled = true;
	}

	public void Disable()
	{
		m_isEnabled = false;
	}
}
