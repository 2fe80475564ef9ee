// Stand-in for the Unity engine: SystemInfo.
namespace UnityEngine
{
	public static class SystemInfo
	{
		// An OpenGL device (the game offsets textures by half a pixel only on Direct3D).
		public static string graphicsDeviceVersion
		{
			get { return "OpenGL 4.5 (stand-in)"; }
		}
	}
}
