/*
 * A full-screen movie screen that hides the mouse cursor, offers a skip button, can finish itself
 * after a fixed duration and can show subtitles. Awake builds the skip button and subtitle font
 * through OnAwake, then wires the button to FinishMovie. FinishMovie runs the m_onFinish callback
 * at most once, because the m_finishing flag latches. Mouse movement brings the cursor and skip
 * button back and restarts a half-second timer that hides the cursor again. Subtitles are loaded
 * by LoadSubtitles, advanced each frame in DoUpdate, and drawn by a single TextMesh that the
 * subtitle callbacks switch on and off.
 */
using UnityEngine;
using System.IO;
using System;

public class MovieScreen : Screen
{
    [SerializeField]
    protected Sprite m_video;

    /// <summary>
    /// World position of the subtitle text: horizontally centred at half the screen width, 33 units
    /// up, and at z -250.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(App.ScreenWidth / 2, 33, -250);
    private MovieSubtitles m_subtitles;
    private TextMesh m_subtitleTextObject;
    /// <summary>
    /// The default of 20 is replaced with 7.2 in OnAwake.
    /// </summary>
    private float m_subtitleFontSize = 20;
    protected Font m_subtitleFont;

    /// <summary>
    /// Latches true on the first FinishMovie call, so the finish callback runs once. It also stops
    /// the cursor being hidden again once the movie is ending.
    /// </summary>
    private bool m_finishing = false;

    protected Action m_onFinish;

    protected bool m_autohideCursor = true;
    private Timer m_cursorHideTimer;

    protected float m_duration = 0;

    protected Button m_skipButton;

    public override void Awake()
    {
        base.Awake();

        // The finish timer is scheduled only if m_duration is already positive when Awake runs.
        if(m_duration > 0)
        {
            AddTimer(m_duration, (timer)=>
                     {
                FinishMovie();
            });
        }

        // OnAwake must run before the check below, because it is what assigns m_skipButton.
        OnAwake();

        if (m_skipButton != null)
        {
            m_skipButton.onMouseClick += FinishMovie;
            // Brings the normal cursor back while the pointer is over the skip button, so the
            // button is not clicked blind.
            m_skipButton.onMouseEnter += (a)=>
            {
                if(m_autohideCursor)
                {
                    App.OverrideCursor(null);
                }
            };
        }

        if(m_autohideCursor)
        {
            App.OverrideCursor(Cursor.Type.None);
        }

        if(m_video != null)
        {
            m_video.ignoreMouse = true;
        }
        else
        {
            DebugUtils.Log("MovieScreen::Awake : video sprite not assigned.");
        }
    }

    private void OnAwake()
    {
        m_subtitleFont = Resources.Load("gui/font/nrkis") as Font;
        m_subtitleFontSize = 7.2f;

        m_skipButton = Button.Create("button_skip", null, WebPTexturesCache.GetTextureEx("gui/common/button_skip"), new Vector2(74, 52));
        m_skipButton.transform.parent = transform;
        m_skipButton.transform.localPosition = new Vector3(975, 736, -400);
    }

    /// <summary>
    /// Used both by the duration timer and by the skip button's click event; the trigger argument
    /// is ignored.
    /// </summary>
    protected void FinishMovie(MouseResponder trigger = null)
    {
        if (m_finishing) return;

        m_finishing = true;

        if(m_onFinish != null)
        {
            m_onFinish();
        }
    }

    public override void MouseMoved(Vector2 mp)
    {
        base.MouseMoved(mp);

        AutohideCursor();
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);

