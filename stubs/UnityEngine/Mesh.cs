// Stand-in for the Unity engine: Mesh (vertex data kept, never drawn).

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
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

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			// The triangles are stored as given: unlike Unity, this setter neither checks the
			// indices against the vertex count nor recalculates the bounds.
			set
			{
				m_triangles = value != null ? (int[])value.Clone() : new int[0];
			}
		}

		public Bounds bounds
		{
			get { return m_bounds; }
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_uv = new Vector2[0];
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
	}
}
