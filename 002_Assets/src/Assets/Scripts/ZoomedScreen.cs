using UnityEngine;

// Put on an element that can be shown larger (a postcard over a close-up scene): its scale may go from
// minZoomScale up to maxZoomScale, and ZoomToMinScale brings it back down.
public class ZoomedScreen : MonoBehaviourEx
{
	// Scale units a second when zooming back.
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

	// Scales the element back to minZoomScale; returns the seconds that takes (0 when it is there already).
	public float ZoomToMinScale()
	{
		float time = (transform.localScale.x - m_minZoomScale) / ZOOM_SPEED;
		if (time <= 0f)
		{
			return 0f;
		}
		RunAction(Actions.ScaleTo.Create(time, m_minZoomScale));
		return time;
	}
}
