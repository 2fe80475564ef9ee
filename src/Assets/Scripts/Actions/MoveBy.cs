/*
 * Moves the target in world space by m_delta from wherever it stands at Start.
 */
using UnityEngine;

namespace Actions
{
	public class MoveBy : ActionInterval
	{
		private Vector3 m_from;
		private Vector3 m_delta;

		public static MoveBy Create(float duration, Vector3 delta)
		{
			MoveBy move = new MoveBy();
			move.m_duration = duration;
			move.m_delta = delta;
			return move;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_from = target.transform.position;
		}

		protected override void Update(float progress)
		{
			// For example, starting at (1,0,0) with delta (4,0,0), the target is at (3,0,0) at
			// progress 0.5.
			m_target.transform.position = m_from + m_delta * progress;
		}
	}
}
