// Stand-in for the Unity engine: Bounds (an axis-aligned box).
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 size { get { return m_Extents * 2f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point);
			m_Extents = (Vector3.Max(max, point) - lo) * 0.5f;
			m_Center = lo + m_Extents;
		}

		// Ray against an axis-aligned box: the entry parameter along the ray within [from, to].
		internal static bool SlabTest(Vector3 lo, Vector3 hi, Vector3 origin, Vector3 dir, float from, float to, out float tmin)
		{
			// Not a member of Unity's Bounds. Because tmin starts at from, a ray whose origin lies
			// inside the box reports from rather than the exit point.
			tmin = from;
			float tmax = to;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = dir[i];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo[i] || o > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o) / d;
				float t2 = (hi[i] - o) / d;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > tmin)
					tmin = t1;
				if (t2 < tmax)
					tmax = t2;
				if (tmin > tmax)
					return false;
			}
			return true;
		}
	}
}
