using System.Collections.Generic;

// The game's states by name (flags, counters, texts) of the current profile, saved with it.
// A value comes back boxed as it was set. With no current profile nothing is kept:
// Has is false, Get gives the default, and Set does nothing.
public static class GameState
{
	public static bool Has(string name)
	{
		Profile profile = Profiles.current;
		return profile != null && profile.HasState(name);
	}

	// Sets a flag.
	public static void Set(string name)
	{
		Set(name, true);
	}

	public static void Set(string name, object value)
	{
		Profile profile = Profiles.current;
		if (profile != null)
		{
			profile.SetState(name, value);
		}
	}

	// Sets a flag unless the state is there; true when it has just been set.
	public static bool SetIfNot(string name)
	{
		return SetIfNot(name, true);
	}

	public static bool SetIfNot(string name, object value)
	{
		if (Profiles.current == null || Has(name))
		{
			return false;
		}
		Set(name, value);
		return true;
	}

	public static object Get(string name)
	{
		return Get(name, null);
	}

	public static object Get(string name, object defaultValue)
	{
		if (!Has(name))
		{
			return defaultValue;
		}
		return Profiles.current.GetState(name);
	}

	public static void Remove(string name)
	{
		Profile profile = Profiles.current;
		if (profile != null)
		{
			profile.RemoveState(name);
		}
	}

	// Forgets every state of the current profile (and, with them, its tools).
	public static void Reset()
	{
		Profile profile = Profiles.current;
		if (profile != null)
		{
			profile.ResetStates();
		}
	}

	public static IEnumerable<KeyValuePair<string, object>> GetAll()
	{
		Profile profile = Profiles.current;
		if (profile == null)
		{
			return new Dictionary<string, object>();
		}
		return profile.states;
	}
}
