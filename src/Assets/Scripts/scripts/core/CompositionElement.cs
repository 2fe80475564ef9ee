/*
 * Sprite for composition parts, named after the last path segment and given an Animator.
 */
using UnityEngine;

public class CompositionElement : Sprite
{
	public static CompositionElement Create(string texturePath)
	{
		string name = texturePath.Substring(texturePath.LastIndexOf('/') + 1);
		CompositionElement element = Create<CompositionElement>(name, null, WebPTexturesCache.GetTextureEx(texturePath));
		element.gameObject.AddComponent<Animator>();
		return element;
	}

	public override void Resize()
	{
		Texture tex = texture;
		if (tex != null && width > 0f && height > 0f)
		{
			// Frame grid from texture over frame size: a 512-wide texture with width 128 gives 4
			// columns, never fewer than 1.
			colsCount = Mathf.Max(1, Mathf.RoundToInt(tex.width / width));
			rowsCount = Mathf.Max(1, Mathf.RoundToInt(tex.height / height));
		}
		base.Resize();
	}
}
