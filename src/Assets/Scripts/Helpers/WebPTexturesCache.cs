/*
 * Caches textures loaded from Resources by path, so repeated requests return the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public static class WebPTexturesCache
{
	private static Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();

	public static Texture GetTextureEx(string resourcePath)
	{
		Texture texture;
		// A cached texture that has been destroyed compares equal to null and is loaded again.
		if (s_textures.TryGetValue(resourcePath, out texture) && texture != null)
		{
			return texture;
		}
		texture = Resources.Load(resourcePath) as Texture;
		// Failed loads are not cached, so a missing path is retried on every call.
		if (texture != null)
		{
			s_textures[resourcePath] = texture;
		}
		return texture;
	}
}
