/*
 * Adds zoom to the bounded camera, measured against the orthographic size and position captured
 * once, at Start or at the first earlier read.
 */
using UnityEngine;

public class PanZoomCameraController : CameraController
{
	[SerializeField]
	private float m_minZoom = 1f;

	[SerializeField]
	private float m_maxZoom = 2f;

	private bool m_started;
	private Vector2 m_startPos;
	private float m_startSize;

	public float minZoom
	{
		get { return m_minZoom; }
	}

	public float maxZoom
	{
		get { return m_maxZoom; }
	}

	public Vector2 startPos
	{
		get
		{
			KeepStart();
			return m_startPos;
		}
	}

	public float zoom
	{
		get
		{
			KeepStart();
			return m_startSize / viewCamera.orthographicSize;
		}
		set
		{
			KeepStart();
			// Zoom is start size over current size: start 5 with zoom 2 sets size 2.5; values are
			// clamped to minZoom..maxZoom.
			viewCamera.orthographicSize = m_startSize / Mathf.Clamp(value, m_minZoom, m_maxZoom);
		}
	}

	private void Start()
	{
		KeepStart();
	}

	private void KeepStart()
	{
		if (m_started)
		{
			return;
		}
		m_started = true;
		m_startPos = transform.localPosition;
		m_startSize = viewCamera.orthographicSize;
	}

	public Vector3 CorrectOffset(Vector3 from, Vector3 to)
	{
		return CorrectDestination(to) - from;
	}
}
