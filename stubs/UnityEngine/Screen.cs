// Stand-in for the Unity engine: Screen (a 1920x1080 view), Resolution and Cursor.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		// The view stays 1920x1080 (nothing is drawn, and input comes in these pixels); SetResolution keeps only fullscreen.
		public static int width
		{
			get { return 1920; }
		}

		public static int height
		{
			get { return 1080; }
		}

		public static bool fullScreen { get; set; } = true;

		// The desktop's resolution.
		public static Resolution currentResolution
		{
			get { return new Resolution { width = 1920, height = 1080 }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			fullScreen = true;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}
}
