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

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector2 m_UV;
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		// Where the ray met the collider, within the collider's own box: 0..1 across and up.
		public Vector2 textureCoord { get { return m_UV; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(ray, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Enabled colliders of active GameObjects whose layer is in the mask.
		static IEnumerable<Collider> LiveColliders(int layerMask)
		{
			Object[] all = Object.FindObjectsOfType(typeof(Collider));
			foreach (Object o in all)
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
		// Unity's built-in layers and the user layers this project names.
		static readonly string[] s_names = BuildNames();

		static string[] BuildNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "GUI";
			names[10] = "PERSPECTIVE";
			return names;
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_names.Length; i++)
				if (s_names[i] != null && s_names[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_names.Length)
				return string.Empty;
			return s_names[layer] ?? string.Empty;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
