/*
 * A static front for the current profile's states, where every call goes through Profiles.current.
 * With no profile loaded, each call does nothing or returns false, the default value, or an empty
 * collection. Set with only a name stores true.
 */
using System.Collections.Generic;

public static class GameState
{
	public static bool Has(string name)
	{
		Profile profile = Profiles.current;
		return profile != null && profile.HasState(name);
	}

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

	public static bool SetIfNot(string name)
	{
		return SetIfNot(name, true);
	}

	/// <summary>
	/// Returns true only when this call stored the value. For example, a second call with the same
	/// name returns false.
	/// </summary>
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
			// A new empty dictionary, so callers can enumerate the result without a null check.
			return new Dictionary<string, object>();
		}
		return profile.states;
	}
}
