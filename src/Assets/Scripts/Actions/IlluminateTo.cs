/*
 * Blends the _Illumination float of the target renderer's material from its value at Start to
 * m_toValue over the duration.
 */
using UnityEngine;

namespace Actions
{
	public class IlluminateTo : ActionInterval
	{
		private const string ILLUMINATION = "_Illumination";

		private float m_toValue;
		private float m_fromValue;
		private Material m_material;

		public static IlluminateTo Create(float duration, float value)
		{
			IlluminateTo action = new IlluminateTo();
			action.m_duration = duration;
			action.m_toValue = value;
			return action;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			// Renderer.material gives this renderer its own copy of the material, so other objects
			// that share the material are not lit.
			m_material = target.GetComponent<Renderer>().material;
			m_fromValue = m_material.GetFloat(ILLUMINATION);
		}

		protected override void Update(float progress)
		{
			m_material.SetFloat(ILLUMINATION, Mathf.Lerp(m_fromValue, m_toValue, progress));
		}
	}
}
