/*
 * Thin static wrappers passing any object to Unity's log and error output.
 */
using UnityEngine;

public static class DebugUtils
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
