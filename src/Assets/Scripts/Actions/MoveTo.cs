/*
 * Moves the target in world space, in a straight line, from its position at Start to m_to over the
 * duration.
 */
using UnityEngine;

namespace Actions
{
	public class MoveTo : ActionInterval
	{
		private Vector3 m_from;
		private Vector3 m_to;

		public static MoveTo Create(float duration, Vector3 position)
		{
			MoveTo move = new MoveTo();
			move.m_duration = duration;
			move.m_to = position;
			return move;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_from = target.transform.position;
		}

		protected override void Update(float progress)
		{
			// The end point is fixed, so a rerun that starts at m_to does not move the target.
			m_target.transform.position = Vector3.Lerp(m_from, m_to, progress);
		}
	}
}
