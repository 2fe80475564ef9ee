/*
 * Shows a found tool's picture at screen centre and holds it for SHOW_TIME seconds. It then flies
 * the picture for FLY_TIME seconds to its inventory slot, destroys the temporary screen object and
 * calls onFinish. The steps run as one action sequence on the picture.
 */
using System;
using UnityEngine;

public static class ToolFoundScreen
{
	private const float SHOW_TIME = 1.5f;
	private const float FLY_TIME = 0.5f;
	private const float Z = -5000f;

	public static void Show(FindToolTask task, Action onFinish)
	{
		Tool tool = Tools.Get(task.toolName);
		GameObject screen = new GameObject("tool_found_screen");
		screen.layer = LayerMask.NameToLayer("GUI");

		Sprite picture = Sprite.Create(tool.name, Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx(tool.texturePath));
		picture.gameObject.layer = screen.layer;
		picture.transform.parent = screen.transform;
		picture.HotSpotToCenter();
		picture.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, Z);

		// With no InventoryPanel the target stays the centre, so the picture holds still during
		// the fly step. Otherwise it uses the tool's slot, or a free slot if the tool has none.
		Vector3 target = picture.transform.position;
		InventoryPanel inventory = InventoryPanel.instance;
		if (inventory != null && !inventory.getSlotForTool(tool.name, out target))
		{
			target = inventory.getFreeSlot();
		}
		// Keeps the picture on the same z plane while it flies.
		target.z = Z;

		picture.RunAction(Actions.Sequence.Create(
			Actions.Nop.Create(SHOW_TIME),
			Actions.MoveTo.Create(FLY_TIME, target),
			Actions.CallFunc.Create(() =>
			{
				// Destroying the parent screen object also removes the picture.
				UnityEngine.Object.Destroy(screen);
				if (onFinish != null)
				{
					onFinish();
				}
			})));
	}
}
