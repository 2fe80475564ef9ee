// Stand-in for the Unity engine: Collider, BoxCollider and MeshCollider, hit-tested as boxes in their own (local) space.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		// The world-space box around the collider; empty when disabled or when the GameObject is inactive.
		public Bounds bounds
		{
			get
			{
				if (!m_enabled || !gameObject.activeInHierarchy)
					return new Bounds();
				Bounds local;
				if (!GetLocalBounds(out local))
					return new Bounds(transform.position, Vector3.zero);
				return LocalToWorld(transform, local);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			if (!m_enabled || !gameObject.activeInHierarchy)
			{
				hitInfo = new RaycastHit();
				return false;
			}
			return HitTest(ray, maxDistance, out hitInfo);
		}

		// The collider's box in its own space; false when it has no shape.
		internal virtual bool GetLocalBounds(out Bounds local)
		{
			local = new Bounds();
			return false;
		}

		// The ray in the collider's own space (position, rotation and scale of the Transform undone), tested against its box.
		internal bool HitTest(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds local;
			if (!GetLocalBounds(out local))
				return false;
			Transform t = transform;
			Vector3 p0 = t.TransformPoint(Vector3.zero);
			Vector3 ax = t.TransformPoint(Vector3.right) - p0;
			Vector3 ay = t.TransformPoint(Vector3.up) - p0;
			Vector3 az = t.TransformPoint(Vector3.forward) - p0;
			float[,] inv;
			if (!Invert(ax, ay, az, out inv))
				return false;
			Vector3 localOrigin = Mul(inv, ray.origin - p0);
			Vector3 localDir = Mul(inv, ray.direction);
			float tmin;
			if (!Bounds.SlabTest(local.min, local.max, localOrigin, localDir, 0f, maxDistance, out tmin))
				return false;
			Vector3 lp = localOrigin + localDir * tmin;
			Vector3 size = local.size;
			Vector3 min = local.min;
			hit.m_Collider = this;
			hit.distance = tmin;
			hit.point = ray.origin + ray.direction * tmin;
			hit.m_UV = new Vector2(size.x != 0f ? (lp.x - min.x) / size.x : 0f, size.y != 0f ? (lp.y - min.y) / size.y : 0f);
			return true;
		}

		// A local box taken to world space: the axis-aligned box around its eight corners.
		internal static Bounds LocalToWorld(Transform t, Bounds local)
		{
			Vector3 min = local.min, max = local.max;
			Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				world.Encapsulate(t.TransformPoint(corner));
			}
			return world;
		}

		static Vector3 Mul(float[,] m, Vector3 v)
		{
			return new Vector3(
				m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z,
				m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z,
				m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z);
		}

		// Inverse of the matrix whose columns are a, b, c; false when it is singular (a zero scale).
		static bool Invert(Vector3 a, Vector3 b, Vector3 c, out float[,] inv)
		{
			double m00 = a.x, m01 = b.x, m02 = c.x;
			double m10 = a.y, m11 = b.y, m12 = c.y;
			double m20 = a.z, m21 = b.z, m22 = c.z;
			double c00 = m11 * m22 - m12 * m21;
			double c01 = m12 * m20 - m10 * m22;
			double c02 = m10 * m21 - m11 * m20;
			double det = m00 * c00 + m01 * c01 + m02 * c02;
			inv = null;
			if (Math.Abs(det) < 1e-12)
				return false;
			double d = 1.0 / det;
			inv = new float[3, 3];
			inv[0, 0] = (float)(c00 * d);
			inv[0, 1] = (float)((m02 * m21 - m01 * m22) * d);
			inv[0, 2] = (float)((m01 * m12 - m02 * m11) * d);
			inv[1, 0] = (float)(c01 * d);
			inv[1, 1] = (float)((m00 * m22 - m02 * m20) * d);
			inv[1, 2] = (float)((m02 * m10 - m00 * m12) * d);
			inv[2, 0] = (float)(c02 * d);
			inv[2, 1] = (float)((m01 * m20 - m00 * m21) * d);
			inv[2, 2] = (float)((m00 * m11 - m01 * m10) * d);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		Vector3 m_size = Vector3.one;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		internal override bool GetLocalBounds(out Bounds local)
		{
			local = new Bounds(m_center, new Vector3(Math.Abs(m_size.x), Math.Abs(m_size.y), Math.Abs(m_size.z)));
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		Mesh m_sharedMesh;
		bool m_meshAssigned;

		// Unless one is assigned, the collider takes the mesh of the GameObject's MeshFilter, as Unity does when it is added.
		public Mesh sharedMesh
		{
			get
			{
				if (!m_meshAssigned)
				{
					MeshFilter filter = GetComponent<MeshFilter>();
					if (filter != null && filter.sharedMesh != null)
					{
						m_sharedMesh = filter.sharedMesh;
						m_meshAssigned = true;
					}
				}
				return m_sharedMesh;
			}
			set
			{
				m_sharedMesh = value;
				m_meshAssigned = true;
			}
		}

		internal override bool GetLocalBounds(out Bounds local)
		{
			Mesh mesh = sharedMesh;
			if (mesh == null || mesh.vertexCount == 0)
			{
				local = new Bounds();
				return false;
			}
			local = mesh.bounds;
			return true;
		}
	}
}
