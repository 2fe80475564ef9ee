// Stand-in for the Unity engine: the immediate-mode GUI (GUILayout, GUILayoutOption); nothing is drawn.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}
	}
}
