/*
 * Holds min and max zoom scales and can animate its own scale down to the minimum.
 */
using UnityEngine;

public class ZoomedScreen : MonoBehaviourEx
{
	private const float ZOOM_SPEED = 1f;

	private float m_minZoomScale = 1f;
	private float m_maxZoomScale = 1f;

	public float minZoomScale
	{
		get { return m_minZoomScale; }
		set { m_minZoomScale = value; }
	}

	public float maxZoomScale
	{
		get { return m_maxZoomScale; }
		set { m_maxZoomScale = value; }
	}

	public float ZoomToMinScale()
	{
		// Time is scale distance over ZOOM_SPEED: scale x 2 to min 1 takes 1 s; at or below the
		// minimum it returns 0 and runs nothing.
		float time = (transform.localScale.x - m_minZoomScale) / ZOOM_SPEED;
		if (time <= 0f)
		{
			return 0f;
		}
		RunAction(Actions.ScaleTo.Create(time, m_minZoomScale));
		return time;
	}
}
