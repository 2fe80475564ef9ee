using UnityEngine;

// Debug output of the game's own code, written to the engine's log.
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
