/*
 * Blends the target's local scale from its value at Start to m_to over the duration.
 */
using UnityEngine;

namespace Actions
{
	public class ScaleTo : ActionInterval
	{
		private Vector3 m_from;
		private Vector3 m_to;
		private bool m_keepZ;

		public static ScaleTo Create(float duration, float scale)
		{
			// The uniform form scales x and y only. Because m_keepZ is set, Start copies the
			// current z into m_to, replacing the 1 given here.
			ScaleTo action = Create(duration, new Vector3(scale, scale, 1f));
			action.m_keepZ = true;
			return action;
		}

		public static ScaleTo Create(float duration, Vector3 scale)
		{
			ScaleTo action = new ScaleTo();
			action.m_duration = duration;
			action.m_to = scale;
			return action;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_from = target.transform.localScale;
			if (m_keepZ)
			{
				m_to.z = m_from.z;
			}
		}

		protected override void Update(float progress)
		{
			m_target.transform.localScale = Vector3.Lerp(m_from, m_to, progress);
		}
	}
}
