/*
 * Repeats an interval action without end on the same target, restarting it each time it finishes.
 * Cyclic itself never reports done.
 */
using UnityEngine;

namespace Actions
{
	public class Cyclic : ActionInterval
	{
		private ActionInterval m_action;

		public static Cyclic Create(ActionInterval action)
		{
			Cyclic cyclic = new Cyclic();
			cyclic.m_action = action;
			cyclic.m_duration = action.duration;
			return cyclic;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_action.Start(target);
		}

		public override float Step(float timeDelta)
		{
			while (true)
			{
				float left = m_action.Step(timeDelta);
				if (!m_action.isDone)
				{
					return 0f;
				}
				m_action.Start(m_target);
				// An action that takes no time runs once a frame.
				if (left <= 0f || left >= timeDelta)
				{
					return 0f;
				}
				// The leftover time feeds the restarted action. For example, a 0.3 s step on a 0.2
				// s action leaves 0.1 s for the next run.
				timeDelta = left;
			}
		}

		public override SingleAction Clone()
		{
			Cyclic copy = (Cyclic)base.Clone();
			// The inner action is cloned too, so copies don't share its progress.
			copy.m_action = (ActionInterval)m_action.Clone();
			return copy;
		}
	}
}
