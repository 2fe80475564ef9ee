using UnityEngine;

// A plain coloured quad (fades, input blockers, margins); white until given a colour.
public class ColorPlane : SpriteBase
{
	// A plane of the given size centred on its position.
	public static ColorPlane Create(string name, Vector2 size)
	{
		GameObject obj = new GameObject(name);
		ColorPlane plane = obj.AddComponent<ColorPlane>();
		plane.hotSpot = size / 2f;
		plane.Init(size);
		return plane;
	}

	// Builds the quad at that size around the hot spot already set.
	public void Init(Vector2 size)
	{
		SetGeometry(size.x, size.y, hotSpot);
		Material mat = new Material(Shader.Find(Sprite.DEFAULT_SHADER));
		mat.color = Color.white;
		Build(mat);
	}
}
