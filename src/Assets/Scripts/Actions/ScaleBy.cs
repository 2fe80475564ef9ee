/*
 * Multiplies the target's x and y scale by m_factor over the duration, starting from the scale
 * read at Start; z is left unchanged.
 */
using UnityEngine;

namespace Actions
{
	public class ScaleBy : ActionInterval
	{
		private float m_factor;
		private Vector3 m_from;

		public static ScaleBy Create(float duration, float factor)
		{
			ScaleBy action = new ScaleBy();
			action.m_duration = duration;
			action.m_factor = factor;
			return action;
		}

		public ScaleBy Reverse()
		{
			// The inverse factor undoes the scaling; for example, a factor of 2 reverses to 0.5.
			return Create(m_duration, 1f / m_factor);
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			m_from = target.transform.localScale;
		}

		protected override void Update(float progress)
		{
			// The factor is blended, not the scale. For example, with a factor of 3, progress 0.5
			// multiplies the start scale by 2.
			float factor = Mathf.Lerp(1f, m_factor, progress);
			m_target.transform.localScale = new Vector3(m_from.x * factor, m_from.y * factor, m_from.z);
		}
	}
}
