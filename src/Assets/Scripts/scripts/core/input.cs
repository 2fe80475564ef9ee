/*
 * Wraps UnityEngine.Input and adds tap, multi-tap and pinch detection. Touch positions are
 * converted from screen pixels to app coordinates by the ratio of App.ScreenWidth to Screen.width,
 * and likewise for height. The manual RepeatedTap overload keeps per-finger tap timing and counts
 * in s_touchesInfo, and ZoomGestur keeps the two-finger start distance in s_startDelta. Both
 * depend on seeing each Began phase, so they must be polled every frame. The mouse and key methods
 * pass straight through to Unity.
 */
using UnityEngine;

public static class Input 
{
	private const float MAX_TIME_BETWEEN_TAPS			= 0.4f;
	private const int MAX_FINGER_COUNT				  = 10;
	private const float MAX_TAP_REPEATED_DISTANCE	   = 50.0f;
	private const float PINCH_SPEED					 = 0.0011f;

	private static readonly float m_distanceFactor = 1;
	private static readonly float DISTANCE_BETWEEN_MULTY_TAPS = 150.0f;

	static Input()
	{
		// The factor converts app units to screen pixels and is applied to the multi-tap distance.
		m_distanceFactor = UnityEngine.Screen.width/App.ScreenWidth;
		DISTANCE_BETWEEN_MULTY_TAPS *= m_distanceFactor; 
	}

	/// <summary>
	/// Per-finger record of the last counted tap: when and where it happened, and how many quick
	/// taps have chained so far.
	/// </summary>
	private struct TouchInfo
	{
		private float time; 
		public  int tapIterationNumber; 
		public	Vector2 position;

		/// <summary>
		/// Seconds since the last AssignTap.
		/// </summary>
		public float deltaTime { get { return Time.time - time; } } 

		public void AssignTap(Vector2 tapPosition)
		{
			time = Time.time;
			position = tapPosition;
		}
	}
	
	private static TouchInfo[] s_touchesInfo = new TouchInfo[MAX_FINGER_COUNT]; 

	// in pixel
	public static Vector3 mousePosition 
	{
		get
		{
			return UnityEngine.Input.mousePosition;
		}
	}

	// in app coordinats
	public static Vector2[] touchPositions
	{
		get
		{
			// For example, an app width of 1024 on a 2048-pixel-wide screen gives a scale of 0.5,
			// so a touch at x 600 is reported as 300.
			Vector2 appScale = new Vector2((float)App.ScreenWidth / (float)UnityEngine.Screen.width, (float)App.ScreenHeight / (float)UnityEngine.Screen.height);
			Vector2[] pos = new Vector2[UnityEngine.Input.touches.Length];

			for (int i = 0; i < UnityEngine.Input.touches.Length; i ++)
			{
				pos[i] = UnityEngine.Input.touches[i].position;
				pos[i].Scale(appScale);
			}
			return  pos;
		}
	}
	
	// in app coordinats
	public static Vector2[] touchDeltaPositions
	{
		get
		{
			Vector2 appScale = new Vector2((float)App.ScreenWidth / (float)UnityEngine.Screen.width, (float)App.ScreenHeight / (float)UnityEngine.Screen.height); 
			Vector2[] pos = new Vector2[UnityEngine.Input.touches.Length];
				
			for (int i = 0; i < UnityEngine.Input.touches.Length; i ++)
			{   
				pos[i] = UnityEngine.Input.touches[i].deltaPosition;
				pos[i].Scale(appScale);
			}
			return  pos;
		}
	}

	public static bool GetMouseButtonDown(int state)
	{
		return UnityEngine.Input.GetMouseButtonDown(state);
	}
	
	public static bool GetMouseButtonUp(int state)
	{
		return UnityEngine.Input.GetMouseButtonUp(state);
	}
	
	public static bool GetMouseButton(int state)
	{
		return UnityEngine.Input.GetMouseButton(state);
	}
	
	public static bool GetKeyDown(KeyCode keyCode)
	{
		return UnityEngine.Input.GetKeyDown(keyCode);
	}
	
	public static bool GetKeyUp(KeyCode keyCode)
	{
		return UnityEngine.Input.GetKeyUp(keyCode);
	}
	
