/*
 * Plays a movie texture as a full-screen Sprite with a skip button and optional subtitles. While
 * it plays, the in-game panel is hidden and music and internoise are stopped, then both are
 * restored afterwards. The public Create loads the movie file and wraps it in a Sprite. The
 * private Create attaches this component to that sprite's GameObject and builds the skip button.
 * Play hides the game UI and starts a timer for the movie's duration. Both that timer and the skip
 * button end in StopAndHide, which restores the UI and audio and runs m_onFinish, and then in
 * Destroy.
 */
using System;
using System.IO;
using UnityEngine;

public class StandaloneMovie : Movie
{
	private Timer m_timerFinish;
	private Button m_buttonSkip;

    private Sprite m_videoMovie;

    private TextMesh m_subtitleTextShadow;
    private TextMesh m_subtitleTextObject;

    /// <summary>
    /// Static, so a single saved music/internoise pair is shared by all StandaloneMovie instances.
    /// HideGUI fills these fields and ShowGUI reads them.
    /// </summary>
    static string m_currentMusicName = string.Empty;
    static string m_currentInternoiseName = string.Empty;

    /// <summary>
    /// An x of -1 means "centre horizontally". CreateSubtitleText replaces it with UI.middle.x.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(-1, 25, -5100);
    protected Color m_subtitleColor = Color.white;

    private float m_subtitleFontSize = 20;
    protected Font m_subtitleFont;
    private float m_movieDuration;

    /// <summary>
    /// Besides the button, this sets the subtitle position, font and size (11 on wide layouts, 9
    /// otherwise). It must therefore run before LoadSubtitles, which the Create overloads
    /// guarantee.
    /// </summary>
    void AddSkipButton()
    {
        TextButton skipButton = TextButton.Create("button_skip", Shader.Find("vexillum/Sprites/Normal"),
                           WebPTexturesCache.GetTextureEx("gui/common/button_skip"), new Vector2(270, 75));
        skipButton.transform.parent = m_videoMovie.transform;
        // Places the button 145 units left of the right edge and 50 below the top of the view.
        skipButton.transform.localPosition = new Vector3(UI.rightSide - 145, UI.viewSize.y-50, -5100);
        skipButton.MouseEnterSound         = "common/button_enter";
        skipButton.MouseClickSound         = "common/button_click";
        
        skipButton.m_text.transform.localPosition = new Vector3(0, 2, 1);
        skipButton.m_text.characterSize            = 12;
        skipButton.m_text.font                    = Resources.Load("gui/font/nrkis") as Font;
        Color tempColor = Color.white;
        if(skipButton.m_text.GetComponent<Renderer>().sharedMaterial != null) 
            tempColor = skipButton.m_text.GetComponent<Renderer>().sharedMaterial.color;
        // A TextMesh draws with its font's material, so the material is swapped for the font's and
        // the earlier colour (white if there was none) is copied onto it.
        skipButton.m_text.GetComponent<Renderer>().sharedMaterial = skipButton.m_text.font.material;
        skipButton.m_text.GetComponent<Renderer>().sharedMaterial.color = tempColor;
        skipButton.m_text.text                    = Localization.GetString("skip_button");

        // Byte colour components are divided by 255 into Unity's 0–1 range; for example, 192/255 ≈
        // 0.753.
        skipButton.m_defaultColor                    = new Color(192/255f, 195/255f, 157/255f, 1);
        
        skipButton.m_overColor                        = new Color(227/255f, 229/255f, 202/255f, 1);
        
        skipButton.m_pressedColor                    = new Color(115/255f, 117/255f, 95/255f, 1);
        
        skipButton.m_disableColor                    = new Color(115/255f, 117/255f, 95/255f, 1);
                
        skipButton.m_text.GetComponent<Renderer>().sharedMaterial.color    = skipButton.m_defaultColor;

        skipButton.alignHeight = skipButton.height;
        skipButton.alignWidth = skipButton.width-10;
        skipButton.Autoalign();
        
        m_subtitleTextPos = new Vector3(UI.middle.x, 45, -5100);
        m_subtitleFont = Resources.Load("gui/font/nrkis") as Font;
        m_subtitleFontSize = UI.wide ? 11 : 9;
        m_buttonSkip = skipButton;
    }

    private static void LoadVideoExternal(ref bool loadExternal)
    {
        loadExternal = true;
    }

