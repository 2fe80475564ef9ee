/*
 * On HD devices, loads assets from the hd/ resource folder first and falls back to the plain path.
 * It also swaps the main textures of a component's renderers for hd/ textures with the same names.
 */
using UnityEngine;

public static class SubstituteHDTextures
{
	private const string HD_FOLDER = "hd/";

	public static Object ResourcesLoad(string path)
	{
		if (App.isHD)
		{
			Object hdAsset = Resources.Load(HD_FOLDER + path);
			if (hdAsset != null)
			{
				return hdAsset;
			}
		}
		return Resources.Load(path);
	}

	public static void SubstituteIfHDDevice(Component target)
	{
		if (!App.isHD)
		{
			return;
		}
		// The true argument includes inactive children.
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
			// The shared material is changed, so every renderer using it gets the HD texture.
			Material material = renderer.sharedMaterial;
			if (material == null || material.mainTexture == null)
			{
				continue;
			}
			Texture hdTexture = Resources.Load(HD_FOLDER + material.mainTexture.name) as Texture;
			if (hdTexture != null)
			{
				material.mainTexture = hdTexture;
			}
		}
	}
}
