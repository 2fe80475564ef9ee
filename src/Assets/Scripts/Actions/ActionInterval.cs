/*
 * Base for timed actions: Step adds up elapsed time and hands Update a progress from 0 to 1 until
 * m_duration is reached.
 */
using UnityEngine;

namespace Actions
{
	public abstract class ActionInterval : SingleAction
	{
		protected float m_duration;
		protected float m_elapsed;

		public float duration
		{
			get {return m_duration;}
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_elapsed = 0f;
		}

		public override float Step(float timeDelta)
		{
			m_elapsed += timeDelta;
			if (m_elapsed >= m_duration)
			{
				Update(1f);
				m_isDone = true;
				// The overshoot goes back to the caller to pass on; for example, a 1 s action that
				// has run 1.25 s returns 0.25.
				return m_elapsed - m_duration;
			}
			Update(m_elapsed / m_duration);
			return 0f;
		}

		protected virtual void Update(float progress)
		{
		}
	}
}
