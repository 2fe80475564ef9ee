using UnityEngine;

// A frame-animated sprite of a CompositionSequence, with an Animator that moves it and shows it for its life time.
// Its texture is a sheet of frames of the element's size, read left to right from the top row.
public class CompositionElement : Sprite
{
	public static CompositionElement Create(string texturePath)
	{
		string name = texturePath.Substring(texturePath.LastIndexOf('/') + 1);
		CompositionElement element = Create<CompositionElement>(name, null, WebPTexturesCache.GetTextureEx(texturePath));
		element.gameObject.AddComponent<Animator>();
		return element;
	}

	// Lays the frames out in cells of the element's size before laying out the quad.
	public override void Resize()
	{
		Texture tex = texture;
		if (tex != null && width > 0f && height > 0f)
		{
			colsCount = Mathf.Max(1, Mathf.RoundToInt(tex.width / width));
			rowsCount = Mathf.Max(1, Mathf.RoundToInt(tex.height / height));
		}
		base.Resize();
	}
}
