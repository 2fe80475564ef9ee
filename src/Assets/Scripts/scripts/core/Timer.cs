/*
 * Per-object countdown that calls a callback when its time runs out. It pauses while any
 * MonoBehaviourEx on the same game object is frozen. MonoBehaviourEx.AddTimer creates it and calls
 * Init.
 */
using System;
using UnityEngine;

// Destroys itself once fired, unless it repeats or the callback set a new timeToFire.
public class Timer : MonoBehaviour
{
	private float m_timeToFire;
	private float m_interval;
	private bool m_repeat;
	private Action<Timer> m_onFire;

	public void Init(float seconds, Action<Timer> onFire, bool repeat = false)
	{
		m_timeToFire = seconds;
		m_interval = seconds;
		m_repeat = repeat;
		m_onFire = onFire;
	}

	public float timeToFire
	{
		get { return m_timeToFire; }
		set { m_timeToFire = value; }
	}

	private void Update()
	{
		if (m_onFire == null || OwnerFrozen())
		{
			return;
		}
		m_timeToFire -= Time.deltaTime;
		if (m_timeToFire > 0f)
		{
			return;
		}
		if (m_repeat)
		{
			// Reloaded before the callback, so a callback that sets timeToFire overrides the
			// interval for this round only.
			m_timeToFire = m_interval;
			m_onFire(this);
			return;
		}
		m_onFire(this);
		// Skips cleanup when Unity reports the timer already destroyed, or when the callback
		// re-armed it with a positive time.
		if (this != null && m_timeToFire <= 0f)
		{
			m_onFire = null;
			Destroy(this);
		}
	}

	private bool OwnerFrozen()
	{
		foreach (MonoBehaviourEx owner in GetComponents<MonoBehaviourEx>())
		{
			if (owner.frozen)
			{
				return true;
			}
		}
		return false;
	}
}
