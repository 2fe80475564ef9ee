/*
 * Provides a cheat-only debug overlay. F10 toggles a mouse-position label and crosshair, F9
 * toggles the raycast hit list shown alongside it, and F7 toggles a playing-time clock with a dark
 * backing plane. DoUpdate also measures FPS, which OnGUI shows while debug drawing is on. While a
 * profile is current, DoUpdate accumulates playing time and saves it to GameState under
 * "playing_time". The labels are TextMesh children created in Awake with their renderers off until
 * toggled.
 */
using UnityEngine;

public class DebugInformer : MonoBehaviourEx
{
	/// <summary>
	/// A static switch checked before frame time is added to the clock, so other code can pause the
	/// clock without a reference to this instance.
	/// </summary>
	public static bool s_globalTimerEnabled = true;

	private bool m_debugDraw		 	= false;
	private bool m_logHitTest		 	= false;
	private bool m_playingTimeTest	 	= false;
	
	/// <summary>
	/// Seconds of play, restored from GameState in Start and saved back when the shown seconds
	/// reach a multiple of ten.
	/// </summary>
	private float m_currentPlayingTime	= 0;
	/// <summary>
	/// Seconds since the clock text was last refreshed; the text refreshes once this exceeds 1.
	/// </summary>
	private float m_timeToUpdateTimerResult = 0;

	private TextMesh m_mouseCoordsOutput = null;
	private TextMesh m_hitTestList		 = null;
	private TextMesh m_playingTime		 = null;
	private ColorPlane m_planeTimerBg	 = null;
	
	private RaycastHit[] m_rayHits = null;

	/// <summary>
	/// Setting this rebuilds the hit list text with one line per hit, showing the collider's name
	/// and its world z, in array order.
	/// </summary>
	public RaycastHit[] rayHits 
	{ 
		set
		{
			m_rayHits = value;
			
			m_hitTestList.text = string.Empty;
			foreach (RaycastHit hit in m_rayHits)
			{
				m_hitTestList.text += hit.collider.name + "(" + hit.collider.transform.position.z	+ ")\n";
			}
		}
		get
		{
			return m_rayHits;
		}
	}
	
	private void Awake()
	{
		GameObject mouseCoordsOutputGo = new GameObject("dbg_mouse_coords");
		m_mouseCoordsOutput = mouseCoordsOutputGo.AddComponent<TextMesh>();
		m_mouseCoordsOutput.text = "0, 0";
		m_mouseCoordsOutput.transform.parent = transform;
		m_mouseCoordsOutput.transform.localPosition = new Vector3(0, 0, 1);
		m_mouseCoordsOutput.anchor = TextAnchor.LowerLeft;
		m_mouseCoordsOutput.characterSize = 12;
		MeshRenderer mouseCoordsRenderer = mouseCoordsOutputGo.GetComponent<MeshRenderer>();
		mouseCoordsRenderer.castShadows = false;
		mouseCoordsRenderer.receiveShadows = false;
		// Each label gets its own material copy, so its color can be set without changing the
		// font's shared material.
		mouseCoordsRenderer.material = new Material(m_mouseCoordsOutput.font.material);
		mouseCoordsRenderer.material.color = Color.green;
		mouseCoordsRenderer.enabled = false;

		GameObject hitTestListGo = new GameObject("dbg_hit_test_list");
		m_hitTestList = hitTestListGo.AddComponent<TextMesh>();
		m_hitTestList.text = "0, 0";
		m_hitTestList.transform.parent = transform;
		m_hitTestList.transform.localPosition = new Vector3(0, 0, 1);
		m_hitTestList.anchor = TextAnchor.UpperLeft;
		m_hitTestList.fontStyle = FontStyle.Normal;
		m_hitTestList.characterSize = 12;
		MeshRenderer hitTestListRenderer = hitTestListGo.GetComponent<MeshRenderer>();
		hitTestListRenderer.castShadows = false;
		hitTestListRenderer.receiveShadows = false;
		hitTestListRenderer.material = new Material(m_hitTestList.font.material);
		hitTestListRenderer.material.color = Color.white;
		hitTestListRenderer.enabled = false;

		GameObject playingTimeOutputGo = new GameObject("dbg_playing_time");
		m_playingTime = playingTimeOutputGo.AddComponent<TextMesh>();
		m_playingTime.text = "0:0:0";
		m_playingTime.transform.parent = transform;
		m_playingTime.transform.localPosition = new Vector3(App.ScreenWidth / 2f - 100, App.ScreenHeight / 2f - 50, 1); 
		m_playingTime.anchor = TextAnchor.UpperRight;
		m_playingTime.fontStyle = FontStyle.Normal;
		m_playingTime.characterSize = 12;
		MeshRenderer playingTimeRenderer = playingTimeOutputGo.GetComponent<MeshRenderer>();
		playingTimeRenderer.castShadows = false;
		playingTimeRenderer.receiveShadows = false;
		playingTimeRenderer.material = new Material(m_playingTime.font.material);
		playingTimeRenderer.material.color = Color.green;
		playingTimeRenderer.enabled = false;

		// A 70 by 20 plane parented to the clock label, kept hidden until F7 is pressed.
		m_planeTimerBg = ColorPlane.Create("timer_bg", new Vector2(70, 20));
        m_planeTimerBg.transform.parent = m_playingTime.transform;
		m_planeTimerBg.transform.localPosition = new Vector3(-30, -10, 1);
		m_planeTimerBg.color = Color.black;
		m_planeTimerBg.opacity = 0.8f;
		m_planeTimerBg.Hide();
	}
	
