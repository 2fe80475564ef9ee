// Stand-in for the Unity engine: Gizmos and GL, the editor's and the immediate-mode drawing (nothing is drawn).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}
}
