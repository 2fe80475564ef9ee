/*
 * Keyframe animation of a transform's position, scale and z rotation, with keys applied relative
 * to the pose captured when play starts. Each trace keeps its keys sorted by time and is sampled
 * by linear interpolation each DoUpdate until the last key or life end is passed. An optional life
 * window also toggles the sibling GameElement's visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animator : MonoBehaviourEx
{
	public enum Trace
	{
		Position,
		Scale,
		Rotation
	}

	private struct Key
	{
		public float time;
		public Vector2 value;
	}

	private List<Key>[] m_traces = new List<Key>[] { new List<Key>(), new List<Key>(), new List<Key>() };
	private float m_lifeStart;
	/// <summary>
	/// A value of -1 means no life window; Apply then leaves visibility alone.
	/// </summary>
	private float m_lifeEnd = -1f;
	private bool m_playing;
	private float m_time;
	private Vector3 m_startPosition;
	private Vector3 m_startScale;
	private float m_startRotation;

	public void SetKey(Trace trace, float time, Vector2 value)
	{
		List<Key> keys = m_traces[(int)trace];
		int index = keys.Count;
		// Keeps keys sorted; a key whose time equals existing ones goes after them. The float
		// overload fills both axes.
		while (index > 0 && keys[index - 1].time > time)
		{
			index--;
		}
		Key key = new Key();
		key.time = time;
		key.value = value;
		keys.Insert(index, key);
	}

	public void SetKey(Trace trace, float time, float value)
	{
		SetKey(trace, time, new Vector2(value, value));
	}

	public void Reserve(Trace trace, int count)
	{
		List<Key> keys = m_traces[(int)trace];
		if (keys.Capacity < count)
		{
			keys.Capacity = count;
		}
	}

	public void SetLifeTime(float start, float end)
	{
		m_lifeStart = start;
		m_lifeEnd = end;
	}

	public void Play()
	{
		if (!m_playing)
		{
			// The start pose is captured only when not already playing, so a restart mid-play goes
			// back to the original base, not the moved pose.
			m_startPosition = transform.localPosition;
			m_startScale = transform.localScale;
			m_startRotation = transform.localEulerAngles.z;
		}
		m_playing = true;
		m_time = 0f;
		Apply();
	}

	public void Stop()
	{
		m_playing = false;
	}

	private float duration
	{
		get
		{
			float end = m_lifeEnd;
			foreach (List<Key> keys in m_traces)
			{
				if (keys.Count > 0 && keys[keys.Count - 1].time > end)
				{
					end = keys[keys.Count - 1].time;
				}
			}
			// With no keys and no life window this is -1, so play stops after one update.
			return end;
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (!m_playing)
		{
			return;
		}
		m_time += timeDelta;
		Apply();
		if (m_time >= duration)
		{
			m_playing = false;
		}
	}

	private void Apply()
	{
		List<Key> position = m_traces[(int)Trace.Position];
		if (position.Count > 0)
		{
			// Keys (0: 0,0) and (1: 10,0) on an object at (5,5) put it at (10,5) at time 0.5.
			Vector2 offset = ValueAt(position, m_time) - position[0].value;
			transform.localPosition = new Vector3(m_startPosition.x + offset.x, m_startPosition.y + offset.y, m_startPosition.z);
		}
		List<Key> scale = m_traces[(int)Trace.Scale];
		if (scale.Count > 0)
		{
			Vector2 first = scale[0].value;
			Vector2 now = ValueAt(scale, m_time);
			// Scale is the ratio to the first key: first 2, now 3 gives 1.5 times the start scale;
			// a zero first key acts as an absolute factor.
			float sx = first.x != 0f ? now.x / first.x : now.x;
			float sy = first.y != 0f ? now.y / first.y : now.y;
			transform.localScale = new Vector3(m_startScale.x * sx, m_startScale.y * sy, m_startScale.z);
		}
		List<Key> rotation = m_traces[(int)Trace.Rotation];
		if (rotation.Count > 0)
		{
			float angle = m_startRotation + ValueAt(rotation, m_time).x - rotation[0].value.x;
			Vector3 euler = transform.localEulerAngles;
			transform.localEulerAngles = new Vector3(euler.x, euler.y, angle);
		}
		if (m_lifeEnd >= 0f)
		{
			GameElement element = GetComponent<GameElement>();
			if (element != null)
			{
				element.visible = m_time >= m_lifeStart && m_time <= m_lifeEnd;
			}
		}
	}

	private static Vector2 ValueAt(List<Key> keys, float time)
	{
		if (time <= keys[0].time)
		{
			return keys[0].value;
		}
		for (int i = 1; i < keys.Count; i++)
		{
			if (time <= keys[i].time)
			{
				Key a = keys[i - 1];
				Key b = keys[i];
				float span = b.time - a.time;
				// Two keys at the same time give the later value; outside the keys the end value
				// holds.
				float t = span > 0f ? (time - a.time) / span : 1f;
				return Vector2.Lerp(a.value, b.value, t);
			}
		}
		return keys[keys.Count - 1].value;
	}
}
