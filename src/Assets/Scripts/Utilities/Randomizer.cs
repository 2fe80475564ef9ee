/*
 * Random picks made through Unity's random generator.
 */
using System;
using System.Collections.Generic;

public static class Randomizer
{
	public static float Float(float min, float max)
	{
		// Unity's float Range can return max itself.
		return UnityEngine.Random.Range(min, max);
	}

	public static T Select<T>(params T[] items)
	{
		// Int Range excludes the upper end, so the index stays below Length; at least one item is
		// needed.
		return items[UnityEngine.Random.Range(0, items.Length)];
	}

	public static T Select<T>(List<T> items, Func<T, bool> filter)
	{
		List<T> passed = items.FindAll(delegate(T item) { return filter(item); });
		if (passed.Count == 0)
		{
			// When no item passes the filter, the type's default (null for references) is
			// returned.
			return default(T);
		}
		return passed[UnityEngine.Random.Range(0, passed.Count)];
	}
}
