using UnityEngine;

// Put on a scene's own camera (Scene.m_camera, which renders the scene into a texture): moves the camera over the
// scene and keeps its view inside m_bounds. While locked (an animation moves it), MoveTo and MoveBy do nothing.
public class CameraController : MonoBehaviourEx
{
	// The part of the scene the camera may show, in the camera parent's units.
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

	// Puts the camera back inside the bounds (after its view changed size).
	public void CorrectPos()
	{
		transform.localPosition = CorrectDestination(transform.localPosition);
	}

	// The position nearest to the destination at which the whole view lies inside the bounds; along a side where
	// the view is larger than the bounds, the view is centred on them.
	public Vector3 CorrectDestination(Vector3 destination)
	{
		Camera cam = viewCamera;
		float halfHeight = cam.orthographicSize;
		float halfWidth = halfHeight * cam.aspect;
		destination.x = Limit(destination.x, m_bounds.xMin + halfWidth, m_bounds.xMax - halfWidth);
		destination.y = Limit(destination.y, m_bounds.yMin + halfHeight, m_bounds.yMax - halfHeight);
		return destination;
	}

	private static float Limit(float value, float min, float max)
	{
		if (min > max)
		{
			return (min + max) / 2f;
		}
		return Mathf.Clamp(value, min, max);
	}

	// The point of the scene under a mouse position of the view (the view's units, UI.viewSize).
	public Vector2 RecastMousePos(Vector2 mousePos)
	{
		Vector3 viewport = new Vector3(mousePos.x / UI.viewSize.x, mousePos.y / UI.viewSize.y, 0f);
		return viewCamera.ViewportToWorldPoint(viewport);
	}
}
