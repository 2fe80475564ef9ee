// Stand-in for the Unity engine: Input (mouse and keys; typed text reaches OnGUI as events; no touches), fed by Engine's input API; Touch, TouchPhase.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only two of Unity's five phases: Moved, Stationary and Canceled are absent, and Ended is
	/// numbered 1 here, not 3 as in Unity.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Ended,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Vector3 s_mousePosition;
		static bool[] s_button = new bool[3];
		static bool[] s_buttonDown = new bool[3];
		static bool[] s_buttonUp = new bool[3];
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();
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

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_keysUp.Contains(key);
		}

		/// <summary>
		/// Fixed at zero even while the mouse is used; Unity counts the screen's current touches on
		/// touch devices.
		/// </summary>
		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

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
			s_keysDown.Add(key);
			s_events.Add(new Event { type = EventType.KeyDown, keyCode = key });
		}

		internal static void ReleaseKey(KeyCode key)
		{
			s_keysUp.Add(key);
			s_events.Add(new Event { type = EventType.KeyUp, keyCode = key });
		}

		internal static void TypeText(string text)
		{
			foreach (char c in text)
				s_events.Add(new Event { type = EventType.KeyDown, character = c });
		}

		// End of frame: Down/Up flags and key events last one frame.
		internal static void EndFrame()
		{
			Array.Clear(s_buttonDown, 0, 3);
			Array.Clear(s_buttonUp, 0, 3);
			s_keysDown.Clear();
			s_keysUp.Clear();
			s_events.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			Array.Clear(s_button, 0, 3);
			s_mousePosition = Vector3.zero;
		}
	}
}