        AutohideCursor();
    }

    /// <summary>
    /// Each mouse move shows the cursor and skip button. It then either creates the hide timer or,
    /// if one already exists, resets it to 0.5 seconds. As a result, the cursor disappears only
    /// after half a second without movement.
    /// </summary>
    private void AutohideCursor()
    {
        if(m_autohideCursor)
        {
            App.OverrideCursor(null);
            if(m_skipButton != null)
            {
                m_skipButton.Show();
            }
            
            // Uses Unity's object-to-bool conversion, which is false both for null and for a
            // destroyed Timer component.
            if(!m_cursorHideTimer)
            {
                m_cursorHideTimer = gameObject.AddComponent<Timer>();
                m_cursorHideTimer.Init(0.5f, (timer)=>
                {
                    // Hiding is skipped while the movie is finishing or the pointer rests on the
                    // skip button. Clearing the reference makes the next mouse move create a fresh
                    // timer.
                    if (!m_finishing && !(m_skipButton != null && m_skipButton.mouseOver))
                    {
                        m_cursorHideTimer = null;
                        App.OverrideCursor(Cursor.Type.None);
                    }
                }, false);
            }
            else
            {
                m_cursorHideTimer.timeToFire = 0.5f;
            }
        }
    }

    /// <summary>
    /// Looks up the subtitle asset under the localization root. For example, rootDirectory "loc"
    /// and fileName "intro" load Resources path "loc/intro". The text object is created only when
    /// parsing succeeds. Prepare and the show/hide callbacks run either way.
    /// </summary>
    protected void LoadSubtitles(string fileName)
    {
        if (m_subtitles == null) m_subtitles = new MovieSubtitles();
        TextAsset xtext = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
        if (xtext != null && m_subtitles.Load(xtext.bytes))
        {
            CreateSubtitleTextObject();
        }
        else
        {
            Debug.Log("cannot parse subtitles : " + fileName);
        }

        m_subtitles.Prepare();

        m_subtitles.onSubtitleHide = (sub)=> 
        {
            m_subtitleTextObject.GetComponent<Renderer>().enabled = false;
        };

        m_subtitles.onSubtitleShow = (sub)=>
        {
            m_subtitleTextObject.GetComponent<Renderer>().enabled = true;
            m_subtitleTextObject.text = sub.text;
            // Wraps the subtitle to the screen width minus 100 units.
            m_subtitleTextObject.AlignWords(App.ScreenWidth-100);
        };
    }

    public override void DoUpdate (float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // Subtitles advance on the screen's own update time delta, which is only passed on once
        // LoadSubtitles has created the subtitle object.
        if (m_subtitles != null) m_subtitles.Update(timeDelta);
    }

    private void CreateSubtitleTextObject()
    {
        // Builds the TextMesh only once, so repeated LoadSubtitles calls reuse the same object.
        if (m_subtitleTextObject == null)
        {
            GameObject textObject = new GameObject();
            textObject.name = "Subtitle text";

            m_subtitleTextObject = textObject.AddComponent<TextMesh>();
            m_subtitleTextObject.transform.parent = transform;
            // Sets the world position rather than the local one, so m_subtitleTextPos is in world
            // coordinates even though the object is parented.
            m_subtitleTextObject.transform.position = m_subtitleTextPos;

            MeshRenderer mr = textObject.GetComponent<MeshRenderer>();
            mr.castShadows    = false;
            mr.receiveShadows = false;
            
            if (m_subtitleFont != null)
            {
                m_subtitleTextObject.font = m_subtitleFont;
            }

            // The renderer takes the font's own material; without it the glyph texture would not
            // be drawn. If no font was loaded, this uses the TextMesh's default font.
            mr.material             = m_subtitleTextObject.font.material;
            m_subtitleTextObject.characterSize    = m_subtitleFontSize;
            m_subtitleTextObject.anchor           = TextAnchor.MiddleCenter;
            m_subtitleTextObject.alignment        = TextAlignment.Center;
        }
    }
    
    public override void FadeOut ()
    {
        base.FadeOut ();

        if (m_subtitleTextObject != null)
        {
            // Subtitles fade over 0.25 seconds alongside the screen.
            m_subtitleTextObject.FadeOutOldWay(0.25f);
        }
    }
}