	/// <summary>
	/// Checks only the first touch, and only on the frame its phase is Began.
	/// </summary>
	public static bool Tap()
	{
		if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches[0].phase == TouchPhase.Began)
		{ 
			return true;
		}
		return false;
	}
	
	public static bool TapBegan()
	{
		return Tap();
	}
	
	public static bool TapEnded()
	{
		if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches[0].phase == TouchPhase.Ended)
		{ 
			return true;
		}
		return false;
	}

	/// <summary>
	/// A Began within 0.4 s of the stored tap, and within 50 app units when checkDeltaPosition is
	/// set, extends the chain. Once tapIterationCount - 1 follow-ups have chained, it returns true
	/// and resets. A slow or distant tap resets the chain to 0. For example, with a count of 2, a
	/// second tap 0.3 s after the first raises the chain to 1, which returns true. A count of 1
	/// returns true without recording the tap.
	/// </summary>
	public static bool RepeatedTap(int fingerIndex, int tapIterationCount, bool checkDeltaPosition)
	{ 
		bool result = false; 	
		fingerIndex = Mathf.Clamp(fingerIndex, 0, MAX_FINGER_COUNT);

		if (UnityEngine.Input.touchCount > fingerIndex && 
			UnityEngine.Input.touches[fingerIndex].phase == TouchPhase.Began)
		{  
			if (tapIterationCount == 1) 
			{ 
				return true;
			}
			else 
			{
				if (s_touchesInfo[fingerIndex].deltaTime < MAX_TIME_BETWEEN_TAPS)
				{  
					if (!checkDeltaPosition || (s_touchesInfo[fingerIndex].position - touchPositions[fingerIndex]).magnitude < MAX_TAP_REPEATED_DISTANCE)
					{ 
						if (++s_touchesInfo[fingerIndex].tapIterationNumber == tapIterationCount - 1)
						{ 
							s_touchesInfo[fingerIndex].tapIterationNumber = 0;
							result = true; 
						}
					}else{
						s_touchesInfo[fingerIndex].tapIterationNumber = 0; 
					}
				}else{
					s_touchesInfo[fingerIndex].tapIterationNumber = 0; 
				}
				s_touchesInfo[fingerIndex].AssignTap(touchPositions[fingerIndex]);
			}
		}
		return result;
	} 

	/// <summary>
	/// Relies on Unity's own tapCount for the touch at fingerIndex instead of the timing state
	/// above.
	/// </summary>
	public static bool RepeatedTap(int fingerIndex, int tapIterationCount )
	{
		if ( fingerIndex < UnityEngine.Input.touchCount )
		{
			return UnityEngine.Input.touches[fingerIndex].tapCount == tapIterationCount;
		}
		return false;
	}

	public static bool RepeatedTap (int tapIterationCount)
	{
		return RepeatedTap(0, tapIterationCount);
	}

	public static bool DoubleTap()
	{
		return RepeatedTap(0, 2);
	}

	public static bool TripleTap()
	{
		return RepeatedTap(0, 3);
	}

	/// <summary>
	/// Requires exactly fingerCount touches, at least one of them in Began. If deletaBetweenFingers
	/// is not -1, each consecutive pair of touches must also be no farther apart than that value in
	/// screen pixels. The tap count is then read from the last finger.
	/// </summary>
	public static bool MultiTap(int fingerCount, int tapIterationCount, float deletaBetweenFingers = -1)
	{
		if (UnityEngine.Input.touchCount == fingerCount)
		{  
			bool touchBeginPhase = false;
			foreach (Touch touch in UnityEngine.Input.touches)
			{
				if (touch.phase == TouchPhase.Began) 
				{
					touchBeginPhase = true;
					if (deletaBetweenFingers != -1 && UnityEngine.Input.touchCount > 1)
					{ 
						for (int i = 1; i < UnityEngine.Input.touchCount; i ++)
						{
							if ((UnityEngine.Input.touches[i - 1].position - UnityEngine.Input.touches[i].position).magnitude > deletaBetweenFingers)
							{
								touchBeginPhase = false;
								break;
							}
						}
					}
					break;
				}
			}
			if (touchBeginPhase && RepeatedTap(fingerCount - 1, tapIterationCount)) 
			{	
				return true;
			}
		}
		return false;
	}
	
	public static bool TwoDoubleTap()
	{
		return MultiTap(2, 2, -1);
	}

	public static bool TwoTripleTap()
	{
		return MultiTap(2, 3, -1);
	}

	private static float s_startDelta = -1;

	/// <summary>
	/// Outputs the distance between the two touches in app units; returns false unless exactly two
	/// touches are down.
	/// </summary>
	private static bool ZoomGesturDelta(out float delta)
	{
		delta = 0;
		if (UnityEngine.Input.touchCount == 2)
		{
			delta = (touchPositions[0] - touchPositions[1]).magnitude; 
			return true;
		}
		return false;         
	}

	public static bool ZoomGestur(out float factor)
	{
		float delta;
		return ZoomGestur(out factor, out delta);
	}

	/// <summary>
	/// The frame either finger begins stores the current distance as the start. Later frames return
	/// true only once the distance has moved more than 10 units from that start. The zero point is
	/// shifted 10 units toward the movement, so the factor starts near 1. For example, start 200
	/// and now 250 give a zero point of 210 and a factor of 1 + 40 × 0.0011 = 1.044. The factor is
	/// relative to the gesture's start, and delta is output even when the method returns false.
	/// </summary>
	public static bool ZoomGestur(out float factor, out float delta)
	{
		delta = 0;
		factor = 1;
		if (ZoomGesturDelta(out delta))
		{
			if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || 
				UnityEngine.Input.touches[1].phase == TouchPhase.Began)
			{
				s_startDelta = delta; 
			}else{
				if (s_startDelta != -1)
				{
				 	if (s_startDelta == 0)
					{
						throw new System.Exception("ZoomGestur must called in update function.");
					}
				 	if (Mathf.Abs(delta - s_startDelta) > 10) 
					{  
						const int FALL_OFF = 10;
						float zeroPoint = s_startDelta;
						if (delta - s_startDelta < 0)
						{
							zeroPoint -= FALL_OFF;
						}else{
							zeroPoint += FALL_OFF;
						}
						factor = 1.0f + (delta - zeroPoint) * PINCH_SPEED;
						return true; 
					}
				}
			}
		}else if (UnityEngine.Input.touchCount < 2)
		{
			// Lifting to fewer than two fingers clears the start, so the next pinch must begin
			// again.
			s_startDelta = -1;
		} 
		return false;
	}
}
