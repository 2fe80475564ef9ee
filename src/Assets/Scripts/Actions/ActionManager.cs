/*
 * Runs the actions attached to one game object. AddAction starts each action on that object, and
 * each DoUpdate steps them all and drops those that report done.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Actions
{
	public class ActionManager : MonoBehaviourEx
	{
		private List<SingleAction> m_actions = new List<SingleAction>();

		public void AddAction(SingleAction action)
		{
			action.Start(gameObject);
			m_actions.Add(action);
		}

		public void RemoveAllActions()
		{
			m_actions.Clear();
		}

		public void RemoveAllActionByType<T>() where T : SingleAction
		{
			m_actions.RemoveAll(delegate(SingleAction action) { return action is T; });
		}

		public override void DoUpdate(float timeDelta)
		{
			// An action may add or remove actions (CallFunc), or destroy the object, while the others run.
			SingleAction[] running = m_actions.ToArray();
			foreach (SingleAction action in running)
			{
				// A destroyed Unity object compares equal to null, and a callback run by an
				// earlier action may destroy it partway through the loop.
				if (this == null)
				{
					return;
				}
				// Skips any action that an earlier one removed during this pass.
				if (!m_actions.Contains(action))
				{
					continue;
				}
				action.Step(timeDelta);
				if (action.isDone)
				{
					m_actions.Remove(action);
				}
			}
		}
	}
}
