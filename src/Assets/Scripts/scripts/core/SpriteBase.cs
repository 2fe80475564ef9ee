/*
 * Builds and keeps the four-vertex quad mesh, renderer and optional collider behind each sprite.
 * Build adds any missing MeshFilter, MeshRenderer and MeshCollider, assigns the material and lays
 * out the geometry. Until then built is false, and Resize and RefreshUV do nothing. Vertices start
 * at minus hotSpot, so the hot spot lands on the transform origin, and UVs come from TextureRect,
 * which subclasses override to pick a sheet cell.
 */
using UnityEngine;

public class SpriteBase : GameElement
{
	private Mesh m_mesh;
	private bool m_omitColliderAutoCreation;

	public bool omitColliderAutoCreation
	{
		get { return m_omitColliderAutoCreation; }
		set { m_omitColliderAutoCreation = value; }
	}

	/// <summary>
	/// Uses sharedMaterial, so writes go to the material itself and Unity does not make a
	/// per-renderer instance.
	/// </summary>
	public Material material
	{
		get
		{
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.sharedMaterial : null;
		}
	}

	public Color color
	{
		get
		{
			Material m = material;
			return m != null ? m.color : Color.white;
		}
		set
		{
			Material m = material;
			if (m != null)
			{
				Color c = value;
				// Alpha always comes from worldOpacity, so this setter cannot change transparency.
				c.a = worldOpacity;
				m.color = c;
			}
		}
	}

	protected bool built
	{
		get { return m_mesh != null; }
	}

	protected void Build(Material mat)
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		meshRenderer.sharedMaterial = mat;
		if (m_mesh == null)
		{
			m_mesh = new Mesh();
			m_mesh.name = name;
		}
		filter.sharedMesh = m_mesh;
		// Added only once, and only if auto-creation was not turned off before Build; Resize then
		// points the collider at the mesh so hits follow the quad.
		if (!m_omitColliderAutoCreation && GetComponent<MeshCollider>() == null)
		{
			gameObject.AddComponent<MeshCollider>();
		}
		Resize();
		UpdateOpacity();
		UpdateVisibility();
	}

	public virtual void Resize()
	{
		if (m_mesh == null)
		{
			return;
		}
		// Example: width 100, height 50, hotSpot (50, 25) gives corners (-50, -25) to (50, 25),
		// centred on the origin.
		float left = -hotSpot.x;
		float bottom = -hotSpot.y;
		float right = left + width;
		float top = bottom + height;
		m_mesh.Clear();
		m_mesh.vertices = new Vector3[]
		{
			new Vector3(left, bottom, 0f),
			new Vector3(left, top, 0f),
			new Vector3(right, top, 0f),
			new Vector3(right, bottom, 0f)
		};
		m_mesh.uv = QuadUV();
		// Vertices run bottom-left, top-left, top-right, bottom-right, so both triangles wind
		// clockwise as seen from negative z.
		m_mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		m_mesh.RecalculateBounds();
		MeshCollider meshCollider = GetComponent<MeshCollider>();
		if (meshCollider != null)
		{
			meshCollider.sharedMesh = m_mesh;
		}
	}

	protected void RefreshUV()
	{
		// Skipped until the quad exists, since the uv array must match the vertex count.
		if (m_mesh != null && m_mesh.vertexCount == 4)
		{
			m_mesh.uv = QuadUV();
		}
	}

	protected virtual Rect TextureRect()
	{
		return new Rect(0f, 0f, 1f, 1f);
	}

	private Vector2[] QuadUV()
	{
		Rect r = TextureRect();
		return new Vector2[]
		{
			new Vector2(r.xMin, r.yMin),
			new Vector2(r.xMin, r.yMax),
			new Vector2(r.xMax, r.yMax),
			new Vector2(r.xMax, r.yMin)
		};
	}

	protected override void OnGeometryChanged()
	{
		Resize();
	}
}
