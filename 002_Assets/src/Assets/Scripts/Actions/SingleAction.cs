using UnityEngine;

namespace Actions
{
	// The base of every action: something that changes its target over time once an ActionManager runs it.
	// An ActionManager calls Start once with the target's GameObject, then Step every frame until isDone.
	public abstract class SingleAction
	{
		protected GameObject m_target;
		protected bool m_isDone;

		public bool isDone
		{
			get {return m_isDone;}
		}

		public virtual void Start(GameObject target)
		{
			m_target = target;
			m_isDone = false;
		}

		// Advances the action by timeDelta seconds; returns the part of timeDelta left over once the action is done.
		public abstract float Step(float timeDelta);

		// A fresh, not started copy of the action, to run on another target.
		public virtual SingleAction Clone()
		{
			SingleAction copy = (SingleAction)MemberwiseClone();
			copy.m_target = null;
			copy.m_isDone = false;
			return copy;
		}
	}
}