	/// <summary>
	/// Saves which music and internoise are playing before stopping them, so ShowGUI can restart
	/// them. Both names are cleared first, so a previous movie's audio is not replayed.
	/// </summary>
	void HideGUI()
	{
        IngamePanel.HideDynamically();
        IngamePanel.MovieFadeIn();
		
		if (IngamePanel.instance != null)
			IngamePanel.instance.HideHint();

        m_currentMusicName = string.Empty;
        m_currentInternoiseName = string.Empty;

        if(AudioSystem.Instance != null)
        {
            if (AudioSystem.Instance.currentMusic != null)
            {
                m_currentMusicName = AudioSystem.Instance.currentMusic.name;
            }

            if(AudioSystem.Instance.currentInternoise != null)
            {
                // Stores the clip name from its eighth character on; this is the form later passed
                // to PlayInternoise.
                m_currentInternoiseName = AudioSystem.Instance.currentInternoise.name.Substring(7);
                Debug.Log("currentInternoise" + m_currentInternoiseName);
            }
        }

        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
	}

    void ShowGUI()
	{
        IngamePanel.ShowDynamically();
        IngamePanel.MovieFadeOut();

        // Only audio that was actually playing before the movie is restarted.
        if (m_currentMusicName != string.Empty)
        {
            AudioSystem.PlayMusic(m_currentMusicName, AudioSystem.m_musicRandomList);
        }

        if (m_currentInternoiseName != string.Empty)
        {
            Debug.Log("starting internoise " + m_currentInternoiseName);
            AudioSystem.PlayInternoise(m_currentInternoiseName);
        }
	}

    /// <summary>
    /// Ends playback and restores the UI and audio, but unlike the timer and skip paths it does not
    /// call Destroy.
    /// </summary>
    public override void Stop()
    {
        m_isPlaying = false;

        StopAndHide();
    }

    private TextMesh CreateSubtitleText(bool isShadow = false)
    {
        if(m_subtitleTextPos.x == -1)
        {
            m_subtitleTextPos.x = UI.middle.x;
        }

        GameObject textObject = new GameObject();
        textObject.name = isShadow ? "Subtitle shadow" : "Subtitle text";

        TextMesh result = textObject.AddComponent<TextMesh>();
        result.transform.parent = transform;
        // The shadow copy is offset 3 units right, 3 down and 1 along z. For example, (500, 45,
        // -5100) gives (503, 42, -5099). Unlike MovieScreen, this uses a local position.
        result.transform.localPosition = isShadow ? new Vector3(m_subtitleTextPos.x+3, m_subtitleTextPos.y-3, m_subtitleTextPos.z+1) : m_subtitleTextPos;
        
        MeshRenderer mr = textObject.GetComponent<MeshRenderer>();
        mr.castShadows    = false;
        mr.receiveShadows = false;

        if (m_subtitleFont != null)
        {
            result.font = m_subtitleFont;
        }
        mr.material                    = result.font.material;
        result.characterSize        = m_subtitleFontSize;
        result.anchor                = TextAnchor.MiddleCenter;
        result.alignment            = TextAlignment.Center;
        mr.material.color            = isShadow ? Color.black : m_subtitleColor;

        return result;
    }

    /// <summary>
    /// The shadow is optional, while the main text object must already exist. Both are wrapped to
    /// the view width minus 100.
    /// </summary>
    public override void SetSubtitles(string text)
    {
        if(m_subtitleTextShadow != null)
        {
            m_subtitleTextShadow.GetComponent<Renderer>().enabled = true;
            m_subtitleTextShadow.text = text;
            m_subtitleTextShadow.AlignWords(UI.viewSize.x - 100);
        }

        m_subtitleTextObject.GetComponent<Renderer>().enabled = true;
        m_subtitleTextObject.text = text;
        m_subtitleTextObject.AlignWords(UI.viewSize.x - 100);
    }

    public override void ClearSubtitles()
    {
        m_subtitleTextObject.GetComponent<Renderer>().enabled = false;
        if(m_subtitleTextShadow != null)
        {
            m_subtitleTextShadow.GetComponent<Renderer>().enabled = false;
        }        
    }

    /// <summary>
    /// Reads the subtitle table from the external localization XML when one is loaded; otherwise it
    /// reads the text asset under the localization root. Text objects are created only on success,
    /// but Prepare and the callbacks are set up either way. The return value reports whether
    /// loading succeeded.
    /// </summary>
    public override bool LoadSubtitles(string fileName)
    {
        bool xloaded = false;

        if (m_subtitles == null)
            m_subtitles = new MovieSubtitles();

        if (Localization.extLocKit != null)
            xloaded = m_subtitles.Load(Localization.extLocKit.SelectSingleNode("Localization/table_" + fileName));
        else
        {
            TextAsset xtext = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
            xloaded = xtext != null && m_subtitles.Load(xtext.bytes);
        }
        
        if (xloaded)
        {
            bool addShadow = false;
            
            m_subtitleTextObject = CreateSubtitleText(false);
            if(addShadow) m_subtitleTextShadow = CreateSubtitleText(true);
        }

        m_subtitles.Prepare();

        m_subtitles.onSubtitleHide = (sub) =>
        {
            ClearSubtitles();
        };

        m_subtitles.onSubtitleShow = (sub) =>
        {
            SetSubtitles(sub.text);
        };
        
        return xloaded;
    }

