// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUILayoutOption); nothing is drawn, nothing is clicked.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}
	}

	public static class GUI
	{
		public static void Label(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}
	}
}
