// Stand-in for the Unity engine: Event (the IMGUI event that OnGUI reads from Event.current) and EventType.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		DragUpdated = 9,
		DragPerform = 10,
		Ignore = 11,
		Used = 12,
		ValidateCommand = 13,
		ExecuteCommand = 14,
		DragExited = 15,
		ContextClick = 16,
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
