/*
 * Component holding only a settable Camera reference.
 */
using UnityEngine;

public class RayCaster : MonoBehaviour
{
	private Camera m_camera;

	public Camera camera
	{
		get { return m_camera; }
		set { m_camera = value; }
	}
}
