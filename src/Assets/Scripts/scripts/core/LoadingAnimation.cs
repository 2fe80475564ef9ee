/*
 * Places one shared loading sprite on screen and removes it when the next screen starts. The
 * sprite is built lazily on the first show. It registers once for the "ScreenStarted"
 * notification, whose handler destroys the sprite so the next ShowLoadingAnim builds a fresh one.
 * A position set through animationPos is used once, and only for non-level loads.
 */
using UnityEngine;

public static class LoadingAnimation
{
	private const float Z = -5000f;

	private static Vector2? s_animationPos;
	private static Sprite s_animation;
	private static bool s_observing;

	public static Vector2 animationPos
	{
		set { s_animationPos = value; }
	}

	public static void ShowLoadingAnim(bool levelLoad, bool showAnimation)
	{
		if (!showAnimation)
		{
			return;
		}
		if (!s_observing)
		{
			NotificationCenter.AddObserver("ScreenStarted", OnScreenStarted);
			s_observing = true;
		}
		if (s_animation == null)
		{
			s_animation = Sprite.Create("loading_animation", Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/common/loading"));
			s_animation.HotSpotToCenter();
			s_animation.ignoreMouse = true;
			s_animation.gameObject.layer = LayerMask.NameToLayer("GUI");
		}
		Vector2 position = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		if (!levelLoad && s_animationPos.HasValue)
		{
			position = s_animationPos.Value;
		}
		// Cleared even when it was ignored, so a position set before a level load does not carry
		// over to a later non-level load.
		s_animationPos = null;
		s_animation.transform.position = new Vector3(position.x, position.y, Z);
	}

	private static void OnScreenStarted(Notification notification)
	{
		if (s_animation != null)
		{
			Object.Destroy(s_animation.gameObject);
			s_animation = null;
		}
	}
}
