using System.Collections.Generic;
using UnityEngine;

// Looking up the objects below a component, and setting a transform's scale in the world.
public static class ComponentExtensions
{
	// The components of type T on the objects below the component's object (not on that object itself);
	// includeInactive also searches inactive objects.
	public static List<T> GetObjects<T>(this Component component, bool includeInactive = false) where T : Component
	{
		List<T> result = new List<T>();
		foreach (T found in component.GetComponentsInChildren<T>(includeInactive))
		{
			if (found.gameObject != component.gameObject)
			{
				result.Add(found);
			}
		}
		return result;
	}

	// The first of those on an object of the given name (any name if it is empty), or null.
	public static T GetObject<T>(this Component component, string name, bool includeInactive) where T : Component
	{
		foreach (T found in GetObjects<T>(component, includeInactive))
		{
			if (string.IsNullOrEmpty(name) || found.name == name)
			{
				return found;
			}
		}
		return null;
	}

	// The object of the given name below the component's object, at any depth, or null.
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

	// Sets the local scale that gives the transform that scale in the world.
	public static void SetGlobalScale(this Transform transform, Vector3 scale)
	{
		Transform parent = transform.parent;
		if (parent == null)
		{
			transform.localScale = scale;
			return;
		}
		Vector3 parentScale = parent.lossyScale;
		transform.localScale = new Vector3(
			parentScale.x != 0f ? scale.x / parentScale.x : scale.x,
			parentScale.y != 0f ? scale.y / parentScale.y : scale.y,
			parentScale.z != 0f ? scale.z / parentScale.z : scale.z);
	}
}