	private void Start()
	{
		if (App.CHEATS_ENABLED && Profiles.current != null)
		{ 
			// 31 is above the 1-second refresh threshold, so the very first update redraws the
			// clock text.
			m_currentPlayingTime = (float)GameState.Get("playing_time", 0.0f);
			m_timeToUpdateTimerResult = 31; //force to update global timer
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		// Returning here also stops the FPS count and the playing-time accumulation while cheats
		// are off.
		if (!App.CHEATS_ENABLED)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.F10))
		{
			m_debugDraw = !m_debugDraw;
			m_mouseCoordsOutput.GetComponent<Renderer>().enabled = m_debugDraw;
			// The hit list is visible only while both the F10 and F9 toggles are on.
			m_hitTestList.GetComponent<Renderer>().enabled = m_debugDraw && m_logHitTest;
		}

		if (Input.GetKeyDown(KeyCode.F9))
		{
			m_logHitTest = !m_logHitTest;
			m_hitTestList.GetComponent<Renderer>().enabled = m_debugDraw && m_logHitTest;
		}

		if (Input.GetKeyDown(KeyCode.F7))
		{
			m_playingTimeTest = !m_playingTimeTest;
			m_playingTime.GetComponent<Renderer>().enabled = m_playingTimeTest;
            m_planeTimerBg.visible = m_playingTimeTest;
		}
		
		if (m_debugDraw && m_mouseCoordsOutput != null)
		{
			Vector3 mp = App.mousePosition;
			m_mouseCoordsOutput.text = mp.x + ", " + mp.y;

			Vector3 np = m_mouseCoordsOutput.transform.position;
			np.x = mp.x;
			np.y = mp.y;
			m_mouseCoordsOutput.transform.position = np;
			m_hitTestList.transform.position = np;

			// The anchor flips to the right side when the label would extend past App.ScreenWidth,
			// keeping the text on screen.
			m_mouseCoordsOutput.anchor = mp.x + m_mouseCoordsOutput.GetComponent<Renderer>().bounds.size.x > App.ScreenWidth ? TextAnchor.LowerRight : TextAnchor.LowerLeft;
			m_hitTestList.anchor = mp.x + m_hitTestList.GetComponent<Renderer>().bounds.size.x > App.ScreenWidth ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
		}

		m_frames ++;
		float timeNow = Time.realtimeSinceStartup;
		// FPS is averaged over at least 0.5 s of real time; for example, 31 frames in 0.52 s gives
		// about 59.6. realtimeSinceStartup is not affected by timeScale.
		if( timeNow > m_lastFpsInterval + m_fpsUpdateInterval)
		{
			m_fps = m_frames / ( timeNow - m_lastFpsInterval );
			m_frames = 0;
			m_lastFpsInterval = timeNow;
		}

		if (Profiles.current != null)
		{
			if (s_globalTimerEnabled)
			{
				m_currentPlayingTime += timeDelta;
			}

			m_timeToUpdateTimerResult += timeDelta;
			if (m_timeToUpdateTimerResult > 1.0f)
			{
				// For example, 3725 s gives 1 hour, 2 minutes and 5 seconds, displayed as
				// "1:02:05".
				int hours   = Mathf.FloorToInt(m_currentPlayingTime / 3600F);
				int minutes = Mathf.FloorToInt((m_currentPlayingTime - hours * 3600F) / 60F);
				int seconds = Mathf.FloorToInt(m_currentPlayingTime - hours * 3600F - minutes * 60F);
				m_playingTime.text = hours.ToString()+":"+(minutes < 10 ? "0":string.Empty) + minutes.ToString() + ":" + 
					(seconds < 10 ? "0" : string.Empty) + seconds.ToString(); 
				
				// The clock text is refreshed roughly once per second, so this save runs about
				// every ten seconds. If the key is missing from GameState, the clock restarts at 0
				// instead of writing the old total.
				if (seconds % 10 == 0)
				{
					if (GameState.Has("playing_time"))
					{
						GameState.Set("playing_time", m_currentPlayingTime);
					}
					else
					{
						m_currentPlayingTime = 0;
						GameState.Set("playing_time", 0.0f);
					}
				}
				
				m_timeToUpdateTimerResult = 0;
			}
		}
	}

	private void OnRenderObject()
	{
		// The crosshair is drawn only while the camera named "app_root" renders, so it appears in
		// that camera's image alone.
		if (m_debugDraw && Camera.current.name == "app_root")
		{
			Vector3 mp = App.mousePosition;	 
			DrawingUtilities.DrawLine(new Vector2(mp.x ,0), new Vector2(mp.x , App.ScreenHeight), Color.green);
			DrawingUtilities.DrawLine(new Vector2(0 ,mp.y), new Vector2(App.ScreenWidth , mp.y), Color.green);
		}
	}

	///////////////////////////////////////////////////////
	// FPS
	///////////////////////////////////////////////////////
	
	private float m_lastFpsInterval;
	/// <summary>
	/// m_lastFpsInterval starts at 0, so the first FPS estimate covers the whole time since
	/// startup.
	/// </summary>
	private int m_frames = 0;
	private float m_fps = 0;
	private float m_fpsUpdateInterval = 0.5f;
 
	private void OnGUI()
	{ 
		if (m_debugDraw)
		{
			GUILayout.Label("" + m_fps.ToString ("f2"), new GUILayoutOption[0]);
		}
	}
}
