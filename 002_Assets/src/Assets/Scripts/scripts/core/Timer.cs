using System;
using UnityEngine;

// A countdown on a GameObject (MonoBehaviourEx.AddTimer adds one). When its time is up it calls back and then
// destroys itself, unless it repeats or the callback set a new timeToFire. It is a component of its own, so it
// counts whether or not the behaviour beside it calls base.DoUpdate; it stands still while that behaviour is
// frozen (a screen under a dialog, the pause screen or the in-game menu).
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

	// The seconds left before it fires; setting it starts the countdown again from that value.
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
			m_timeToFire = m_interval;
			m_onFire(this);
			return;
		}
		m_onFire(this);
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
