// Stand-in for the Unity engine: Event (the IMGUI event that OnGUI reads from Event.current) and EventType.
namespace UnityEngine
{
	public enum EventType
	{
		KeyDown,
		KeyUp,
		Repaint,
		Layout,
	}

	public sealed class Event
	{
		// The event being handled; set only while OnGUI runs.
		public static Event current { get; set; }

		public EventType type { get; set; }

		public KeyCode keyCode { get; set; }

		public char character { get; set; }
	}
}
