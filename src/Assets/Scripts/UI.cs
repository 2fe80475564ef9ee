/*
 * Holds the fixed design view size, 1024 by 768 unless changed, and derives its edges from it:
 * centered horizontally on the real screen, and spanning 0 to the view height vertically.
 */
using UnityEngine;

public static class UI
{
	private static bool m_wide = false;
	
	public static Point viewSize { get; set; }
	
	public static float viewSizeAspect {
		get { return (float)viewSize.x / (float)viewSize.y; }
	}
	
	public static bool needOptimizeGraphics {get; set;}
	
	static UI()
	{
		viewSize = new Point(1024, 768);
		needOptimizeGraphics = false;
	}
	
	public static bool wide {
		get { return m_wide; }
		set { m_wide = value; }
	}
	/// <summary>
	/// For example, on a 1280-wide screen leftSide is (1280 - 1024) / 2 = 128 and rightSide is
	/// 1152.
	/// </summary>
	public static float leftSide {
		get { return (float)(App.ScreenWidth  - viewSize.x) / 2; }
	}
	public static float rightSide {
		get { return (float)(App.ScreenWidth  + viewSize.x) / 2; }
	}
	public static float bottomSide {
		get { return 0; }
	}
	public static float topSide {
		get { return viewSize.y; }
	}
	
	public static Vector2 middle {
		get { return new Vector2((float)App.ScreenWidth / 2f, (float)App.ScreenHeight / 2f); }
	}
}
