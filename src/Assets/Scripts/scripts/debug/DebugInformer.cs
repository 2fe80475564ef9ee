using UnityEngine;

public class DebugInformer : MonoBehaviourEx
{
	public static bool s_globalTimerEnabled = true;

	private bool s_debugDraw		 	= false;
	private bool s_logHitTest		 	= false;
	private bool s_playingTimeTest	 	= false;
	
	private float m_currentPlayingTime	= 0;
	private float m_timeToUpdateTimerResult = 0;

	private TextMesh s_mouseCoordsOutput = null;
	private TextMesh s_hitTestList		 = null;
	private TextMesh s_PlayingTime		 = null;
	private ColorPlane s_planeTimerBg	 = null;
	
	private RaycastHit[] m_rayHits = null;

	public RaycastHit[] rayHits 
	{ 
		set
		{
			m_rayHits = value;
			
			s_hitTestList.text = string.Empty;
			foreach (RaycastHit hit in m_rayHits)
			{
				s_hitTestList.text += hit.collider.name + "(" + hit.collider.transform.position.z	+ ")\n";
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
		s_mouseCoordsOutput = mouseCoordsOutputGo.AddComponent<TextMesh>();
		s_mouseCoordsOutput.text = "0, 0";
		s_mouseCoordsOutput.transform.parent = transform;
		s_mouseCoordsOutput.transform.localPosition = new Vector3(0, 0, 1);
		s_mouseCoordsOutput.anchor = TextAnchor.LowerLeft;
		s_mouseCoordsOutput.characterSize = 12;
		MeshRenderer mouseCoordsRenderer = mouseCoordsOutputGo.GetComponent<MeshRenderer>();
		mouseCoordsRenderer.castShadows = false;
		mouseCoordsRenderer.receiveShadows = false;
		mouseCoordsRenderer.material = new Material(s_mouseCoordsOutput.font.material);
		mouseCoordsRenderer.material.color = Color.green;
		mouseCoordsRenderer.enabled = false;

		GameObject hitTestListGo = new GameObject("dbg_hit_test_list");
		s_hitTestList = hitTestListGo.AddComponent<TextMesh>();
		s_hitTestList.text = "0, 0";
		s_hitTestList.transform.parent = transform;
		s_hitTestList.transform.localPosition = new Vector3(0, 0, 1);
		s_hitTestList.anchor = TextAnchor.UpperLeft;
		s_hitTestList.fontStyle = FontStyle.Normal;
		s_hitTestList.characterSize = 12;
		MeshRenderer hitTestListRenderer = hitTestListGo.GetComponent<MeshRenderer>();
		hitTestListRenderer.castShadows = false;
		hitTestListRenderer.receiveShadows = false;
		hitTestListRenderer.material = new Material(s_hitTestList.font.material);
		hitTestListRenderer.material.color = Color.white;
		hitTestListRenderer.enabled = false;

		GameObject playingTimeOutputGo = new GameObject("dbg_playing_time");
		s_PlayingTime = playingTimeOutputGo.AddComponent<TextMesh>();
		s_PlayingTime.text = "0:0:0";
		s_PlayingTime.transform.parent = transform;
		s_PlayingTime.transform.localPosition = new Vector3(App.ScreenWidth / 2f - 100, App.ScreenHeight / 2f - 50, 1); 
		s_PlayingTime.anchor = TextAnchor.UpperRight;
		s_PlayingTime.fontStyle = FontStyle.Normal;
		s_PlayingTime.characterSize = 12;
		MeshRenderer playingTimeRenderer = playingTimeOutputGo.GetComponent<MeshRenderer>();
		playingTimeRenderer.castShadows = false;
		playingTimeRenderer.receiveShadows = false;
		playingTimeRenderer.material = new Material(s_PlayingTime.font.material);
		playingTimeRenderer.material.color = Color.green;
		playingTimeRenderer.enabled = false;

		s_planeTimerBg = ColorPlane.Create("timer_bg", new Vector2(70, 20));
        s_planeTimerBg.transform.parent = s_PlayingTime.transform;
		s_planeTimerBg.transform.localPosition = new Vector3(-30, -10, 1);
		s_planeTimerBg.color = Color.black;
		s_planeTimerBg.opacity = 0.8f;
		s_planeTimerBg.Hide();
	}
	
	private void Start()
	{
		if (App.CHEATS_ENABLED && Profiles.current != null)
		{ 
			m_currentPlayingTime = (float)GameState.Get("playing_time", 0.0f);
			m_timeToUpdateTimerResult = 31; //force to update global timer
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!App.CHEATS_ENABLED)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.F10))
		{
			s_debugDraw = !s_debugDraw;
			s_mouseCoordsOutput.GetComponent<Renderer>().enabled = s_debugDraw;
			s_hitTestList.GetComponent<Renderer>().enabled = s_debugDraw && s_logHitTest;
		}

		if (Input.GetKeyDown(KeyCode.F9))
		{
			s_logHitTest = !s_logHitTest;
			s_hitTestList.GetComponent<Renderer>().enabled = s_debugDraw && s_logHitTest;
		}

		if (Input.GetKeyDown(KeyCode.F7))
		{
			s_playingTimeTest = !s_playingTimeTest;
			s_PlayingTime.GetComponent<Renderer>().enabled = s_playingTimeTest;
            s_planeTimerBg.visible = s_playingTimeTest;
		}
		
		if (s_debugDraw && s_mouseCoordsOutput != null)
		{
			Vector3 mp = App.mousePosition;
			s_mouseCoordsOutput.text = mp.x + ", " + mp.y;

			Vector3 np = s_mouseCoordsOutput.transform.position;
			np.x = mp.x;
			np.y = mp.y;
			s_mouseCoordsOutput.transform.position = np;
			s_hitTestList.transform.position = np;

			s_mouseCoordsOutput.anchor = mp.x + s_mouseCoordsOutput.GetComponent<Renderer>().bounds.size.x > App.ScreenWidth ? TextAnchor.LowerRight : TextAnchor.LowerLeft;
			s_hitTestList.anchor = mp.x + s_hitTestList.GetComponent<Renderer>().bounds.size.x > App.ScreenWidth ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
		}

		m_frames ++;
		float timeNow = Time.realtimeSinceStartup;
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
				int hours   = Mathf.FloorToInt(m_currentPlayingTime / 3600F);
				int minutes = Mathf.FloorToInt((m_currentPlayingTime - hours * 3600F) / 60F);
				int seconds = Mathf.FloorToInt(m_currentPlayingTime - hours * 3600F - minutes * 60F);
				s_PlayingTime.text = hours.ToString()+":"+(minutes < 10 ? "0":string.Empty) + minutes.ToString() + ":" + 
					(seconds < 10 ? "0" : string.Empty) + seconds.ToString(); 
				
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
		if (s_debugDraw && Camera.current.name == "app_root")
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
	private int m_frames = 0;
	private float m_fps = 0;
	private float m_fpsUpdateInterval = 0.5f;
 
	private void OnGUI()
	{ 
		if (s_debugDraw)
		{
			GUILayout.Label("" + m_fps.ToString ("f2"), new GUILayoutOption[0]);
		}
	}
}
