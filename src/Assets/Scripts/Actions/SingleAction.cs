using UnityEngine;

namespace Actions
{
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

		// Returns the part of timeDelta left over once the action is done.
		public abstract float Step(float timeDelta);

		/// <summary>
		/// The copy is shallow. Clearing the target and done flag means the copy must be started
		/// before it is stepped.
		/// </summary>
		public virtual SingleAction Clone()
		{
			SingleAction copy = (SingleAction)MemberwiseClone();
			copy.m_target = null;
			copy.m_isDone = false;
			return copy;
		}
	}
}
