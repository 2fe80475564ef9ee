/*
 * Hit-tests a GameObject's collider at a 2D point: a ray cast along +z from z -10000; with no
 * collider, false.
 */
using UnityEngine;

namespace MelsaZa
{
	public static class MG_Tool_Functions
	{
		public static bool MeshCast(GameObject go, Vector2 mousePos)
		{
			Collider collider = go.GetComponent<Collider>();
			if (collider == null)
			{
				return false;
			}
			RaycastHit hit;
			return collider.Raycast(new Ray(new Vector3(mousePos.x, mousePos.y, -10000f), new Vector3(0f, 0f, 1f)), out hit, float.PositiveInfinity);
		}
	}
}
