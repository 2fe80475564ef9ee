// Stand-in for the Unity engine: Mesh (vertex data kept, never drawn).
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Color[] m_colors = new Color[0];
		int[] m_triangles = new int[0];
		Bounds m_bounds;

		public Mesh()
		{
		}

		public int vertexCount
		{
			get { return m_vertices.Length; }
		}

		// Like Unity, the getters hand out copies, and setting the vertices recalculates the bounds.
		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set
			{
				m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_normals.Clone(); }
			set { m_normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])m_colors.Clone(); }
			set { m_colors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set
			{
				int[] tris = value != null ? (int[])value.Clone() : new int[0];
				foreach (int index in tris)
				{
					if (index < 0 || index >= m_vertices.Length)
						throw new ArgumentException("Mesh.triangles: some indices are referencing out of bounds vertices.");
				}
				m_triangles = tris;
			}
		}

		public Bounds bounds
		{
			get { return m_bounds; }
			set { m_bounds = value; }
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_normals = new Vector3[0];
			m_uv = new Vector2[0];
			m_colors = new Color[0];
			m_triangles = new int[0];
			m_bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++)
				b.Encapsulate(m_vertices[i]);
			m_bounds = b;
		}

		// Each vertex gets the normalized sum of the (area-weighted) normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_normals = n;
		}
	}
}
