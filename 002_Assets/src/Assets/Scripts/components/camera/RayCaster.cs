using UnityEngine;

// Put on a sprite that shows a camera's render texture: App sends the mouse ray on through that camera,
// so the objects the camera sees can be clicked.
public class RayCaster : MonoBehaviour
{
	private Camera m_camera;

	public Camera camera
	{
		get { return m_camera; }
		set { m_camera = value; }
	}
}
