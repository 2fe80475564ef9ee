/*
 * Keeps an orthographic camera's view inside m_bounds: moves are clamped so the visible rectangle
 * stays within them, and Lock blocks MoveTo and MoveBy but not CorrectPos.
 */
using UnityEngine;

public class CameraController : MonoBehaviourEx
{
	[SerializeField]
	protected Rect m_bounds;

	private bool m_locked;

	protected Camera viewCamera
	{
		get { return GetComponent<Camera>(); }
	}

	public void Lock()
	{
		m_locked = true;
	}

	public void Unlock()
	{
		m_locked = false;
	}

	public void MoveTo(Vector2 position)
	{
		if (m_locked)
		{
			return;
		}
		transform.localPosition = CorrectDestination(new Vector3(position.x, position.y, transform.localPosition.z));
	}

	public void MoveBy(Vector2 offset)
	{
		Vector3 p = transform.localPosition;
		MoveTo(new Vector2(p.x + offset.x, p.y + offset.y));
	}

	public void CorrectPos()
	{
		transform.localPosition = CorrectDestination(transform.localPosition);
	}

	public Vector3 CorrectDestination(Vector3 destination)
	{
		Camera cam = viewCamera;
		float halfHeight = cam.orthographicSize;
		float halfWidth = halfHeight * cam.aspect;
		// Half sizes come from orthographicSize and aspect: bounds x 0..20 with size 5 and aspect
		// 1.6 give halfWidth 8, so x is held to 8..12.
		destination.x = Limit(destination.x, m_bounds.xMin + halfWidth, m_bounds.xMax - halfWidth);
		destination.y = Limit(destination.y, m_bounds.yMin + halfHeight, m_bounds.yMax - halfHeight);
		return destination;
	}

	private static float Limit(float value, float min, float max)
	{
		if (min > max)
		{
			// When the bounds are narrower than the view, the camera is centred on them.
			return (min + max) / 2f;
		}
		return Mathf.Clamp(value, min, max);
	}

	public Vector2 RecastMousePos(Vector2 mousePos)
	{
		Vector3 viewport = new Vector3(mousePos.x / UI.viewSize.x, mousePos.y / UI.viewSize.y, 0f);
		return viewCamera.ViewportToWorldPoint(viewport);
	}
}
