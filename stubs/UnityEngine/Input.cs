// Stand-in for the Unity engine: Input (mouse, keys, typed text; no touches), fed by Engine's input API; Touch, TouchPhase.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector3 s_mousePosition;
		static bool[] s_button = new bool[3];
		static bool[] s_buttonDown = new bool[3];
		static bool[] s_buttonUp = new bool[3];
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
		static string s_inputString = string.Empty;
		// Key events waiting for this frame's OnGUI.
		internal static List<Event> s_events = new List<Event>();

		// In screen pixels, (0,0) at the bottom left.
		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < 3 && s_button[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && s_buttonDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && s_buttonUp[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_keysUp.Contains(key);
		}

		// Characters typed in this frame ('\b' for Backspace, '\n' for Return).
		public static string inputString
		{
			get { return s_inputString; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool multiTouchEnabled { get; set; } = true;

		internal static void PressButton(int button)
		{
			s_button[button] = true;
			s_buttonDown[button] = true;
		}

		internal static void ReleaseButton(int button)
		{
			s_button[button] = false;
			s_buttonUp[button] = true;
		}

		internal static void PressKey(KeyCode key)
		{
			s_keys.Add(key);
			s_keysDown.Add(key);
			s_events.Add(new Event { type = EventType.KeyDown, keyCode = key });
			if (key == KeyCode.Backspace)
				s_inputString += "\b";
			else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
				s_inputString += "\n";
		}

		internal static void ReleaseKey(KeyCode key)
		{
			s_keys.Remove(key);
			s_keysUp.Add(key);
			s_events.Add(new Event { type = EventType.KeyUp, keyCode = key });
		}

		internal static void TypeText(string text)
		{
			s_inputString += text;
			foreach (char c in text)
				s_events.Add(new Event { type = EventType.KeyDown, character = c });
		}

		// End of frame: Down/Up flags, typed text and key events last one frame.
		internal static void EndFrame()
		{
			Array.Clear(s_buttonDown, 0, 3);
			Array.Clear(s_buttonUp, 0, 3);
			s_keysDown.Clear();
			s_keysUp.Clear();
			s_inputString = string.Empty;
			s_events.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			Array.Clear(s_button, 0, 3);
			s_keys.Clear();
			s_mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
