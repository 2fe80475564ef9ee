/*
 * Moves the target along a cubic Bezier curve over the action's duration. The curve runs from the
 * target's position at Start to m_end and is bent by two control points.
 */
using UnityEngine;

namespace Actions
{
	public class BezierTo : ActionInterval
	{
		private Vector3 m_start;
		private Vector3 m_end;
		private Vector3 m_control1;
		private Vector3 m_control2;

		public static BezierTo Create(float duration, Vector3 end, Vector3 control1, Vector3 control2)
		{
			BezierTo action = new BezierTo();
			action.m_duration = duration;
			action.m_end = end;
			action.m_control1 = control1;
			action.m_control2 = control2;
			return action;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_start = target.transform.position;
		}

		protected override void Update(float progress)
		{
			float t = progress;
			float u = 1f - t;
			// The four weights always sum to 1. At t 0.5, each end point gets 0.125 and each
			// control point gets 0.375.
			m_target.transform.position = m_start * (u * u * u) + m_control1 * (3f * u * u * t) + m_control2 * (3f * u * t * t) + m_end * (t * t * t);
		}
	}
}
