/*
 * Makes a sprite twinkle on a loop: each cycle is a sine pulse of TWINKLE_TIME followed by pause
 * seconds unseen, with opacity following the pulse and scale running 0.5 to 1.
 */
using UnityEngine;

public class Sparkle : MonoBehaviourEx
{
	private const float TWINKLE_TIME = 1f;

	private float m_pause = 2f;
	private float m_time;
	private Sprite m_sprite;

	public float pause
	{
		get { return m_pause; }
		set { m_pause = value; }
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_sprite == null)
		{
			m_sprite = GetComponent<Sprite>();
			m_sprite.ignoreMouse = true;
		}

		m_time += timeDelta;
		float cycle = TWINKLE_TIME + m_pause;
		if (m_time >= cycle)
		{
			m_time %= cycle;
		}

		// With pause 2 the cycle is 3 s; at 0.5 s k is 1 (full, scale 1), and from 1 s to 3 s k is
		// 0 (invisible, half size).
		float k = m_time < TWINKLE_TIME ? Mathf.Sin(Mathf.PI * m_time / TWINKLE_TIME) : 0f;
		m_sprite.opacity = k;
		float s = 0.5f + 0.5f * k;
		transform.localScale = new Vector3(s, s, 1f);
	}
}
