/*
 * A component that animates Value through a list of keys, once or in a loop depending on
 * ChangeType. It waits m_wait seconds, then crosses all the keys in m_time seconds. Initialize
 * destroys the component that GetPreviousKey returns, so a new change replaces the running one. A
 * one-shot change ends by setting the last key and destroying itself.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ChangeKey<T> : MonoBehaviourEx
{
	private List<T> m_keys = new List<T>();
	private float m_wait;
	private float m_time;
	private ChangeType m_type = ChangeType.None;
	private float m_elapsed;

	protected abstract T Value { get; set; }

	protected abstract T Interpolate(T v0, T v1, float amount);

	protected abstract ChangeKey<T> GetPreviousKey();

	protected void Initialize(T from, T to, float wait, float time, ChangeType type)
	{
		Initialize(new List<T> {from, to}, wait, time, type);
	}

	protected void Initialize(List<T> keyValues, float wait, float time, ChangeType type)
	{
		ChangeKey<T> previous = GetPreviousKey();
		if (previous != null && previous != this)
		{
			UnityEngine.Object.Destroy(previous);
		}

		m_keys = new List<T>(keyValues);
		m_wait = wait;
		m_time = time;
		m_type = type;
		m_elapsed = 0f;
	}

	public override void DoUpdate(float timeDelta)
	{
		if (m_type == ChangeType.None || m_keys.Count == 0)
		{
			return;
		}

		m_elapsed += timeDelta;
		float running = m_elapsed - m_wait;
		if (running < 0f)
		{
			return;
		}

		if (running >= m_time)
		{
			if (m_type == ChangeType.StartToEnd)
			{
				Value = m_keys[m_keys.Count - 1];
				m_type = ChangeType.None;
				UnityEngine.Object.Destroy(this);
				return;
			}
			// A cycled run wraps around: 2.5 s into a 1 s cycle plays at 0.5 s. With zero time it
			// stays on the first key.
			running = m_time > 0f ? running % m_time : 0f;
		}

		if (m_keys.Count == 1)
		{
			Value = m_keys[0];
			return;
		}

		// Keys are spread evenly. With three keys over 2 s, at 1.5 s the position is 1.5, halfway
		// between key 1 and key 2.
		float position = m_time > 0f ? running / m_time * (m_keys.Count - 1) : 0f;
		// Min keeps index + 1 inside the list.
		int index = Mathf.Min((int)position, m_keys.Count - 2);
		Value = Interpolate(m_keys[index], m_keys[index + 1], position - index);
	}
}