    /// <summary>
    /// Removes the finish timer component and subtitle objects, then nulls the references so a
    /// second call skips them.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        if (m_timerFinish != null)
        {
            GameObject.Destroy(m_timerFinish);
            m_timerFinish = null;
        }

        if (m_subtitleTextObject != null)
        {
            GameObject.Destroy(m_subtitleTextObject.gameObject);
            m_subtitleTextObject = null;
        }

        if(m_subtitleTextShadow != null)
        {
            GameObject.Destroy(m_subtitleTextShadow.gameObject);
            m_subtitleTextShadow = null;
        }
    }

    /// <summary>
    /// The component lives on the video sprite's GameObject, and the skip button is parented to
    /// that sprite. A null onFinish leaves m_onFinish unchanged.
    /// </summary>
    static StandaloneMovie Create(Sprite video, float duration, Action onFinish)
    {        
        GameObject handle = video.gameObject;
        StandaloneMovie movie = handle.AddComponent<StandaloneMovie>();

        movie.m_videoMovie = video;
        
        if (onFinish != null)
        {
            movie.m_onFinish = onFinish;
        }

        movie.AddSkipButton();

        if (movie.m_buttonSkip != null)
        {
            // Skipping follows the same path as the finish timer, with Skipped called first and
            // unused assets released afterwards.
            movie.m_buttonSkip.onMouseClick+=(a)=>
            {                    
                movie.Skipped();
                movie.StopAndHide();
                movie.Destroy();
                Resources.UnloadUnusedAssets();
            };
        }
        
        movie.m_movieDuration = duration;

        return movie;
    }
    
    public static StandaloneMovie Create(string movieName, float duration)
    {
        Texture texture = null;
        var loadExternal = true;
        
        LoadVideoExternal(ref loadExternal);
        
        if (loadExternal)
        {
            string path = string.Empty;

            path = @"file://";
            path += Application.dataPath + "/extra_data/movie/";
            
            // The movie is read from extra_data/movie/<name>.ogv inside the application's data
            // folder.
            WWW www = new WWW(path + movieName + ".ogv");

            // Spins until the request completes, so the load blocks the calling frame.
            while (!www.isDone)
            { }

            if(!string.IsNullOrEmpty(www.error))
            {
                // On a load error the duration becomes 0; Play passes this value to its finish
                // timer.
                duration = 0;
            }
            
            texture = www.GetMovieTexture();
        }
        else
        {
            texture = Resources.Load(moviePath + "/" + movieName) as Texture;
        }

        // The video sprite fills the screen and sits at z -3000.
        Sprite video = Sprite.Create(movieName, Shader.Find("vexillum/Sprites/Normal"), texture, Vector2.zero, new Vector2(App.ScreenWidth, App.ScreenHeight));
        video.z = -3000;
        return Create(video, duration, null);
    }

    /// <summary>
    /// Subtitles are loaded after Create has run AddSkipButton, which set the subtitle position,
    /// font and size.
    /// </summary>
    public static StandaloneMovie Create(string movieName, float duration, string subtitles)
    {
        StandaloneMovie movie = Create(movieName, duration);

        movie.LoadSubtitles(subtitles);

        return movie;
    }

	/// <summary>
	/// Order matters here. HideGUI (inside ShowAndPlay) saves the current audio before the finish
	/// timer can call StopAndHide, which restores that audio.
	/// </summary>
	public override void Play()
	{
		if (m_onStart != null) m_onStart();        
		
		ShowAndPlay();
		
		m_isPlaying = true;
		
		// After m_movieDuration the movie restores the UI and audio and then destroys its subtitle
		// objects and timer.
		m_timerFinish = AddTimer(m_movieDuration, (Timer t) => 
		                         {
			StopAndHide();
			Destroy();
		});
		
		return;
	}
	
	void ShowAndPlay()
	{
		m_videoMovie.Show();
		m_videoMovie.opacity = 0;
		
		HideGUI();
		
		m_videoMovie.opacity = 1;
	}
	
	void StopAndHide()
	{
        if (m_buttonSkip != null)
		{
			m_buttonSkip.Hide();
        }

        m_videoMovie.FadeOutAndHide();

        ShowGUI();
		
		// Unused assets are released only when a finish callback exists.
		if (m_onFinish != null) 
		{
			m_onFinish();
			Resources.UnloadUnusedAssets();
		}
	}
}
