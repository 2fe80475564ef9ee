/*
 * Blends the target GameElement's opacity from its value at Start to m_toOpacity over the
 * duration.
 */
using UnityEngine;

namespace Actions
{
	public class FadeTo : ActionInterval
	{
		protected float m_toOpacity;
		private float m_fromOpacity;
		private GameElement m_element;

		public static FadeTo Create(float duration, float opacity)
		{
			FadeTo fade = new FadeTo();
			fade.m_duration = duration;
			fade.m_toOpacity = opacity;
			return fade;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			// The opacity is read at Start, not at Create, so each run fades from the current
			// opacity. The target must carry a GameElement.
			m_element = target.GetComponent<GameElement>();
			m_fromOpacity = m_element.opacity;
		}

		protected override void Update(float progress)
		{
			m_element.opacity = Mathf.Lerp(m_fromOpacity, m_toOpacity, progress);
		}
	}
}
