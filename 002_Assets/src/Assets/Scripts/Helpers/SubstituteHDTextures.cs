using UnityEngine;

// On HD devices, textures that have an HD version under Resources/hd/ are used in place of the normal ones.
public static class SubstituteHDTextures
{
	private const string HD_FOLDER = "hd/";

	// The asset at the path, or its HD version on an HD device when there is one.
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

	// Gives the renderers under the target the HD versions of their textures on an HD device.
	public static void SubstituteIfHDDevice(Component target)
	{
		if (!App.isHD)
		{
			return;
		}
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
		{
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
