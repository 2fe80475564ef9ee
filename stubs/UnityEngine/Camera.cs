// Stand-in for the Unity engine: Camera (settings kept; its projection maps points and rays; nothing drawn).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		/// <summary>
		/// Only Color exists here, and it has the value 0. Unity's enum has more members and gives
		/// Color the value 2.
		/// </summary>
		Color,
	}

	public class Camera : Behaviour
	{
		// The camera rendering now; the frame driver sets it around OnRenderObject, as Unity does for each camera.
		internal static Camera s_current;

		// Unity's defaults for the field of view (degrees) and the near plane, which nothing here changes.
		const float c_fieldOfView = 60f;
		const float c_nearClipPlane = 0.3f;

		float m_aspect = -1f;

		// Unity's old name for farClipPlane.
		public float far { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }

		// Width over height: the view's own (its target texture's or the screen's) until set, then the set value.
		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
					return m_aspect;
				int h = targetTexture != null ? targetTexture.height : Screen.height;
				return h > 0 ? (float)(targetTexture != null ? targetTexture.width : Screen.width) / h : 1f;
			}
			set { m_aspect = value; }
		}

		public static Camera current
		{
			get { return s_current != null ? s_current : null; }
		}

		// Nothing is drawn.
		public void Render()
		{
		}

		// Half the view's height and width at a distance from the camera, in world units.
		void HalfExtents(float distance, out float halfWidth, out float halfHeight)
		{
			if (orthographic)
				halfHeight = orthographicSize;
			else
				halfHeight = distance * (float)Math.Tan(c_fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
		}

		// Viewport (0..1 across and up, z the distance in front of the camera) to world.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		// A ray from the near plane through the viewport point: straight ahead for an orthographic camera,
		// out from the camera's position for a perspective one.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 onNear = ViewportToWorldPoint(new Vector3(position.x, position.y, c_nearClipPlane));
			if (orthographic)
				return new Ray(onNear, transform.rotation * Vector3.forward);
			return new Ray(onNear, onNear - transform.position);
		}
	}
}
