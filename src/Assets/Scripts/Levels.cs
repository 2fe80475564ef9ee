/*
 * Maps level names to Unity scene paths, building the single-entry dictionary lazily on the first
 * List call.
 */
using System.Collections.Generic;

public static class Levels
{
	private static Dictionary<string, string> s_levelsList = null;

	private static void Create()
	{
		s_levelsList = new Dictionary<string, string>
		{
			{ "scene_pairs", "Assets/scenes/scene_pairs/scene_pairs.unity" }
		};
	}

	public static Dictionary<string, string> List()
	{
		if (s_levelsList == null)
		{
			Create();
		}
		return s_levelsList;
	}
}
