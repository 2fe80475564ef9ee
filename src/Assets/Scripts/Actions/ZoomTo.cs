/*
 * Blends the zoom of the target's PanZoomCameraController from its value at Start to m_toZoom over
 * the duration.
 */
using UnityEngine;

namespace Actions
{
	public class ZoomTo : ActionInterval
	{
		private float m_toZoom;
		private float m_fromZoom;
		private PanZoomCameraController m_controller;

		public static ZoomTo Create(float duration, float zoom)
		{
			ZoomTo action = new ZoomTo();
			action.m_duration = duration;
			action.m_toZoom = zoom;
			return action;
		}

		public override void Start(GameObject target)
		{
			base.Start(target);
			// The controller is looked up again on each Start, and the target must carry one.
			m_controller = target.GetComponent<PanZoomCameraController>();
			m_fromZoom = m_controller.zoom;
		}

		protected override void Update(float progress)
		{
			m_controller.zoom = Mathf.Lerp(m_fromZoom, m_toZoom, progress);
		}
	}
}
