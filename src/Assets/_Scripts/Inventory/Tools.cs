/*
 * Keeps a static registry of tool templates by name and works on the current profile's own tool
 * copies. Add clones a template into the profile the first time a tool is gained and marks it
 * alive. Get, Have and GetAllAlive only read the profile. With no current profile, these return
 * null or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Tools
{
	private static Dictionary<string, Tool> s_registered = new Dictionary<string, Tool>();

	public static void RegisterTool(Tool tool)
	{
		// A second tool with the same name replaces the earlier template; profiles that already
		// hold a clone keep their copy.
		s_registered[tool.name] = tool;
	}

	public static Dictionary<string, Tool> Registered()
	{
		return s_registered;
	}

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
			// Cloned so that changes in the profile never touch the template.
			tool = registered.Clone();
			profile.AddTool(tool);
		}
		// Adding a used tool again makes it alive again.
		tool.state = Tool.STATE_ALIVE;
		return tool;
	}

	public static Tool Get(string name)
	{
		Profile profile = Profiles.current;
		if (profile == null)
		{
			return null;
		}
		return profile.GetTool(name);
	}

	public static bool Have(string name)
	{
		Tool tool = Get(name);
		return tool != null && tool.state == Tool.STATE_ALIVE;
	}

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
