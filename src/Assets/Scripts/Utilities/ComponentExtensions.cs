/*
 * Type and name lookups over a component's descendants, always leaving out components on the
 * component's own GameObject, plus a way to set a transform's world scale.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ComponentExtensions
{
	public static List<T> GetObjects<T>(this Component component, bool includeInactive = false) where T : Component
	{
		List<T> result = new List<T>();
		foreach (T found in component.GetComponentsInChildren<T>(includeInactive))
		{
			// GetComponentsInChildren also returns matches on the object itself; these are skipped
			// here.
			if (found.gameObject != component.gameObject)
			{
				result.Add(found);
			}
		}
		return result;
	}

	public static T GetObject<T>(this Component component, string name, bool includeInactive) where T : Component
	{
		foreach (T found in GetObjects<T>(component, includeInactive))
		{
			// A null or empty name returns the first match.
			if (string.IsNullOrEmpty(name) || found.name == name)
			{
				return found;
			}
		}
		return null;
	}

	public static GameObject GetChild(this Component component, string name, bool includeInactive = false)
	{
		foreach (Transform found in GetObjects<Transform>(component, includeInactive))
		{
			if (found.name == name)
			{
				return found.gameObject;
			}
		}
		return null;
	}

	public static void SetGlobalScale(this Transform transform, Vector3 scale)
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			transform.localScale = scale;
			return;
		}
		Vector3 parentScale = parent.lossyScale;
		// Divides by the parent's world scale, so a wanted 2 under a parent at 4 gives local 0.5;
		// a zero parent axis keeps the wanted value.
		transform.localScale = new Vector3(
			parentScale.x != 0f ? scale.x / parentScale.x : scale.x,
			parentScale.y != 0f ? scale.y / parentScale.y : scale.y,
			parentScale.z != 0f ? scale.z / parentScale.z : scale.z);
	}
}
