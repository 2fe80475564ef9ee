using System.Collections.Generic;
using UnityEngine;

// The tools of the game (registered at start) and the ones the current profile owns.
public static class Tools
{
	private static Dictionary<string, Tool> s_registered = new Dictionary<string, Tool>();

	public static void RegisterTool(Tool tool)
	{
		s_registered[tool.name] = tool;
	}

	public static Dictionary<string, Tool> Registered()
	{
		return s_registered;
	}

	// Gives the current profile the registered tool (again usable if it was used); null if there is
	// no such tool or no profile.
	public static Tool Add(string name)
	{
		Profile profile = Profiles.current;
		if (profile == null)
		{
			return null;
		}
		Tool tool = profile.GetTool(name);
		if (tool == null)
		{
			Tool registered;
			if (!s_registered.TryGetValue(name, out registered))
			{
				return null;
			}
			tool = registered.Clone();
			profile.AddTool(tool);
		}
		tool.state = Tool.STATE_ALIVE;
		return tool;
	}

	// The tool the current profile owns, used or not; null if it owns none of that name.
	public static Tool Get(string name)
	{
		Profile profile = Profiles.current;
		if (profile == null)
		{
			return null;
		}
		return profile.GetTool(name);
	}

	// Whether the current profile holds the tool, not used up.
	public static bool Have(string name)
	{
		Tool tool = Get(name);
		return tool != null && tool.state == Tool.STATE_ALIVE;
	}

	// The tools in the inventory, in the order they were got; a new list each call.
	public static List<Tool> GetAllAlive()
	{
		List<Tool> result = new List<Tool>();
		Profile profile = Profiles.current;
		if (profile == null)
		{
			return result;
		}
		foreach (string name in profile.GetTools())
		{
			Tool tool = profile.GetTool(name);
			if (tool.state == Tool.STATE_ALIVE)
			{
				result.Add(tool);
			}
		}
		return result;
	}
}
