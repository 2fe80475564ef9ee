/*
 * A timed group that restarts the Animators and CompositionElements that GetObjects finds under
 * it, then after duration seconds either replays (cyclic) or stops and calls onFinish. PlayAt
 * defers the start by a delay; manualUpdate turns off all of this timing, pending delays included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompositionSequence : GameElement
{
	public Action<CompositionSequence> onFinish;

	private float m_duration;
	private bool m_cyclic;
	private bool m_manualUpdate;
	private bool m_playing;
	private float m_time;
	/// <summary>
	/// Negative means no delayed start is pending.
	/// </summary>
	private float m_delay = -1f;

	public static CompositionSequence Create()
	{
		GameObject obj = new GameObject("composition");
		return obj.AddComponent<CompositionSequence>();
	}

	public float duration
	{
		get { return m_duration; }
		set { m_duration = value; }
	}

	public bool cyclic
	{
		get { return m_cyclic; }
		set { m_cyclic = value; }
	}

	public bool manualUpdate
	{
		get { return m_manualUpdate; }
		set { m_manualUpdate = value; }
	}

	public void Play()
	{
		m_delay = -1f;
		m_playing = true;
		m_time = 0f;
		foreach (Animator animator in GetObjects<Animator>())
		{
			animator.Play();
		}
		foreach (CompositionElement element in GetObjects<CompositionElement>())
		{
			element.PlayAnimation(element.autoPlayType);
		}
	}

	public void PlayAt(float delay)
	{
		m_playing = false;
		m_delay = delay;
	}

	public void Stop()
	{
		m_playing = false;
		m_delay = -1f;
		foreach (Animator animator in GetObjects<Animator>())
		{
			animator.Stop();
		}
	}

	public void ResolveParentInfo(Dictionary<string, string> info)
	{
		foreach (KeyValuePair<string, string> pair in info)
		{
			// Maps child name to parent name, searching inactive objects too; pairs with a missing
			// side are skipped, and an empty name matches the first element found.
			GameElement child = this.GetObject<GameElement>(pair.Key, true);
			GameElement parent = this.GetObject<GameElement>(pair.Value, true);
			if (child != null && parent != null)
			{
				child.transform.parent = parent.transform;
			}
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (m_manualUpdate)
		{
			return;
		}
		if (m_delay >= 0f)
		{
			m_delay -= timeDelta;
			if (m_delay < 0f)
			{
				// PlayAt(0) starts on the next update.
				Play();
			}
			return;
		}
		if (!m_playing)
		{
			return;
		}
		m_time += timeDelta;
		if (m_time < m_duration)
		{
			return;
		}
		if (m_cyclic)
		{
			// Replaying resets time to zero, so overshoot past duration is dropped.
			Play();
			return;
		}
		m_playing = false;
		if (onFinish != null)
		{
			onFinish(this);
		}
	}
}
