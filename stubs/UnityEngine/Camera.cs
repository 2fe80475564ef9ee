// Stand-in for the Unity engine: Camera (settings kept; its projection maps points and rays; nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		// The camera rendering now; the frame driver sets it around OnRenderObject, as Unity does for each camera.
		internal static Camera s_current;

		float m_aspect = -1f;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }

		// Unity's old name for farClipPlane.
		public float far
		{
			get { return farClipPlane; }
			set { farClipPlane = value; }
		}

		public int pixelWidth
		{
			get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); }
		}

		public int pixelHeight
		{
			get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); }
		}

		// Width over height: the view's own until set, then the set value until ResetAspect.
		public float aspect
		{
			get
			{
				if (m_aspect > 0f)
					return m_aspect;
				int h = pixelHeight;
				return h > 0 ? (float)pixelWidth / h : 1f;
			}
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = -1f;
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
				{
					if (c.gameObject.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public static Camera current
		{
			get { return s_current != null ? s_current : null; }
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> result = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled)
						result.Add(c);
				}
				return result.ToArray();
			}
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
				halfHeight = distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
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

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			float x = hw != 0f ? local.x / (2f * hw) + 0.5f : 0.5f;
			float y = hh != 0f ? local.y / (2f * hh) + 0.5f : 0.5f;
			return new Vector3(x, y, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = rect;
			float fullWidth = pixelWidth / (r.width != 0f ? r.width : 1f);
			float fullHeight = pixelHeight / (r.height != 0f ? r.height : 1f);
			return new Vector3((position.x - r.x * fullWidth) / Math.Max(1, pixelWidth), (position.y - r.y * fullHeight) / Math.Max(1, pixelHeight), position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = rect;
			float fullWidth = pixelWidth / (r.width != 0f ? r.width : 1f);
			float fullHeight = pixelHeight / (r.height != 0f ? r.height : 1f);
			return new Vector3(position.x * pixelWidth + r.x * fullWidth, position.y * pixelHeight + r.y * fullHeight, position.z);
		}

		// A ray from the near plane through the viewport point: straight ahead for an orthographic camera,
		// out from the camera's position for a perspective one.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 onNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(onNear, transform.rotation * Vector3.forward);
			return new Ray(onNear, onNear - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
