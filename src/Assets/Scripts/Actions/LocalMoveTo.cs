/*
 * Moves the target in its parent's space, in a straight line, from its local position at Start to
 * m_to.
 */
using UnityEngine;

namespace Actions
{
	public class LocalMoveTo : ActionInterval
	{
		private Vector3 m_from;
		private Vector3 m_to;

		public static LocalMoveTo Create(float duration, Vector3 localPosition)
		{
			LocalMoveTo move = new LocalMoveTo();
			move.m_duration = duration;
			move.m_to = localPosition;
			return move;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_from = target.transform.localPosition;
		}

		protected override void Update(float progress)
		{
			// localPosition is relative to the parent, so unlike MoveTo the motion follows a
			// parent that moves.
			m_target.transform.localPosition = Vector3.Lerp(m_from, m_to, progress);
		}
	}
}
