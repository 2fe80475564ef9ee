/*
 * Runs actions one after another on one target. Each action is started only when its turn comes,
 * so it reads the state the previous one left behind. When one action finishes, its leftover time
 * flows into the next within the same Step, so instant actions don't cost a frame.
 */
using UnityEngine;

namespace Actions
{
	public class Sequence : ActionInterval
	{
		private SingleAction[] m_actions;
		private int m_current;
		private bool m_currentStarted;

		public static Sequence Create(params SingleAction[] actions)
		{
			Sequence sequence = new Sequence();
			sequence.m_actions = actions;
			foreach (SingleAction action in actions)
			{
				ActionInterval interval = action as ActionInterval;
				if (interval != null)
				{
					// Only interval actions add to the duration; instant actions add nothing.
					sequence.m_duration += interval.duration;
				}
			}
			return sequence;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_current = 0;
			m_currentStarted = false;
		}

		public override float Step(float timeDelta)
		{
			while (m_current < m_actions.Length)
			{
				SingleAction action = m_actions[m_current];
				// The flag records that the current action has already started, so a Step that
				// ends partway through it does not restart it on the next call.
				if (!m_currentStarted)
				{
					action.Start(m_target);
					m_currentStarted = true;
				}
				timeDelta = action.Step(timeDelta);
				if (!action.isDone)
				{
					return 0f;
				}
				m_current++;
				m_currentStarted = false;
			}
			m_isDone = true;
			return timeDelta;
		}

		public override SingleAction Clone()
		{
			Sequence copy = (Sequence)base.Clone();
			// Each child is cloned so that copies don't share progress.
			copy.m_actions = new SingleAction[m_actions.Length];
			for (int i = 0; i < m_actions.Length; i++)
			{
				copy.m_actions[i] = m_actions[i].Clone();
			}
			return copy;
		}
	}
}
