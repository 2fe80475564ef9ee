// Stand-in for the Unity engine: Renderer, MeshRenderer, LineRenderer and MeshFilter (values kept, nothing drawn).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		// The material the `material` getter cloned for this renderer, which it hands out from then on.
		Material m_instance;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool castShadows { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial { get; set; }

		// As in Unity: the first read clones the shared material for this renderer only, and later reads return that clone.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared == null)
					return null;
				if (!ReferenceEquals(shared, m_instance))
				{
					m_instance = new Material(shared);
					m_instance.name = shared.name + " (Instance)";
					sharedMaterial = m_instance;
				}
				return m_instance;
			}
			set { sharedMaterial = value; }
		}

		// The world-space box around what the renderer draws: its mesh (or its TextMesh's text); a point at the position when it has none.
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!GetLocalBounds(out local))
					return new Bounds(transform.position, Vector3.zero);
				return Collider.LocalToWorld(transform, local);
			}
		}

		internal virtual bool GetLocalBounds(out Bounds local)
		{
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
			{
				local = text.GetLocalBounds();
				return true;
			}
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				local = filter.sharedMesh.bounds;
				return true;
			}
			local = new Bounds();
			return false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[2];

		// Nothing is drawn.
		public void SetWidth(float start, float end)
		{
		}

		public void SetVertexCount(int count)
		{
			Array.Resize(ref m_positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		internal override bool GetLocalBounds(out Bounds local)
		{
			local = new Bounds();
			return false;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}
