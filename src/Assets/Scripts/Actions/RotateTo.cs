/*
 * Turns the target about its local z axis to m_toAngle degrees over the duration, taking the
 * shorter way round.
 */
using UnityEngine;

namespace Actions
{
	public class RotateTo : ActionInterval
	{
		private float m_toAngle;
		private float m_fromAngle;
		private float m_deltaAngle;

		public static RotateTo Create(float duration, float angle)
		{
			RotateTo rotate = new RotateTo();
			rotate.m_duration = duration;
			rotate.m_toAngle = angle;
			return rotate;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_fromAngle = target.transform.localEulerAngles.z;
			// Keeps the turn within -180..180. From 350 to 10 the raw delta is -340, which becomes
			// +20, a 20 degree turn forward.
			m_deltaAngle = (m_toAngle - m_fromAngle) % 360f;
			if (m_deltaAngle > 180f)
			{
				m_deltaAngle -= 360f;
			}
			else if (m_deltaAngle < -180f)
			{
				m_deltaAngle += 360f;
			}
		}

		protected override void Update(float progress)
		{
			// Only z is written; x and y keep whatever the transform holds at that moment.
			Vector3 angles = m_target.transform.localEulerAngles;
			angles.z = m_fromAngle + m_deltaAngle * progress;
			m_target.transform.localEulerAngles = angles;
		}
	}
}
