/*
 * Runs an action a fixed number of times back to back on one target. It restarts the action after
 * each finish and passes its leftover time on to the next run.
 */
using UnityEngine;

namespace Actions
{
	public class Repeat : ActionInterval
	{
		private SingleAction m_action;
		private int m_times;
		private int m_done;

		public static Repeat Create(SingleAction action, int times)
		{
			Repeat repeat = new Repeat();
			repeat.m_action = action;
			repeat.m_times = times;
			ActionInterval interval = action as ActionInterval;
			if (interval != null)
			{
				// Instant actions add no duration, so a repeated CallFunc leaves m_duration at 0.
				repeat.m_duration = interval.duration * times;
			}
			return repeat;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_done = 0;
			// With times set to 0, the inner action is never started, and the first Step finishes
			// at once.
			if (m_times > 0)
			{
				m_action.Start(target);
			}
		}

		public override float Step(float timeDelta)
		{
			while (m_done < m_times)
			{
				timeDelta = m_action.Step(timeDelta);
				if (!m_action.isDone)
				{
					return 0f;
				}
				m_done++;
				if (m_done < m_times)
				{
					m_action.Start(m_target);
				}
			}
			m_isDone = true;
			return timeDelta;
		}

		public override SingleAction Clone()
		{
			Repeat copy = (Repeat)base.Clone();
			// A deep copy, so the clone steps its own inner action.
			copy.m_action = m_action.Clone();
			return copy;
		}
	}
}
