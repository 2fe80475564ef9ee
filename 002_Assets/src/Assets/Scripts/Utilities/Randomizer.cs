using System;
using System.Collections.Generic;

// Random picks on top of UnityEngine.Random.
public static class Randomizer
{
	// A number from min to max.
	public static float Float(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	// One of the items.
	public static T Select<T>(params T[] items)
	{
		return items[UnityEngine.Random.Range(0, items.Length)];
	}

	// One of the items that pass the filter; the default value when none does.
	public static T Select<T>(List<T> items, Func<T, bool> filter)
	{
		List<T> passed = items.FindAll(delegate(T item) { return filter(item); });
		if (passed.Count == 0)
		{
			return default(T);
		}
		return passed[UnityEngine.Random.Range(0, passed.Count)];
	}
}
