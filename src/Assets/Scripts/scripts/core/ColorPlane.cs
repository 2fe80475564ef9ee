/*
 * A white, untextured plane of a given size with its hot spot at the centre; geometry is set
 * before the mesh is built.
 */
using UnityEngine;

public class ColorPlane : SpriteBase
{
	public static ColorPlane Create(string name, Vector2 size)
	{
		GameObject obj = new GameObject(name);
		ColorPlane plane = obj.AddComponent<ColorPlane>();
		plane.hotSpot = size / 2f;
		plane.Init(size);
		return plane;
	}

	public void Init(Vector2 size)
	{
		SetGeometry(size.x, size.y, hotSpot);
		Material mat = new Material(Shader.Find(Sprite.DEFAULT_SHADER));
		mat.color = Color.white;
		Build(mat);
	}
}
