/*
 * A Screen subclass with a parameterless constructor, a static Show entry point taking an image
 * and finish callback, and a static delay field.
 */
using UnityEngine;
using System;

public class ImageScreen : Screen
{
	public ImageScreen(){}
	
	public static void Show (Sprite image, Action<ImageScreen> onFinishCallback)
	{
	}
	
	static float m_showDelay = -1f;
}
