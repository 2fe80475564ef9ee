// Stand-in for the Unity engine: Ray, RaycastHit, Physics (ray casts against the live colliders) and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		/// <summary>
		/// Unity gives Vector2.zero here unless the collider is a MeshCollider; this stub fills it
		/// for every hit.
		/// </summary>
		internal Vector2 m_UV;
		Vector3 m_Point;
		float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		// Where the ray met the collider, within the collider's own box: 0..1 across and up.
		public Vector2 textureCoord { get { return m_UV; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in LiveColliders(layerMask))
			{
				RaycastHit hit;
				if (collider.HitTest(ray, maxDistance, out hit))
					hits.Add(hit);
			}
			// Unity gives no order; the stand-in sorts by distance (stable, so equal distances keep the colliders' order).
			RaycastHit[] result = hits.ToArray();
			float[] keys = new float[result.Length];
			for (int i = 0; i < result.Length; i++)
				keys[i] = result[i].distance;
			int[] order = new int[result.Length];
			for (int i = 0; i < order.Length; i++)
				order[i] = i;
			System.Array.Sort(order, (a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
			RaycastHit[] sorted = new RaycastHit[result.Length];
			for (int i = 0; i < order.Length; i++)
				sorted[i] = result[order[i]];
			return sorted;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		// Enabled colliders of active GameObjects whose layer is in the mask.
		static IEnumerable<Collider> LiveColliders(int layerMask)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider collider = o as Collider;
				if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
					continue;
				int layer = collider.gameObject.layer;
				if (layer < 0 || layer > 31 || ((1 << layer) & layerMask) == 0)
					continue;
				yield return collider;
			}
		}
	}

	public struct LayerMask
	{
		// The layers the game names, by number.
		static readonly string[] s_names = { "Default", null, null, null, null, null, null, null, "GUI", null, "PERSPECTIVE" };

		public static int NameToLayer(string layerName)
		{
			return layerName != null ? System.Array.IndexOf(s_names, layerName) : -1;
		}
	}
}
