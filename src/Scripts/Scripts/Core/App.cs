/*
 * Boots the game and then serves as the static hub for screen sizing, level and screen loading,
 * mouse routing, cursor display, debug console commands and window mode. The static constructor
 * fixes the logical screen size and creates the screen stack. Awake hooks the native window
 * callbacks, stores the instance and runs InitEx, which picks the language, builds the cursors,
 * runs Init, registers console commands and loads the first level. Each DoUpdate sets the camera
 * aspect and calls StaticUpdate, which raycasts to find the responder under the pointer and
 * forwards enter, leave, move, button and zoom events to it. The shown cursor comes from a stack
 * of cursor types plus an optional override, resolved by _SetCursor. Mouse tracking and item
 * dragging run as coroutines that share s_trackingMouse, which pauses the normal mouse routing
 * until they end.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml;

public class App : MonoBehaviourEx
{
    /// <summary>
    /// Maps a tool name to an ordered list of (texture name, GameState key) pairs;
    /// GetHelpTextureName returns the first texture whose key is not yet set. Entries are added
    /// with Dictionary.Add, so registering the same tool twice throws.
    /// </summary>
    private static Dictionary<string, KeyValuePair<string, string>[]> m_toolsHelp = new Dictionary<string, KeyValuePair<string, string>[]>();

    /// <summary>
    /// Filled lazily by ScreenOffset on its first read and never reset, so later changes to
    /// UI.viewSize do not move the cached offset.
    /// </summary>
    private static Vector2? m_screenOffset = null;
    /// <summary>
    /// Size handed to Sprite.Create for every system-cursor sprite built in CreateSystemCursor.
    /// </summary>
    private static Vector2 SYS_TEX_SIZE = new Vector2(32.0f, 32.0f);

	/// <summary>
	/// Reverse lookup from an inventory zoom name to its tool name, filled by _RegisterToolEx; two
	/// tools sharing one zoom name make the second Add throw.
	/// </summary>
	public static Dictionary<string, string> invZooms = new Dictionary<string, string>();

    // For cheats.
    private static string INI_FILE_NAME = "app.ini";
    /// <summary>
    /// This flag and the next cache the result of CheatsEnable, so the ini file is read at most
    /// once per run.
    /// </summary>
    private static bool s_cheatsEnabled = false;
    private static bool s_cheatsFileRead = false;
    /// <summary>
    /// Shared guard for both fullscreen message dialogs: while one is open the other request is
    /// ignored; the dialog's close callback clears it.
    /// </summary>
    private static bool s_fullscreenForbiddenShown = false;

    // Hardware screen size.
    private static Point s_screenSize = new Point(1024, 768);
    /// <summary>
    /// The 1024x768 initializers on these two fields are replaced in the static constructor before
    /// any other code can read them.
    /// </summary>
    private static Point s_screenResolution = new Point(1024, 768);

    /// <summary>
    /// When set, GetLevelName appends one of the "_webp" suffixes to the level name.
    /// </summary>
    public static bool is_textures_compressed = false;
    public static bool is_video_compressed = false;

    /// <summary>
    /// Responder that received BegamZoom when a two-finger touch began; later pinch factors reach
    /// it only while it is still the object under the pointer.
    /// </summary>
    private static MouseResponder s_zoomedObj = null;
    private static DebugInformer s_debugInformer = null;
    /// <summary>
    /// Called on left mouse up when the held tool was taken by a click; its return value decides
    /// whether the tool is dropped.
    /// </summary>
    private static Func<MouseResponder, bool> s_wrongToolApplyingByClick = null;
    /// <summary>
    /// Called on left mouse up right before the active tool is dropped, with the responder that was
    /// under the pointer.
    /// </summary>
    private static Action<MouseResponder> s_wrongToolApplying = null;
    private static string s_bundleIdentifier = string.Empty;
    /// <summary>
    /// Handle read from the native plugin in Awake.
    /// </summary>
    private static IntPtr s_defaultSystemCursor = IntPtr.Zero;
    /// <summary>
    /// Set by ZoomGestur when a pinch is detected; while true, _UpdateMouse sends no enter, leave,
    /// move or button events, and it is cleared once no touches remain.
    /// </summary>
    private static bool s_pinchedNow = false;
    /// <summary>
    /// Optional remap applied to the pointer position on every frame of a drag; DoDragItem sets it
    /// back to null at the end, so each drag must install its own.
    /// </summary>
    public static System.Func<Vector2, Vector2> s_correctDragPos = null;
    private static App s_instance = null;
    private static ScreenStack s_screenStack = null;
    /// <summary>
    /// Responder that last received MouseEntered; compared with the fresh raycast result each frame
    /// to detect enter and leave.
    /// </summary>
    private static MouseResponder s_objUnderMouse = null;
    private static Vector2 s_mousePosition = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// When non-null, only responders in this list receive mouse events; null lets every responder
    /// through.
    /// </summary>
    private static List<MouseResponder> s_targetResponders = null;
    /// <summary>
    /// Cursor component currently shown; null when the selected cursor type has no prebuilt object.
    /// </summary>
    private static Cursor s_currentCursor = null;
    private static bool s_wideScreen = false;
    private static bool s_useSystemCursor = false;
    /// <summary>
    /// Type last applied by _SetCursor (the override if any, otherwise the requested type);
    /// _SetCursor does nothing when asked for the same type again.
    /// </summary>
    private static Cursor.Type? s_currentCursorType = null;
    /// <summary>
    /// When it has a value it takes priority over the cursor stack in _SetCursor.
    /// </summary>
    private static Cursor.Type? s_cursorOverride = null;
    /// <summary>
    /// Cursor types pushed by callers; the top entry is shown whenever no override is active.
    /// </summary>
    private static Stack<Cursor.Type> s_cursorStack;
    private static Dictionary<Cursor.Type, GameObject> s_cursors;
    /// <summary>
    /// Shared by TrackMouse and DragItem: while true, _UpdateMouse returns early and any second
    /// tracking or drag request is ignored.
    /// </summary>
    private static bool s_trackingMouse;
    private static Action<Vector2> s_onMouseTrackUpdate;
    private static Action<Vector2> s_onMouseTrackFinalize;
    /// <summary>
    /// Item moved by DoDragItem; this field and the two callbacks below are live only for the
    /// duration of one drag.
    /// </summary>
    private static GameElement s_draggedItem = null;
    private static Func<Vector2, bool> s_onDragFinish = null;
    private static Action<Vector2> s_onDragAbort = null;
    public static bool SkipLevelLoading = false;
    /// <summary>
    /// Windowed mode uses 80% of the fullscreen size in SetFullscreen, e.g. 1920x1080 becomes
    /// 1536x864.
    /// </summary>
    private const float c_windowModeFactor = 0.8f;

    /// <summary>
    /// Runs before any static member is used, so ScreenWidth, ScreenHeight and UI.viewSize already
    /// hold the fixed size before Awake.
    /// </summary>
    static App()
    {
        GET_REAL_SCREEN_SIZE(ref s_screenSize);
        // The resolution is seeded from the size and then overwritten by its own helper.
        s_screenResolution = s_screenSize;
        GET_REAL_SCREEN_RESOLUTION(ref s_screenResolution);
        UI.viewSize = s_screenSize;
        // The screenStack getter also creates the stack lazily if this field is null.
        s_screenStack = new ScreenStack();
    }

    /// <summary>
    /// PUBLISHER returns the value written by GET_REAL_PUBLISHER; Start compares it to choose
    /// between black side borders and setting the camera aspect.
    /// </summary>
    public enum Publisher
    {
        Default,
        PELLARA,
        ELNOLOR,
        SOLVELIX,
        C1,
        CYDERIX,
        PellaNo,
        Zallelio,
        ixviRen,
        Valdefen,
    }

    /// <summary>
    /// Reports HD through a ref argument; here it is set to false, so isHD is false and
    /// GetLevelName takes the non-HD branch.
    /// </summary>
    private static void IsHD(ref bool result)
    {
        result = false;
    }

    /// <summary>
    /// Tries three sources in order: localization.xml beside the data folder, then the "language"
    /// key of app.ini, then the language already in Localization.currentLanguage. The ini value
    /// goes through a case-sensitive Enum.Parse: "EN" loads "text/en", while "en" or an unknown
    /// name throws and drops into the English fallback.
    /// </summary>
    public static Localization.Language GetPreferredLanguage()
    {
        // A local constant, so whether XML is used depends only on whether the file exists.
        bool loadFromXml = true;
        string locPath = Path.Combine(Application.dataPath, "../localization.xml");

        if (loadFromXml && File.Exists(locPath))
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            document.XmlResolver = null;
            document.Load(locPath);
            Localization.Init(document);
            // The XML path returns EN whatever the document holds; InitEx stores this return value
            // into Localization.currentLanguage.
            return Localization.Language.EN;
        }

        string iniPath = Application.dataPath + "/../app.ini";
        if (File.Exists(iniPath))
        {
            StringTable table = new StringTable();
            table.Load(iniPath);
            if (table.HasString("language"))
            {
                try
                {
                    // The raw value is logged before parsing, so a value that fails to parse still
                    // shows up in the log.
                    LOG.Log(table.GetString("language"));

                    Localization.currentLanguage =
                        (Localization.Language)Enum.Parse(
                            typeof(Localization.Language),
                            table.GetString("language")
                            );

					Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());
					return Localization.currentLanguage;
                }
                catch
                {
                    // Any failure in parsing or in initializing the chosen table falls back to the
                    // English table.
                    Localization.Init("text/en");
                    return Localization.Language.EN;
                }
            }
        }

		// Reached when no XML, no ini file or no "language" key exists.
		Localization.Init("text/" + Localization.currentLanguage.ToString().ToLower());
		return Localization.currentLanguage;
    }
        
    /// <summary>
    /// Keeps focus loss from loading the pause screen twice and keeps focus gain from popping a
    /// pause screen that was never opened by it.
    /// </summary>
    private bool m_haveFocus = true;

    void GCCollect()
    {
        // Forces a managed collection first, then asks Unity to unload assets that nothing
        // references any more.
        Debug.Log("Collect call");
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// RemoveAll predicate: discards a hit whose collider has no MouseResponder, whose responder
    /// ignores the mouse, or whose own HitTest rejects the hit point.
    /// </summary>
    private static bool hitRemove(RaycastHit hit)
    {
        MouseResponder resp = hit.collider.GetComponent<MouseResponder>();
        return resp == null || resp.ignoreMouse || !resp.HitTest(hit);
    }

    public delegate void FullScreenCallback();
    public delegate void LogCallback(string str);

    /// <summary>
    /// Shifts the position by InventoryPanel.iconSeek when a tool is held by dragging rather than
    /// by a click, except when the candidate is the object named "button_hint"; corrected reports
    /// whether the shift was applied.
    /// </summary>
    private static void CorrectMousePosition(MouseResponder activeCandidate, ref Vector3 mousePosition, ref bool corrected)
    {
        if (GenericPanel<InventoryPanel>.instance != null
            && GenericPanel<InventoryPanel>.instance.activeTool != null
            && !GenericPanel<InventoryPanel>.instance.toolTakedByClick
            && !(activeCandidate != null && activeCandidate.name == "button_hint"))
        {
            mousePosition += new Vector3(InventoryPanel.iconSeek.x, InventoryPanel.iconSeek.y, 0);
            corrected = true;
        }
    }

    // Native callbacks.
    public static FullScreenCallback fsCBKDel = FullscreenModeChanged;
    public static LogCallback logCBKDel = DOLOG;

    /// <summary>
    /// The user32 functions are Windows API calls; the others come from the U3DWindowEventsControl
    /// native plugin. A missing library or entry point raises an exception at the first call, which
    /// Awake and OnDestroy catch around some of these calls.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr LoadCursorFromFile(string filename);
    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_set_fullscreen_callback( FullScreenCallback clbck );
    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_set_log_callback( LogCallback clbck );
    [DllImport("U3DWindowEventsControl")]
    protected static extern bool win32_proc_intercept_init();
    [DllImport("U3DWindowEventsControl")]
    protected static extern void win32_proc_intercept_release();

    [DllImport("user32.dll")]
    protected static extern IntPtr GetForegroundWindow();
    [DllImport("USER32.DLL")]
    protected static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern IntPtr SetCursor(IntPtr cursor);
    [DllImport("U3DWindowEventsControl.dll")]
    private static extern void win32_proc_set_cursor(IntPtr cursor);
    [DllImport("U3DWindowEventsControl.dll")]
    private static extern IntPtr win32_proc_get_cursor();
    [DllImport("U3DWindowEventsControl.dll")]
    private static extern IntPtr win32_proc_get_default_cursor();
    [DllImport("user32.dll")]
    private static extern IntPtr GetCursor();

    /// <summary>
    /// Writes a fixed logical size; every layout value derived from ScreenWidth and ScreenHeight
    /// follows this size rather than the actual display.
    /// </summary>
    private static void GET_REAL_SCREEN_SIZE(ref Point size)
    {
        size = new Point(1920, 1080);
    }

    private static void GET_REAL_SCREEN_RESOLUTION(ref Point size)
    {
        size = new Point(1920, 1080);
    }

    /// <summary>
    /// Offset that centres the view inside the logical screen: a 1920x1080 screen with a 1440x1080
    /// view gives (240, 0).
    /// </summary>
    public static Vector2 ScreenOffset
    {
        get
        {
            if (m_screenOffset == null)
            {
                m_screenOffset =
                    new Vector2(
                        (ScreenWidth - UI.viewSize.x) / 2,
                        (ScreenHeight - UI.viewSize.y) / 2
                        );
            }

            return m_screenOffset.Value;
        }
    }

    /// <summary>
    /// The order matters: s_instance must already be set because PrepareCursors parents the cursor
    /// objects under it, and PrepareCursors must run before Init, whose _InitCursors pushes the
    /// default cursor and looks it up in s_cursors.
    /// </summary>
    private static void InitEx()
    {
        if (isPhone)
        {
            TouchScreenHint.minLowBound = 190.0f;
        }

        Localization.currentLanguage = GetPreferredLanguage();

        PrepareCursors();
        _RegisterTools();
        Init();

        // With SkipLevelLoading and an existing profile, the in-game panel scene is loaded at
        // once, and further down the publisher logo level is skipped.
        if (SkipLevelLoading && Profiles.current != null)
        {
            Application.LoadLevelAdditive(GetLevelName("ingame_panel"));
        }

        // Init set viewSize from the display aspect; non-widescreen displays get a fixed 1440x1080
        // view instead, which is 4:3 at 1080 lines.
        if (!widescreen)
        {
            UI.viewSize = new Point(1440, 1080);
        }

        _RegisterConsoleCommands();

        if (!SkipLevelLoading)
        {
            LoadLevel("publisher_logo");

            // The fourth argument, 7.0f, is passed to the dialog together with the localized
            // no-sound message.
            if (!AudioSystem.AudioEnabled)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString("no_sound_card"), null, 7.0f);
            }
        }
    }

    /// <summary>
    /// Plays the wrong-click mark at the pointer: a 3x3 sheet of 9 frames at 18 fps runs for 0.5 s.
    /// The action sequence waits those 0.5 s, fades out over 0.25 s, and then destroys the sprite,
    /// so it lives for 0.75 s in all.
    /// </summary>
    private static void DrawCross()
    {
        Sprite cross = Sprite.Create("cross", Shader.Find("vexillum/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/common/wrong_click_anim"), new Vector2(80.0f, 80.0f));
        cross.rowsCount = 3;
        cross.colsCount = 3;
        cross.framesCount = 9;
        cross.FPS = 18.0f;
        cross.transform.position = mousePosition;
        cross.z = -3000.0f;
        cross.autoPlayType = ChangeType.StartToEnd;
        cross.RunAction(Actions.Sequence.Create(new Actions.SingleAction[]
        {
            Actions.Nop.Create(0.5f),
            Actions.FadeOut.Create(0.25f),
            Actions.CallFunc.Create(() =>
            {
                cross.Destroy();
            })
        }));
    }

    void OnFocusLost()
    {
        // In the editor a focus change leaves the game running; elsewhere the pause screen is
        // loaded as an overlay through LoadScreen, which freezes the current top screen.
        if (!Application.isEditor && m_haveFocus)
        {
			LoadScreen("pause_screen");
			m_haveFocus = false;
        }
    }

    void OnFocusGain()
    {
        if (!Application.isEditor && !m_haveFocus)
        {
            m_haveFocus = true;

            // close pause-screen.
            if (PauseScreen.instance != null)
            {
                // Pops the pause screen only if it still exists; if it was already closed, nothing
                // is popped.
                screenStack.Pop( PauseScreen.instance );
            }
        }
    }

    /// <summary>
    /// Acts only while an inventory panel exists; on the four menu-like screens checked by name it
    /// returns, and elsewhere it opens the in-game menu and drops any held tool.
    /// </summary>
    void applicationDidBecomeActive()
    {
        if(GenericPanel<InventoryPanel>.instance != null)
        {
            if( s_screenStack != null )
            {
                if( s_screenStack.Top().name == "diary_screen" ||
                    s_screenStack.Top().name == "main_menu" ||
                    s_screenStack.Top().name == "profiles" ||
                    s_screenStack.Top().name == "newProfile"
                    )
                {
                    return;
                }
            }

            IngameMenuScreen.DoShow();
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true); 
        }

    }

    /// <summary>
    /// Remembers the current cursor override, forces the default cursor while the dialog is open,
    /// and restores the saved override in the dialog's close callback.
    /// </summary>
    private static void OnFullscreenChangeForbidden()
    {
        if ( s_fullscreenForbiddenShown )
        {
            return;
        }

        s_fullscreenForbiddenShown = true;

        var oldCursor = overridenCursor;
        OverrideCursor( Cursor.Type.Default );

        MessageDialog.DoShow( "message_dialog", Localization.GetString( "CANNOT_SWITCH_WINDOWED", "common" ), ( MessageDialog dlg ) =>
        {
            s_fullscreenForbiddenShown = false;
            OverrideCursor( oldCursor );
        });
    }

    public static void ShowFullscreenChangeForbidden()
    {
        OnFullscreenChangeForbidden();
    }

    /// <summary>
    /// Same pattern as OnFullscreenChangeForbidden with a different message, and guarded by the
    /// same flag, so the two dialogs never stack.
    /// </summary>
    private static void OnForcingFullscreen()
    {
        if (s_fullscreenForbiddenShown)
        {
            return;
        }

        s_fullscreenForbiddenShown = true;

        var oldCursor = overridenCursor;
        OverrideCursor(Cursor.Type.Default);

        MessageDialog.DoShow("message_dialog", Localization.GetString( "FORCING_FULLSCREEN", "common"), (MessageDialog dlg) =>
        {
            s_fullscreenForbiddenShown = false;
			OverrideCursor(oldCursor);
         });
    }

    /// <summary>
    /// Read by _UpdateMouse on left mouse up when the active tool was taken by a click.
    /// </summary>
    public static Func<MouseResponder, bool> wrongToolApplyingByClick
    {
        get
        {
            return s_wrongToolApplyingByClick;
        }
        set
        {
            s_wrongToolApplyingByClick = value;
        }
    }

    /// <summary>
    /// Read by _UpdateMouse right before it drops the active tool.
    /// </summary>
    public static Action<MouseResponder> wrongToolApplying
    {
        get
        {
            return s_wrongToolApplying;
        }
        set
        {
            s_wrongToolApplying = value;
        }
    }

    public static bool isPhone
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Reads the flag through IsHD, so changing IsHD changes every GetLevelName result.
    /// </summary>
    public static bool isHD
    {
        get
        {
            bool isHD = false;
            IsHD(ref isHD);
            return isHD;
        }
    }

    public static bool isWideDevice
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Writes true through the ref argument, so the one-argument LoadLevel loads asynchronously.
    /// </summary>
    private static void ShowLoadLevelAsync(ref bool loadAsync)
    {
        loadAsync = true;
    }

    /// <summary>
    /// Writes true through the ref argument, so the loading animation is requested on the default
    /// load paths.
    /// </summary>
    private static void ShowLoadingAnimationRules(ref bool showAnimation)
    {
        showAnimation = true;
    }

    public static string bundleIdentifier
    {
        get
        {
            if (s_bundleIdentifier != string.Empty)
            {
                return s_bundleIdentifier;
            }
            return  s_bundleIdentifier;
        }
    }

    /// <summary>
    /// Callback registration failures are logged and startup goes on. s_instance is set before
    /// InitEx because cursor creation and level loading rely on it. The DebugInformer is fetched
    /// last, so it is still null while InitEx runs.
    /// </summary>
    void Awake()
    {
        try
        {
            win32_proc_set_fullscreen_callback(fsCBKDel);
            win32_proc_set_log_callback(logCBKDel);
        }
        catch (Exception e)
        {
            DebugUtils.Log(e.ToString());
        }
        s_defaultSystemCursor = win32_proc_get_default_cursor();
        s_instance = this;
        InitEx();
        s_debugInformer = GetComponent<DebugInformer>();
    }   

    /// <summary>
    /// Picks the scene name variant: with compressed textures on a non-HD, non-demo, non-survey
    /// build, "main_menu" becomes "main_menu_ssd_webp"; without compressed textures the name is
    /// returned unchanged on both branches.
    /// </summary>
    public static string GetLevelName(string level_name)
    {
        if (isHD)
        {
            if(is_textures_compressed)
            {
                if (DEMO || SURVEY)
                {
                    return level_name + "_shdd_webp";
                }
                else
                {
                    return level_name + "_shd_webp";
                }
            }
            return level_name;
        }
        else
        {
            if (is_textures_compressed)
            {
                if (DEMO || SURVEY)
                {
                    return level_name + "_ssdd_webp";
                }
                else
                {
                    return level_name + "_ssd_webp";
                }
            }
            return level_name;
        }
    }
    
    /// <summary>
    /// For two publisher values, black planes are added beside the view; for the others, the camera
    /// aspect is set to the logical ratio, 1920/1080 ≈ 1.778.
    /// </summary>
    void Start()
    {
        if (PUBLISHER == Publisher.SOLVELIX || PUBLISHER == Publisher.C1)
        {
            CreateBorders();
        }
        else
        {
            Camera mainCam = App.instance.GetComponent<Camera>();
            mainCam.aspect = (float)ScreenWidth / ScreenHeight;
        }
    }

    void OnDestroy()
    {
        try
        {
            // Releases the native window interception; an exception from the plugin is logged
            // instead of propagated.
            win32_proc_intercept_release();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Each frame the camera aspect is set from UI.viewSizeAspect, replacing whatever Start set;
    /// outside the editor a full collection is forced on every 30th frame; mouse and keyboard
    /// handling then follow.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        Camera mainCam = App.instance.GetComponent<Camera>();
        mainCam.aspect = UI.viewSizeAspect;

        if (!Application.isEditor)
        {
            if(Time.frameCount % 30 == 0)
            {
                GC.Collect();
            }
        }

        StaticUpdate();
    }
    
    static float GetScreenAspectRatio()
    {
        // Uses the desktop resolution, not the game window's size.
        return (float)UnityEngine.Screen.currentResolution.width / (float)UnityEngine.Screen.currentResolution.height;
    }

    void OnRenderObject()
    {
        Render();
    }

    /// <summary>
    /// Ratio of logical screen size to the real window size in pixels: a 1280x720 window with a
    /// 1920x1080 logical size gives 1.5 on both axes, so pointer (640, 360) maps to (960, 540).
    /// _UpdateMouse recomputes it each frame.
    /// </summary>
    static private Vector3 s_mouseScale;
    /// <summary>
    /// Sets up the mouse scale, loads AppState, derives widescreen and the view size from the
    /// desktop aspect, builds the cursor stack, then applies the saved profile or falls back to
    /// fullscreen.
    /// </summary>
    public static void Init()
    {
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1.0f);

        AppState.Load();

        float aspectRatio = GetScreenAspectRatio();

        // Fixation of 16:9 screens.
        if (aspectRatio > 1.5f && aspectRatio < 1.77f)
        {
            aspectRatio = 1.7777f;
        }

        // Only ratios above 1.5 count as widescreen, so a 3:2 display is not wide.
        widescreen = aspectRatio > 1.5f;
        AppState.widescreen = widescreen;

        // The value is written to AppState and read back, so the UI below follows what AppState
        // holds.
        widescreen = AppState.widescreen;
        
        // The view keeps the logical height and widens to the aspect: 1080 × 1.7777 ≈ 1920 for
        // 16:9, and 1080 × 1.333 = 1440 for 4:3.
        UI.viewSize = new Point(s_screenSize.y * aspectRatio, s_screenSize.y);
        UI.wide = widescreen;
        
        _InitCursors();

        if ( Profiles.Load() )
        {
            Profiles.ApplyCurrent();
        }
        else
        {
            // Without a loaded profile the game starts in fullscreen.
            bool defaultFullscreen = true;

            SetFullscreen( defaultFullscreen );
        }
        // The log callback is registered only when cheats are enabled.
        RegisterLogCallback();
    }

    /// <summary>
    /// Adds two black planes, each the size of the full logical screen, one screen width to the
    /// left and one to the right of App's transform at local z 1. They ignore the mouse, so they
    /// never become the object under the pointer.
    /// </summary>
    void CreateBorders()
    {
        SpriteBase mleft = null;
        SpriteBase mright = null;
        if (mleft == null || mright == null)
        {
            mleft = ColorPlane.Create("leftMargin", new Vector2(ScreenWidth, ScreenHeight));
            mleft.color = Color.black;
            mleft.transform.parent = transform;
            mleft.transform.localPosition = new Vector3(-ScreenWidth, 0, 1);
            mleft.ignoreMouse = true;
            mright = ColorPlane.Create("rightMargin", new Vector2(ScreenWidth, ScreenHeight));
            mright.color = Color.black;
            mright.transform.parent = transform;
            mright.transform.localPosition = new Vector3(ScreenWidth, 0, 1);
            mright.ignoreMouse = true;
        }
    }

    public static void RegisterTools()
    {
        _RegisterTools();
	}

    static void _RegisterTools()
    {
    }

    static void _RegisterToolsHelp()
    {
    }

    /// <summary>
    /// For pairs [(t1, c1), (t2, c2)]: if c1 is not in GameState, t1 is returned; if c1 is set and
    /// c2 is not, t2; if both are set, or the tool has no entry, the result is string.Empty.
    /// </summary>
    public static string GetHelpTextureName(string toolName)
    {
        KeyValuePair<string, string>[] texturesAndConditions;
        if (m_toolsHelp.TryGetValue(toolName, out texturesAndConditions))
        {
            foreach (KeyValuePair<string, string> textureAndCondition in texturesAndConditions)
            {   
                if (!GameState.Has(textureAndCondition.Value))
                {
                    return textureAndCondition.Key;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null when no help texture applies; otherwise loads from Resources under
    /// "tools_help/texture/", and the "as" cast yields null if the asset is missing or is not a
    /// Texture.
    /// </summary>
    public static Texture GetHelpTexture( string toolName)
    {
        string textureName = GetHelpTextureName(toolName);
        if (textureName == string.Empty)
        {
            return null;
        }
        return Resources.Load("tools_help/texture/" + textureName) as Texture;
    }

    static Tool _RegisterToolEx(string toolName, int pieces, string inventoryZoom = null)
    {
        // The text before the first underscore names the folder: "key_red" gives
        // "tools/key/key_red" and an icon "tools/key/key_red_icon". A name without an underscore
        // makes IndexOf return -1, and Substring then throws.
        string textureName = "tools/" + toolName.Substring(0, toolName.IndexOf('_')) + "/" + toolName;
        Tool tool = new Tool( toolName, textureName + "_icon", textureName);
        tool.localizedName = Localization.GetString(toolName, "tools");
        tool.pieces = pieces;
        tool.inventoryZoom = inventoryZoom;
        if (inventoryZoom != null)
        {
            invZooms.Add(inventoryZoom, toolName);
        }
        Tools.RegisterTool(tool);
        return tool;
    }

    /// <summary>
    /// Registers a tool made of a single piece.
    /// </summary>
    static Tool _RegisterToolEx(string toolName, string inventoryZoom = null)
    {
        return _RegisterToolEx(toolName, 1, inventoryZoom);
    }

    static void _RegisterToolHelp(string toolName, KeyValuePair<string, string> textureCondition)
    {
        // Wraps the single pair in a one-element array; Add throws if the tool already has help
        // registered.
        m_toolsHelp.Add(toolName, new KeyValuePair<string, string>[] { textureCondition });
    }

    static void _RegisterToolHelp(string toolName, params KeyValuePair<string, string>[] textureConditions)
    {
        m_toolsHelp.Add(toolName, textureConditions);
    }

    static void _RegisterToolHelp(string toolName, string textureName)
    {
        // Pairs the texture with string.Empty as its condition key.
        _RegisterToolHelp(toolName, new KeyValuePair<string, string>(textureName, string.Empty));
    }

    /// <summary>
    /// Stops music and ambient noise, then either loads the in-game panel scene or, if it already
    /// exists, revalidates it and restores the hint cooldown, defaulting the state to 0. Afterwards
    /// the profile's last level is resumed; TryParse leaves 0 for a non-numeric value, so level 0
    /// would start.
    /// </summary>
    public static void StartPlaying(int defaulLevelNum = 1)
    {
        AudioSystem.StopMusic();
        AudioSystem.StopInternoise();
               
        if (IngamePanel.instance == null)
        {
            Application.LoadLevelAdditive(GetLevelName("ingame_panel")); 
            
        }
        else
        {
            IngamePanel.instance.ValidateStartState();
            GameState.SetIfNot("hint_cooldown", 0.0f);
            IngamePanel.instance.hintCooldown = (float)GameState.Get("hint_cooldown");
        }

        if (Profiles.current != null && Profiles.current.lastLevel.Length > 0)
        {
            int lastLevel = 0;
            int.TryParse(Profiles.current.lastLevel, out lastLevel);

            LevelController.StartLevel(lastLevel);
        }
        else
        {   
            LevelController.StartLevel(defaulLevelNum);
        }
    }

    /// <summary>
    /// Builds the system-style sprite as a hidden child at local z 1 on the GUI layer and removes
    /// its collider, so raycasts for the object under the pointer do not hit it. A null texture
    /// returns null and the cursor gets no system sprite.
    /// </summary>
    private static Sprite CreateSystemCursor(Cursor parent, Texture texture, Vector2 hotSpot)
    {
        Sprite res = null;
        if (texture != null)
        {
            res = Sprite.Create(parent.name + "(system)", null, texture, hotSpot, SYS_TEX_SIZE);
            res.transform.parent = parent.transform;
            res.gameObject.layer = LayerMask.NameToLayer( "GUI" );
            res.transform.localPosition = new Vector3( 0.0f, 0.0f, 1.0f );
            res.Hide();
            res.omitColliderAutoCreation = true;
            Destroy(res.GetComponent<MeshCollider>() ); // Here we suppose to have a mesh collider, just destroying it.
        }
        return res;
    }

    /// <summary>
    /// Builds one GameObject per cursor type, each animating a sprite sheet: the default sheet has
    /// 11x11 = 121 cells, uses 120 frames and loops at 14 fps, about 8.6 s per cycle. Every object
    /// is parented under the App instance, so s_instance must be set first. The hot spot is set
    /// before Init and FitToFrame.
    /// </summary>
    static void PrepareCursors()
    {
        s_cursors = new Dictionary<Cursor.Type, GameObject>();
        Cursor cur = null;
        GameObject obj = null;
        obj = new GameObject("GlobalCursorDefault");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(22, 86);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default") );
        cur.Hide();
        cur.colsCount = 11;
        cur.rowsCount = 11;
        cur.framesCount = 120;
        cur.FPS = 14;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        
        obj.transform.parent = instance.transform;

        // The default cursor gets only a sprite-based system cursor and no systemRepresentation
        // from a .cur file.
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/default"), new Vector2(0.0f, 32.0f));
        s_cursors.Add( Cursor.Type.Default, obj );

        obj = new GameObject("GlobalCursorZoom");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(39, 72);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/zoom"));
        cur.Hide();
        cur.colsCount = 7;
        cur.rowsCount = 7;
        cur.framesCount = 45;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        // Zoom and Apply load the same .cur file as their system representation but have different
        // system sprites.
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/zoom"), new Vector2(10.0f, 22.0f));
        s_cursors.Add(Cursor.Type.Zoom, obj);
        obj.transform.parent = instance.transform;

        obj = new GameObject("GlobalCursorApply");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(39, 72);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/gears"));
        cur.Hide();
        cur.colsCount = 6;
        cur.rowsCount = 6;
        cur.framesCount = 36;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/gears"), new Vector2(10.0f, 22.0f));
        s_cursors.Add(Cursor.Type.Apply, obj);
        obj.transform.parent = instance.transform;

        obj = new GameObject("GlobalCursorLeft");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(73, 34);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/left"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Left.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/left"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveLeft, obj);

        obj = new GameObject("GlobalCursorRight");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(36, 34);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Right.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/right"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveRight, obj);

        obj = new GameObject("GlobalCursorUp");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(38, 39);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/up"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Up.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/up"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveUp, obj);

        obj = new GameObject("GlobalCursorDown");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(37, 62);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/down"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 12;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        cur.Hide();
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Down.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/down"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveDown, obj);

        obj = new GameObject("GlobalCursorLeftUp");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(58, 34);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/left_up"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/LeftUp.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/left_up"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveLeftUp, obj);

        obj = new GameObject("GlobalCursorRightUp");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(36, 35);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right_up"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/RightUp.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/right_up"), new Vector2(16.0f,16.0f));
        s_cursors.Add(Cursor.Type.MoveRightUp, obj);
        s_cursors.Add(Cursor.Type.MoveLeftDown, obj);

        obj = new GameObject("GlobalCursorRightDown");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(35, 41);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/right_down"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/RightDown.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/right_down"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.MoveRightDown, obj);

        obj = new GameObject("GlobalCursorHand");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(20, 51);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/hand"));
        cur.Hide();
        cur.colsCount = 10;
        cur.rowsCount = 10;
        cur.framesCount = 96;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        // The static hand cursor has no systemRepresentation; the animated hand below loads
        // Hand.cur.
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/hand"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.Hand, obj);

        obj = new GameObject("GlobalCursorHandAnimated");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(20, 51);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/hand_anim"));
        cur.Hide();
        cur.colsCount = 5;
        cur.rowsCount = 4;
        cur.framesCount = 17;
        cur.FPS = 24;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.StartToEndCycled;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Hand.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/hand"), new Vector2(16.0f, 16.0f));
        s_cursors.Add(Cursor.Type.HandAnimated, obj);

        // collectors
        obj = new GameObject("PunishIn");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(4, 66);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default_in"));
        cur.Hide();
        cur.colsCount = 1;
        cur.rowsCount = 1;
        cur.framesCount = 1;
        cur.FPS = 32;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.None;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/apply"), new Vector2(0.0f, 32.0f));
        s_cursors.Add(Cursor.Type.PunishIn, obj);


        obj = new GameObject("PunishOut");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(4, 66);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/default_out"));
        cur.Hide();
        cur.colsCount = 1;
        cur.rowsCount = 1;
        cur.framesCount = 1;
        cur.FPS = 32;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.None;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/apply"), new Vector2(0.0f, 32.0f));
        s_cursors.Add(Cursor.Type.PunishOut, obj);


        obj = new GameObject("Slingshot");
        cur = obj.AddComponent<Cursor>();
        cur.hotSpot = new Vector2(4, 66);
        cur.Init(null, WebPTexturesCache.GetTextureEx("gui/cursor/slingshot"));
        cur.Hide();
        cur.colsCount = 1;
        cur.rowsCount = 1;
        cur.framesCount = 1;
        cur.FPS = 32;
        cur.FitToFrame();
        cur.Resize();
        cur.autoPlayType = ChangeType.None;
        obj.transform.parent = instance.transform;
        cur.systemRepresentation = LoadCursorFromFile(Application.dataPath + "/extra_data/system_cursors/Magnify.cur");
        cur.systemCursor = CreateSystemCursor(cur, WebPTexturesCache.GetTextureEx("gui/cursor/system/apply"), new Vector2(0.0f, 32.0f));
        s_cursors.Add(Cursor.Type.Slingshot, obj);

        // Puts every registered cursor object on the GUI layer; an object registered under two
        // types is simply set twice.
        foreach (GameObject gObject in s_cursors.Values)
        {
            gObject.layer = LayerMask.NameToLayer("GUI");
        }
    }

    /// <summary>
    /// Every handler receives the split command line, with the command name in slot 0 and arguments
    /// after it, and returns the text the console prints.
    /// </summary>
    static void _RegisterConsoleCommands()
    {
        Console.RegisterCommand("loadlevel", LoadLevelCommand);
        Console.RegisterCommand("winlevel", WinLevel);
        Console.RegisterCommand("addhint", AddHint);
        Console.RegisterCommand("addtool", AddToolCommand);
        Console.RegisterCommand("resetstates", ResetGameStatesCommand);
        Console.RegisterCommand("setstate", SetGameState);
        Console.RegisterCommand("loggamestates", LogGameStates);
        Console.RegisterCommand("win", WinLevelCommand);
        Console.RegisterCommand("activatepanel", ActivatePanel); 
        Console.RegisterCommand("openinventory", OpenInventoryCommand);
        Console.RegisterCommand("gettools", GetTools);
        Console.RegisterCommand("texturesmemoryusage", TexturesMemoryUsage);
        Console.RegisterCommand("viewscreensize", ViewScreenSize);
        Console.RegisterCommand("unloadunusedmemory", UnloadUnusedMemory);
        Console.RegisterCommand("dumprootobjects", DumpRootObjects);
        Console.RegisterCommand("resetsystemstates", ResetSystemStates);
        Console.RegisterCommand("enablediarypages", EnableDiaryPages);
        Console.RegisterCommand("setsystemstate", SetSystemState);
        Console.RegisterCommand("takeachievements", TakeAchievements);
        Console.RegisterCommand("sethdstate", SetHDState);
        Console.RegisterCommand("getalltools", GetAllTools);
        Console.RegisterCommand("topscreenname", TopScreenName);
        Console.RegisterCommand("settutorialstep", SetTutorialStep);
    }

    static string TopScreenName(string[] commandInput)
    {
        // Returns the name of the top screen, or a fixed message when the stack is empty.
        Screen topScreen = screenStack.Top();
        if (topScreen != null)
        {
            return screenStack.Top().name;
        }
        return "empty screen stack";
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any case; anything else returns the parse error text
    /// and leaves AppState untouched.
    /// </summary>
    static string SetHDState(string[] commandInput)
    {
        if (commandInput.Length < 2)
        {
            return "not enough arguments";
        }
        bool flagHD = false;
        try
        {
            flagHD = bool.Parse(commandInput[1]);
        }
        catch (Exception)
        {
            return "parse argument error";
        }
        AppState.Set("HD_TEXTURE_STATE_IS_", flagHD);
        return "hd textures is " + (flagHD ? "enabled" : "disabled");
    }

    static string ActivatePanel(string[] commandInput)
    {
        GameState.Set("robot_in_panel", true);
		GameState.Set("thoughtscope_in_panel", true);
        return "robot and thoughtscope activated";
    }

    static string ResetSystemStates(string[] commandInput)
    {
        AppState.Reset();
        return "resetting system states";
    }

    static string EnableDiaryPages(string[] commandInput)
    {
        return "all diary pages enabled";
    }

    static string TakeAchievements(string[] commandInput)
    {
        // Sets the 14 flags find_achievements_part_0 through find_achievements_part_13.
        for (int i = 0; i < 14; ++i)
        {
            GameState.Set("find_achievements_part_" + i, true);
        }
        return "all achievements enabled";
    }

    /// <summary>
    /// Adds every registered tool with all of its pieces found, then reloads the inventory once at
    /// the end.
    /// </summary>
    static string GetAllTools(string[] commandInput)
    {
        foreach (KeyValuePair<string, Tool> pair in Tools.Registered())
        {
            Tool tool = Tools.Add(pair.Key);
            if (tool != null)
            {
                tool.piecesFound = tool.pieces;
            }
        }
        
        InventoryPanel.Reload(true);
        return "all tools added";
    }

    static string MemoryUsage(string[] commandInput)
    {
        return (MemoryDiagnostic.GetUsedMemory() / 1024.0).ToString() + " mb";
    }

    /// <summary>
    /// Lists the names of parentless GameObjects, one per line; FindObjectsOfType returns only
    /// active objects.
    /// </summary>
    static string DumpRootObjects(string[] commandInput)
    {
        string ret = string.Empty;
        UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
        for (int i = 0; i < objs.Length; ++i)
        {
            GameObject gobj = objs[i] as GameObject;
            if (gobj.transform.parent == null)
            {
                ret += gobj.name + "\n";
            }
        }
        return ret;
    }

    static string UnloadUnusedMemory(string[] commandInput)
    {
        Resources.UnloadUnusedAssets();
        return string.Empty;
    }
 
    static string TexturesMemoryUsage(string[] commandInput)
    {
        return "textures usage: " + MemoryDiagnostic.GetTexturesMemoryUsage() + "??";
    }

    static string ViewScreenSize(string[] commandInput)
    {
        return "screen size: " + ScreenWidth + "x" + ScreenHeight + "\nUI size: " + UI.viewSize;
    }

    /// <summary>
    /// Builds an argument array shaped like "addtool name1 name2 …" from the ApplyToolTask entries
    /// of the top Scene's active tasks. A count above 1 means at least one tool name follows the
    /// placeholder in slot 0. A name can appear more than once, and AddToolCommand then marks that
    /// tool again.
    /// </summary>
    static string GetTools(string[] commandInput)
    {
        List<string> toolsList = new List<string>();
      
        Scene topScene = screenStack.Top() != null ? screenStack.Top().GetComponent<Scene>() : null;

        if(topScene != null)
        {
            toolsList.Add("addtool ");
            foreach (KeyValuePair<string, List<Task>> pair in topScene.activeTasks)
            {
                foreach (Task currTask in pair.Value)
                {
                    ApplyToolTask toolTask = currTask as ApplyToolTask;
                    if (toolTask != null)
                    {
                        toolsList.Add(toolTask.toolName);    
                    }
                }
            }

            if (toolsList.Count > 1)
            {
                return AddToolCommand(toolsList.ToArray());
            }
        }
        return "no active tools";
    }

    static string ResetGameStatesCommand(string[] commandInput)
    {
        // Resets every game state and then revalidates the in-game panel, if one exists, against
        // the reset values.
        GameState.Reset();

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.ValidateStartState();
        }

        return "resetting game states";
    }

    /// <summary>
    /// Tries bool, then float, then keeps the raw string: "setstate door true" stores a bool,
    /// "setstate coins 3" fails bool.Parse and stores 3.0 as a float, and "setstate name abc"
    /// stores the string. float.Parse follows the current culture's number format.
    /// </summary>
    static string SetGameState(string[] commandInput)
    {
        if (commandInput.Length < 3)
        {
            return "not enough arguments";
        }

        string state = commandInput[1];

        try
        {
            bool flag = bool.Parse(commandInput[2]);
            GameState.Set(state, flag);

            return "setting state " + state + " to " + flag + " as bool";
        }
        catch (Exception) {}

        try
        {
            float number = float.Parse(commandInput[2]);
            GameState.Set(state, number);

            return "setting state " + state + " to " + number + " as float";
        }
        catch (Exception) { }

        GameState.Set(state, commandInput[2]);

        return "setting state " + state + " to " + commandInput[2] + " as string";
    }

    /// <summary>
    /// Same bool, then float, then string order as SetGameState, but writes to AppState.
    /// </summary>
    static string SetSystemState(string[] commandInput)
    {
        if (commandInput.Length < 3)
        {
            return "not enough arguments";
        }

        string state = commandInput[1];

        try
        {
            bool flag = bool.Parse(commandInput[2]);
            AppState.Set(state, flag);

            return "setting system state " + state + " to " + flag + " as bool";
        }
        catch (Exception) { }

        try
        {
            float number = float.Parse(commandInput[2]);
            AppState.Set(state, number);

            return "setting system state " + state + " to " + number + " as float";
        }
        catch (Exception) { }

        AppState.Set(state, commandInput[2]);

        return "setting system state " + state + " to " + commandInput[2] + " as string";
    }

    static string LogGameStates(string[] commandInput)
    {
        foreach (KeyValuePair<string, object> state  in GameState.GetAll())
        {
            Console.LOG(state.Key + " is " + state.Value);
        }

        return string.Empty;
    }

    /// <summary>
    /// For each name after the command: a tool already in the inventory gets all its pieces marked
    /// found, a registered tool not yet owned is added with all pieces, and an unknown name is only
    /// logged. The inventory reloads after every tool that changes.
    /// </summary>
    static string AddToolCommand( string[] commandInput )
    {
        if (commandInput.Length < 2)
        {
            return "not enough arguments";
        }

        for ( int i = 1; i < commandInput.Length; i++)
        {
	        string toolName = commandInput[i];
            Tool tool = Tools.Get(toolName);
            if (tool != null)
            {
                tool.piecesFound = tool.pieces;
                Console.LOG("tool " + toolName + " already found");
                InventoryPanel.Reload( true );
            }
            else
            {
                if (Tools.Registered().ContainsKey(toolName))
                {
                    tool = Tools.Add(toolName);
                    tool.piecesFound = tool.pieces;
                    InventoryPanel.Reload( true );

                    Console.LOG("adding " + toolName + " to inventory");
                }
                else
                {
                    Console.LOG("tool " + toolName + " does not exist");
                }
            }	
        }

        return string.Empty;
    }

    /// <summary>
    /// Adds the parsed count to the hint total, so a negative number lowers it, and mirrors the
    /// total on the in-game panel if it exists.
    /// </summary>
    static string AddHint(string[] commandInput)
    {
        if ( commandInput.Length < 2 )
        {
            return "not enough arguments";
        } 


        int count = 1;
        try
        {
            count = int.Parse(commandInput[1]);

        }
        catch (FormatException)
        {
            return "first argument should be integer";
        }

        HOGenerator.hintsCount += count;
        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.textHintsCount = HOGenerator.hintsCount;
        }
        return string.Empty;
    }

    static string WinLevel(string[] commandInput)
    {

        // Dispatches on the current level mode; any mode not listed does nothing and still returns
        // an empty string.
        switch (LevelController.levelMode)
        {
            case LevelController.LevelMode.Pairs:
            case LevelController.LevelMode.Tripples:
            case LevelController.LevelMode.TripplesPairs:
            case LevelController.LevelMode.Halfs:
            case LevelController.LevelMode.BlackWhite:
            case LevelController.LevelMode.Heap:
            case LevelController.LevelMode.BigSmall:
                HOGenerator.WinLevel();
                break;
            case LevelController.LevelMode.Sliders:
                SlidersGame.Win();
                break;
            case LevelController.LevelMode.Puzzle:
                GameController.Win();
                break;
            default:
                break;
        }
        return string.Empty;
    }

    static string LoadLevelCommand(string[] commandInput)
    {
        if (commandInput.Length < 2)
        {
            return "not enough arguments";
        }

        int levelNumber = 1;
        try
        {
            levelNumber = int.Parse(commandInput[1]);

        }
        catch (FormatException)
        {
            return "first argument should be integer";
        }

        // Only negative numbers are rejected, so level 0 is accepted.
        if (levelNumber < 0)
        {
            return "level num should be positive.";
        }
        
        LevelController.StartLevel(levelNumber);

        return "loading level " + levelNumber;
    }

    /// <summary>
    /// Checks the top screen as a minigame first and as a hidden-object scene second, and completes
    /// whichever it matches.
    /// </summary>
    static string WinLevelCommand(string[] commandInput)
    {
        Screen topScreen = screenStack.Top();
        if (topScreen != null)
        {
            MinigameScene mgScene = topScreen as MinigameScene;
            if (mgScene != null)
            {
                mgScene.OnComplete();
                return "trying to win mg " + mgScene.name;
            }
            else
            {
                HiddenObjectScene hoScene = topScreen as HiddenObjectScene;
                if (hoScene != null)
                {
                    hoScene.OnComplete();        
                    return "trying to win ho " + hoScene.name;
                }
                else
                {
                    //not mg or ho scene
                    return "Win command error: screen is neither minigame or hidden object scene";
                }   
            }
        }
        else
        {
            //screen stack is empty
            return "Win command error: no screen in screen stack";
        }
        
    }

    static string OpenInventoryCommand(string[] commandInput)
    {
        
        return "opening inventory manually";
    }

    static string SetTutorialStep(string[] commandInput)
    {
        if (commandInput.Length < 2)
        {
            return "not enough arguments";
        }

        int step = 1;
        try
        {
            step = int.Parse(commandInput[1]);

        }
        catch (FormatException)
        {
            return "first argument should be integer";
        }

        if (step < 0)
        {
            return "tutorial step should be positive.";
        }
        
        return "tutorial's step set to " + step;
    }

    /// <summary>
    /// Reads app.ini once: beside the data folder in a build, or under "build_survey" in the
    /// working directory inside the editor. Cheats are on only when "CommandLineInit" parses to the
    /// fixed number compared here. A missing file, a missing key or an unparsable value leaves them
    /// off, and the result is cached either way.
    /// </summary>
    static bool CheatsEnable()
    {
        if ( s_cheatsFileRead )
        {
            return s_cheatsEnabled;
        }

        string curPath = !Application.isEditor ? Application.dataPath + "/../" : Path.Combine(Directory.GetCurrentDirectory(), "build_survey");

        curPath = Path.Combine(curPath, INI_FILE_NAME);

        if (File.Exists(curPath))
        {
            StringTable table = new StringTable();
            table.Load(curPath);
            try
            {
                s_cheatsEnabled = int.Parse(table.GetString("CommandLineInit")) == 1953658213;
            }
            catch
            {
                s_cheatsEnabled = false;
            }
        }

        s_cheatsFileRead = true;

        return s_cheatsEnabled;
    }

    /// <summary>
    /// These helpers write build-wide constants through ref arguments, and the matching upper-case
    /// properties read them.
    /// </summary>
    private static void IS_REALLY_CHEATS_ENABLED( ref bool flag )
    {
        flag = CheatsEnable();
    }

    private static void IS_REALLY_SURVEY(ref bool flag)
    {
        flag = false;
    }

    private static void IS_REALLY_DEMO(ref bool flag)
    {
        flag = false;
    }

	private static void IS_REALLY_COLLECTORS_EDITION(ref bool flag)
	{
		flag = true;
	}

    private static void GET_REAL_PRODUCT_NAME(ref string name)
    {
        name = "Spirit of the Ancient Forest";
    }

    private static void GET_REAL_PRODUCT_CODENAME(ref string name)
    {
        name = "spiritoftheancientforest";
    }

    private static void GET_REAL_PUBLISHER(ref Publisher pbl)
    {
        pbl = Publisher.PELLARA;
    }

    /// <summary>
    /// Native fullscreen callback: switches to the opposite of the current fullscreen state.
    /// </summary>
    public static void FullscreenModeChanged()
    {
        SetFullscreen(!UnityEngine.Screen.fullScreen);
    }

    public static void DOLOG(string str)
    {
        LOG.Log(str);
    }

    /// <summary>
    /// Saves the profiles; OnApplicationQuit calls it after clearing the screen stack.
    /// </summary>
    public static void Close()
    {
        Profiles.Save();
    }

    private static void StaticUpdate()
    {
        _UpdateMouse();
        _UpdateKeyboard();
    }

    /// <summary>
    /// Scales the raw pointer by s_mouseScale. When the logical screen and the view differ, x is
    /// compressed into the centred view: with a 1920 screen and a 1440 view, x = 1920 becomes
    /// 1920·1440/1920 + 240 = 1680, and x = 0 becomes 240.
    /// </summary>
    public static Vector3 mousePosition
    {
        get
        {
            Vector3 position = Input.mousePosition;
            position.Scale(s_mouseScale);

            if (screenSize != UI.viewSize)
            {
                position.x = position.x * UI.viewSize.x / ScreenWidth + (ScreenWidth - UI.viewSize.x) / 2.0f;
            }

            return position;
        }
    }

    public static Vector2 mousePosition2D
    {
        get
        {
            return mousePosition;
        }
    }

    /// <summary>
    /// Both helpers set true, so this becomes an asynchronous load with the animation.
    /// </summary>
    public static void LoadLevel(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        bool loadAsync = false;
        ShowLoadLevelAsync(ref loadAsync);

        LoadLevel(levelID, loadAsync, showAnimation);
    }

    /// <summary>
    /// Replaces the whole screen set: the stack is cleared, unused audio and assets are unloaded,
    /// and the mouse filter is reset so input is not limited to responders of the old level, before
    /// the scene is loaded additively.
    /// </summary>
    public static void LoadLevel(string levelID, bool async, bool showAnimation)
    {
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);

        screenStack.Clear();
        AudioSystem.UnloadUnusedData();
        Resources.UnloadUnusedAssets();
        SetTargetResponder(null);

        if (async)
        {
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        }
        else
        {
            Application.LoadLevelAdditive(GetLevelName(levelID));
        }
    }

    public static void LoadLevelWithoutAnim(string levelID)
    {
        LoadLevel(levelID, false, false);
    }

    /// <summary>
    /// Defers the load through a timer on the App instance, so s_instance must exist.
    /// </summary>
    public static void LoadLevel(string levelID, float delay)
    {
        s_instance.AddTimer(delay, timer =>
        {
            LoadLevel(levelID);
        });
    }

    public static void LoadLevelAsync(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        // ShowLoadingAnim runs here and again inside LoadLevel with the same arguments.
        LoadingAnimation.ShowLoadingAnim(true, showAnimation);
        LoadLevel(levelID, true, showAnimation);
    }

    /// <summary>
    /// Like LoadLevel, but it skips the audio unload and decides between async and sync loading by
    /// the animation flag.
    /// </summary>
    public static void MobileLoadLevel(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        LoadingAnimation.ShowLoadingAnim(true, showAnimation);

        screenStack.Clear();
        Resources.UnloadUnusedAssets();
        SetTargetResponder(null);

        if (showAnimation)
        {
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        }
        else
        {
            Application.LoadLevelAdditive(GetLevelName(levelID));
        }
    }

    public static void LoadScreen(string levelID)
    {
        LoadScreenStandalone(levelID);
    }

    /// <summary>
    /// Loads a screen on top of the current ones: the top screen is frozen, not removed, and the
    /// stack is not cleared.
    /// </summary>
    private static void LoadScreenStandalone(string levelID)
    {
        Screen topScreen = screenStack.Top();
        if (topScreen != null)
        {
            Debug.Log("freezing " + topScreen.name);
            topScreen.Freeze();
        }

        Application.LoadLevelAdditive(GetLevelName(levelID));
    }

    public static void LoadScreen(string levelID, float delay)
    {
        s_instance.AddTimer(delay, timer =>
        {
            LoadScreen(levelID);
        });
    }

    public static void LoadScreenAsync(string levelID)
    {
        bool showAnimation = false;
        ShowLoadingAnimationRules(ref showAnimation);

        LoadScreen(levelID, true, showAnimation);
    }

    public static void LoadScreen(string levelID, bool async, bool showAnimation)
    {
        // Passes false as the first argument, where level loads pass true.
        LoadingAnimation.ShowLoadingAnim(false, showAnimation);

        Screen topScreen = screenStack.Top();
        if (topScreen != null)
        {
            topScreen.Freeze();
        }

        if (async)
        {
            Application.LoadLevelAdditiveAsync(GetLevelName(levelID));
        }
        else
        {
            Application.LoadLevelAdditive(GetLevelName(levelID));
        }
    }

    /// <summary>
    /// Sort comparison that orders hits by ascending z of the hit transform, so a hit at z -5 comes
    /// before one at z 3; the rays are cast toward +z, so the first entry is the one nearest the
    /// ray's start.
    /// </summary>
    public static int HitCloser(RaycastHit r1, RaycastHit r2)
    {
        if (r1.transform.position.z == r2.transform.position.z)
        {
            return 0;
        }

        if (r1.transform.position.z > r2.transform.position.z)
        {
            return 1;
        }

        return -1;
    }

    public static bool HitTestItemWithSeek(Collider collider, Vector2 seek)
    {
        if (collider == null)
        {
            return false;
        }

        Vector3 origin = mousePosition;
        origin.z = -10000.0f;

        RaycastHit hit;
        // The ray starts at z -10000 and is 10000 long, so only colliders up to z 0 can be hit.
        return collider.Raycast(new Ray(origin + new Vector3(seek.x, seek.y, 0.0f), new Vector3(0.0f, 0.0f, 1.0f)), out hit, 10000.0f);
    }

    public static bool HitTestItemWithSeek(Collider collider)
    {
        return HitTestItemWithSeek(collider, InventoryPanel.iconSeek);
    }

    public static bool HitTestItem(Collider collider)
    {
        return HitTestItemWithSeek(collider, Vector2.zero);
    }

    /// <summary>
    /// Runs once per frame from StaticUpdate and sends pointer events to the responder under the
    /// mouse, then decides between the custom and the operating-system cursor.
    /// </summary>
    private static void _UpdateMouse()
    {
        // Recomputed every frame, so changes in window size are followed.
        s_mouseScale = new Vector3(1.0f * ScreenWidth / UnityEngine.Screen.width, 1.0f * ScreenHeight / UnityEngine.Screen.height, 1.0f);

        Vector3 mousePos = mousePosition;

        // While a tracking or drag coroutine runs, it drives the cursor itself, and routing and
        // cursor visibility are left untouched here.
        if (s_trackingMouse)
        {
            return;
        }

        Vector2 mousePos2D = new Vector2(mousePos.x, mousePos.y);
        mousePos.z = -10000.0f;

        // Outside the logical screen the current responder gets MouseLeft, the custom cursor is
        // hidden, and the operating-system cursor is shown.
        if (mousePos.x < 0 || mousePos.x > ScreenWidth || mousePos.y < 0 || mousePos.y > ScreenHeight)
        {
            if (s_objUnderMouse)
            {
                s_objUnderMouse.MouseLeft(mousePos2D);
                s_objUnderMouse = null;
            }

            if (s_currentCursor != null)
            {
                s_currentCursor.Hide();
                s_currentCursor.useSystemCursor = false;
            }

            UnityEngine.Cursor.visible = true;
            return;
        }

        MouseResponder responder = _GetObjUnderMouse();
        if (responder == null)
        {
            // With nothing hit, the top screen acts as the responder, so background clicks still
            // reach it.
            responder = screenStack.Top();
        }

        if (!s_pinchedNow)
        {
            if (s_objUnderMouse != responder)
            {
                if (s_objUnderMouse)
                {
                    s_objUnderMouse.MouseLeft(mousePos2D);
                }

                if (responder)
                {
                    if (s_targetResponders == null || s_targetResponders.Contains(responder))
                    {
                        responder.MouseEntered(mousePos2D);
                    }
                    else if (currentCursor != Cursor.Type.Default)
                    {
                        PushCursor(Cursor.Type.Default);
                    }
                }

                s_objUnderMouse = responder;
            }
            else if (s_objUnderMouse && s_mousePosition != mousePos2D)
            {
                if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
                {
                    s_objUnderMouse.MouseMoved(mousePos2D);
                }
            }
        }

        s_mousePosition = mousePos2D;

        if (s_objUnderMouse)
        {
            if (s_targetResponders == null || s_targetResponders.Contains(s_objUnderMouse))
            {
                if (!s_pinchedNow)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        s_objUnderMouse.LeftMouseDown(s_mousePosition);
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        // Cleared before LeftMouseUp so the responder can set it to keep the tool;
                        // if it stays false, the tool is dropped unless the click-taken callback
                        // returns false.
                        Scene.m_dontDropTool = false;
                        s_objUnderMouse.LeftMouseUp(s_mousePosition);

                        if (!Scene.m_dontDropTool && GenericPanel<InventoryPanel>.instance != null)
                        {
                            bool dropTool = true;
                            bool takedByClick = GenericPanel<InventoryPanel>.instance.toolTakedByClick;

                            if (takedByClick && wrongToolApplyingByClick != null)
                            {
                                dropTool = wrongToolApplyingByClick.Invoke(s_objUnderMouse);
                            }

                            if (dropTool)
                            {
                                if (wrongToolApplying != null)
                                {
                                    wrongToolApplying(s_objUnderMouse);
                                }
                                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                            }
                        }
                    }

                    if (Input.GetMouseButtonDown(1))
                    {
                        s_objUnderMouse.RightMouseDown(s_mousePosition);
                    }

                    if (Input.GetMouseButtonUp(1))
                    {
                        s_objUnderMouse.RightMouseUp(s_mousePosition);
                    }
                }

                bool toolActive = GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null;

                // A two-finger touch starting begins a zoom on the current responder, but only
                // when no tool is held.
                if (UnityEngine.Input.touchCount == 2)
                {
                    if (UnityEngine.Input.touches[0].phase == TouchPhase.Began || UnityEngine.Input.touches[1].phase == TouchPhase.Began)
                    {
                        if (!toolActive)
                        {
                            s_objUnderMouse.BegamZoom();
                            s_zoomedObj = s_objUnderMouse;
                        }
                    }
                }

                float zoomFactor;
                // Zoom factors go only to the object that began the zoom, and only while it stays
                // under the pointer.
                if (!toolActive && s_zoomedObj == s_objUnderMouse && Input.ZoomGestur(out zoomFactor))
                {
                    s_objUnderMouse.Zoom(zoomFactor);
                }
            }
        }

        if (UnityEngine.Input.touchCount == 0)
        {
            s_pinchedNow = false;
        }

        _ShowCurrentCursor();

        bool showSystemCursor;
        // The operating-system cursor shows when system-cursor mode is on and the current cursor
        // has no system sprite, or when there is no custom cursor at all and the type is not None.
        if (s_useSystemCursor && (s_currentCursor == null || s_currentCursor.systemCursor == null))
        {
            showSystemCursor = true;
        }
        else
        {
            showSystemCursor = s_currentCursor == null && s_currentCursorType != Cursor.Type.None;
        }
        UnityEngine.Cursor.visible = showSystemCursor;
    }

    public static bool ZoomGestur(out float factor, out float delta)
    {
        bool zoomed = Input.ZoomGestur(out factor, out delta);
        if (zoomed)
        {
            s_pinchedNow = true;
        }
        return zoomed;
    }

    /// <summary>
    /// Casts along +z from the pointer with a layer mask, drops rejected hits and takes the
    /// nearest. If that object has a RayCaster, its hit texture coordinate is used as a viewport
    /// point for the RayCaster's camera, and a second cast with its own mask picks the final
    /// responder.
    /// </summary>
    private static MouseResponder _GetObjUnderMouse()
    {
        Vector3 origin = mousePosition;
        origin.z = -10000.0f;

        List<RaycastHit> hits = new List<RaycastHit>(Physics.RaycastAll(origin, new Vector3(0.0f, 0.0f, 1.0f), float.PositiveInfinity, 268402687));
        hits.RemoveAll(hitRemove);
        hits.Sort(HitCloser);

        MouseResponder responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;

        if (responder != null)
        {
            RayCaster rayCaster = responder.gameObject.GetComponent<RayCaster>();
            if (rayCaster != null)
            {
                RaycastHit firstHit = hits[0];
                hits = new List<RaycastHit>(Physics.RaycastAll(rayCaster.camera.ViewportPointToRay(firstHit.textureCoord), float.PositiveInfinity, 32768));
                hits.RemoveAll(hitRemove);
                hits.Sort(HitCloser);

                responder = hits.Count > 0 ? hits[0].collider.GetComponent<MouseResponder>() : null;
            }
        }

        if (CHEATS_ENABLED && s_debugInformer != null)
        {
            // With cheats enabled, the hit list is handed to the debug informer; after a second
            // cast it holds the second cast's hits.
            s_debugInformer.rayHits = hits.ToArray();
        }

        return responder;
    }

    private static void _ShowCurrentCursor()
    {
        if (s_currentCursor)
        {
            // Keeps the cursor object at the pointer at z -9999, in front of the raycast start at
            // z -10000.
            s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999.0f);
            s_currentCursor.visible = !s_useSystemCursor;
            s_currentCursor.useSystemCursor = s_useSystemCursor;
        }
    }

    /// <summary>
    /// Ignored while another track or drag runs; otherwise the update callback gets the pointer
    /// every frame until the left button is released, and then the finish callback runs and the
    /// flag is cleared.
    /// </summary>
    public static void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
    {
        if (s_trackingMouse)
        {
            return;
        }

        s_trackingMouse = true;
        s_onMouseTrackUpdate = onTrackUpdate;
        s_onMouseTrackFinalize = onTrackFinish;

        s_instance.StartCoroutine(s_instance.DoTrackMouse());
    }

    private IEnumerator DoTrackMouse()
    {
        // GetMouseButtonUp is true only in the frame of release, so the loop ends in that frame.
        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            ContinueMouseTracking();
            yield return null;
        }

        _ShowCurrentCursor();
        FinishMouseTracking();
        yield return null;
    }

    /// <summary>
    /// Ignored while another track or drag runs; the callbacks and item stay in static fields until
    /// DoDragItem clears them.
    /// </summary>
    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, Transform sceneTransform, bool ignorePointAndTap = false)
    {
        if (s_trackingMouse)
        {
            return;
        }

        s_trackingMouse = true;
        s_onDragFinish = onDragFinish;
        s_onDragAbort = onDragAbort;
        s_draggedItem = item;

        s_instance.StartCoroutine(s_instance.DoDragItem(sceneTransform, ignorePointAndTap));
    }

    public static void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort, bool ignorePointAndTap = false)
    {
        DragItem(item, onDragFinish, onDragAbort, null, ignorePointAndTap);
    }

    /// <summary>
    /// A press-and-drag moves the item until release, and a right click aborts it. A release within
    /// 5 units of the start counts as a tap: pressing at (100,100) and releasing at (103,102) is
    /// about 3.6 units, so the item then follows the pointer until the next left press drops it or
    /// a right press aborts it. An abort, or a finish callback returning false, puts the item back.
    /// </summary>
    private IEnumerator DoDragItem(Transform sceneTransform, bool ignorePointAndTap = false)
    {
        bool waitingForNextClick = false;
        Vector2 initialMousePos = mousePosition;
        Vector2 initialItemPos = s_draggedItem.pos;
        float originalZ = s_draggedItem.z;

        OverrideCursor(Cursor.Type.Hand);

        bool aborted = false;
        while (!Input.GetMouseButtonUp(0))
        {
            _ShowCurrentCursor();
            s_draggedItem.globalPos = CorrectDragPos(mousePosition);
            // The item is raised to z -450 while it moves; its original z is restored at the end.
            s_draggedItem.z = -450.0f;

            if (Input.GetMouseButtonDown(1))
            {
                aborted = true;
                break;
            }

            yield return null;
        }

        if (!ignorePointAndTap && !waitingForNextClick && !aborted)
        {
            Vector2 currentMousePos = mousePosition;
            if (Vector2.Distance(initialMousePos, currentMousePos) < 5.0f)
            {
                waitingForNextClick = true;
                while (true)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        s_draggedItem.globalPos = CorrectDragPos(mousePosition);
                        break;
                    }

                    _ShowCurrentCursor();
                    s_draggedItem.globalPos = CorrectDragPos(mousePosition);

                    if (Input.GetMouseButtonDown(1))
                    {
                        aborted = true;
                        break;
                    }

                    yield return null;
                }
            }
        }

        if (aborted)
        {
            s_draggedItem.pos = initialItemPos;
            if (s_onDragAbort != null)
            {
                s_onDragAbort(mousePosition);
            }
        }
        else if (s_onDragFinish != null && !s_onDragFinish.Invoke(mousePosition))
        {
            s_draggedItem.pos = initialItemPos;
        }

        s_draggedItem.z = originalZ;
        // Clears the drag state and the position remap, ends tracking, and removes the cursor
        // override set at the start.
        s_draggedItem = null;
        s_onDragFinish = null;
        s_correctDragPos = null;
        s_trackingMouse = false;

        OverrideCursor(null);
        yield return null;
    }

    public static System.Func<Vector2, Vector2> correctDragPos
    {
        get
        {
            return s_correctDragPos;
        }
        set
        {
            s_correctDragPos = value;
        }
    }

    /// <summary>
    /// Returns the position unchanged when no remap is installed.
    /// </summary>
    private static Vector2 CorrectDragPos(Vector2 v)
    {
        if (correctDragPos != null)
        {
            v = correctDragPos(v);
        }
        return v;
    }

    private static void ContinueMouseTracking()
    {
        if (s_onMouseTrackUpdate != null)
        {
            s_onMouseTrackUpdate(mousePosition);
        }
    }

    private static void FinishMouseTracking()
    {
        if (s_onMouseTrackFinalize != null)
        {
            s_onMouseTrackFinalize(mousePosition);
        }
        s_trackingMouse = false;
    }

    public static MouseResponder objectUnderMouse
    {
        get
        {
            // While tracking, the cached responder is not refreshed, so a fresh raycast is made
            // instead.
            return s_trackingMouse ? _GetObjUnderMouse() : s_objUnderMouse;
        }
    }

    public static bool trackingMouse
    {
        get
        {
            return s_trackingMouse;
        }
    }

    /// <summary>
    /// F11 saves a numbered screenshot in the user's Pictures folder: with existing files ending
    /// "_screenshot1.png" and "_screenshot4.png", the next one is number 5. Names whose middle part
    /// is not an integer are ignored.
    /// </summary>
    private static void _UpdateKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            string picturesPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            DirectoryInfo directory = new DirectoryInfo(picturesPath);
            FileInfo[] files = directory.GetFiles(PRODUCT_CODENAME + "_screenshot*.png");

            int maxNumber = 0;
            foreach (FileInfo file in files)
            {
                int start = file.Name.IndexOf("_screenshot") + "_screenshot".Length;
                int number;
                if (int.TryParse(file.Name.Substring(start, file.Name.IndexOf(".png") - start), out number) && number > maxNumber)
                {
                    maxNumber = number;
                }
            }

            Application.CaptureScreenshot(picturesPath + "/" + PRODUCT_CODENAME + "_screenshot" + (maxNumber + 1) + ".png");
        }
    }

    public static void Render()
    {
    }

    /// <summary>
    /// Starts a fresh stack each call and pushes the default cursor.
    /// </summary>
    private static void _InitCursors()
    {
        s_cursorStack = new Stack<Cursor.Type>();

        if (s_cursors == null)
        {
            s_cursors = new Dictionary<Cursor.Type, GameObject>();
        }

        PushCursor(Cursor.Type.Default);
    }

    public static void PushCursor(Cursor.Type cursor)
    {
        s_cursorStack.Push(cursor);
        _SetCursor(cursor);
    }

    /// <summary>
    /// Popping the last entry leaves the current cursor on screen, because there is nothing to
    /// peek.
    /// </summary>
    public static void PopCursor()
    {
        if (s_cursorStack.Count > 0)
        {
            s_cursorStack.Pop();
        }

        if (s_cursorStack.Count > 0)
        {
            _SetCursor(s_cursorStack.Peek());
        }
    }

    public static Cursor.Type? currentCursor
    {
        get
        {
            return s_currentCursorType;
        }
    }

    /// <summary>
    /// An active override wins over the requested type. An unknown type leaves no custom cursor but
    /// still records the type, which _UpdateMouse uses to decide on the operating-system cursor.
    /// </summary>
    private static void _SetCursor(Cursor.Type cursor)
    {
        Cursor.Type cursorType = s_cursorOverride.HasValue ? s_cursorOverride.Value : cursor;

        if (s_currentCursorType != cursorType)
        {
            if (s_currentCursor != null)
            {
                s_currentCursor.Hide();
                s_currentCursor.useSystemCursor = false;
            }

            if (s_cursors.ContainsKey(cursorType))
            {
                GameObject cursorObject = s_cursors[cursorType];
                s_currentCursor = cursorObject.GetComponent<Cursor>();
                s_currentCursor.visible = !s_useSystemCursor;
                s_currentCursor.useSystemCursor = s_useSystemCursor;
            }
            else
            {
                s_currentCursor = null;
            }

            s_currentCursorType = cursorType;

            if (s_currentCursor)
            {
                s_currentCursor.transform.position = new Vector3(mousePosition.x, mousePosition.y, -9999.0f);
            }
        }
    }

    /// <summary>
    /// Passing null removes the override and shows the top of the cursor stack again; setting the
    /// same value twice does nothing.
    /// </summary>
    public static void OverrideCursor(Cursor.Type? cursorOverride)
    {
        if (s_cursorOverride != cursorOverride)
        {
            s_cursorOverride = cursorOverride;

            if (s_cursorOverride.HasValue)
            {
                _SetCursor(s_cursorOverride.Value);
            }
            else if (s_cursorStack.Count > 0)
            {
                _SetCursor(s_cursorStack.Peek());
            }
        }
    }

    /// <summary>
    /// Logical size fixed in the static constructor, not the window's pixel size.
    /// </summary>
    public static Point screenSize
    {
        get
        {
            return s_screenSize;
        }
    }

    public static int ScreenWidth
    {
        get
        {
            return s_screenSize.x;
        }
    }

    public static int ScreenResolutionWidth
    {
        get
        {
            return s_screenResolution.x;
        }
    }

    public static int ScreenResolutionHeight
    {
        get
        {
            return s_screenResolution.y;
        }
    }

    public static int ScreenHeight
    {
        get
        {
            return s_screenSize.y;
        }
    }

    public static ScreenStack screenStack
    {
        get
        {
            if (s_screenStack == null)
            {
                s_screenStack = new ScreenStack();
            }
            return s_screenStack;
        }
    }

    /// <summary>
    /// Null lifts the filter; any other responder becomes the only one that receives mouse events.
    /// </summary>
    public static void SetTargetResponder(MouseResponder responder)
    {
        if (responder == null)
        {
            s_targetResponders = null;
        }
        else
        {
            List<MouseResponder> responders = new List<MouseResponder>();
            responders.Add(responder);
            s_targetResponders = responders;
        }
    }

    public static void SetTargetResponders(List<MouseResponder> responders)
    {
        s_targetResponders = responders;
    }

    private void OnApplicationPause(bool pause)
    {
    }
        
    /// <summary>
    /// On focus loss, sound is muted, the pause screen is loaded, and App and every MonoBehaviourEx
    /// are frozen; on focus gain, each step is reversed.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if( !focus )
        {
            //closed or sended to background
            AudioSystem.Mute();
            OnFocusLost();
            Freeze();

            foreach (MonoBehaviourEx behaviour in GetObjects<MonoBehaviourEx>(true))
            {
                behaviour.Freeze();
            }
        }
        else
        {
            //returned from background
            AudioSystem.UnMute();

            OnFocusGain();
            UnFreeze();
            
            foreach (MonoBehaviourEx behaviour in GetObjects<MonoBehaviourEx>(true))
            {
                behaviour.UnFreeze();
            }
        }
    }

    public static App instance
    {
        get
        {
            return s_instance;
        }
    }

    public static Cursor CurrentCursor
    {
        get
        {
            return s_currentCursor;
        }
    }

    public static Cursor.Type? overridenCursor
    {
        get
        {
            return s_cursorOverride;
        }
    }

    public static bool useSystemCursor 
    {
        get
        {
            return s_useSystemCursor;
        }
        set
        {
            s_useSystemCursor = value;
        }
    }

    public static bool widescreen
    {
        get
        {
            return s_wideScreen;
        }
        set
        {
            s_wideScreen = value;
        }
    }
    
    public static Dictionary<Cursor.Type, GameObject> cursors
    {
        get 
        {
            return s_cursors;
        }
    }
 
    void OnApplicationQuit() 
    {
        // Survey and demo builds open the survey link before the screens are cleared and the
        // profiles saved.
        if (SURVEY || DEMO)
        {
            OpenSurveyURL();
        }
        
        screenStack.Clear();
        Close();
    }

    /// <summary>
    /// Uses the whole content of survey.txt as the URL; an empty file opens nothing, and any
    /// exception is swallowed.
    /// </summary>
    public static void OpenSurveyURL()
    {
		try 
		{
			string curPath = !Application.isEditor ? Application.dataPath + "/../" : Path.Combine(Directory.GetCurrentDirectory(), "build_survey");

			curPath = Path.Combine(curPath, "survey.txt");

			if (File.Exists(curPath))
			{
				StreamReader reader = new StreamReader(curPath);
				string url = reader.ReadToEnd();
				reader.Close();
				if (url.Length > 0)
				{
					Application.OpenURL(url);
				}
			}
		}
		catch( Exception )
		{
		}
    }

    public static void MinimizeWindow()
    {
        // Acts on the current foreground window; in the editor nothing is changed.
        IntPtr hWnd = GetForegroundWindow();

        if (!Application.isEditor)
        {
            ShowWindow(hWnd, 6);
        } 
    }

    public static void MaximizeWindow()
    {
        IntPtr hWnd = GetForegroundWindow();

        if (!Application.isEditor)
        {
            ShowWindow(hWnd, 3);
        }
    }

    /// <summary>
    /// In windowed mode, a window wider than the desktop is resized by reapplying windowed mode at
    /// 80% of the computed size.
    /// </summary>
    public static void AdjustWindowSize()
    {
        if (!UnityEngine.Screen.fullScreen)
        {
            if (UnityEngine.Screen.width > UnityEngine.Screen.currentResolution.width)
            {
                SetFullscreen(false);
            }
        }
    }

    private static void RegisterLogCallback()
    {
        if (CHEATS_ENABLED)
        {
            Application.RegisterLogCallback(new Application.LogCallback(DoLogError)); 
        }
    }

    /// <summary>
    /// Plain log messages are ignored. Warnings and above go to the console, and errors, asserts
    /// and exceptions also open it with the stack trace. Each such message is appended as a Log
    /// element to gameLogs.xml in the working directory, which is created if missing; the whole
    /// file is loaded and saved for every message.
    /// </summary>
    private static void DoLogError(string condition, string trace, LogType logType)
    {
        if(logType != LogType.Log)
        {
            Console.LOG(logType.ToString() + ": " + condition);

            if (logType == LogType.Assert || logType == LogType.Error || logType == LogType.Exception)
            {
                Console.Show();
                Console.LOG(trace);
            }

            string fileName = "gameLogs.xml";
            if( !File.Exists(fileName) )
            {
                XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
                writer.WriteStartDocument();
                writer.WriteStartElement("Logs");
                writer.WriteEndElement();
                writer.Close();
            }

            var xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(fileName);

            var logElement = xDoc.CreateElement("Log");
            xDoc.DocumentElement.AppendChild(logElement);

            var timeAttribute = xDoc.CreateAttribute("time");
            timeAttribute.Value = DateTime.Now.ToString();
            logElement.Attributes.Append(timeAttribute);

            var logTypeAttribute = xDoc.CreateAttribute("type");
            logTypeAttribute.Value = logType.ToString();
            logElement.Attributes.Append(logTypeAttribute);

            var conditionNode = xDoc.CreateElement("Condition");
            conditionNode.InnerText = condition;
            logElement.AppendChild(conditionNode);

            var traceNode = xDoc.CreateElement("Trace");
            traceNode.InnerText = trace;
            logElement.AppendChild(traceNode);

            xDoc.Save(fileName);
        }
    }

    /// <summary>
    /// The width comes from desktop height times the camera aspect: a height of 1080 with aspect
    /// 16/9 gives 1920x1080 in fullscreen and 1536x864 in windowed mode. Nothing happens before the
    /// App instance and its camera exist, and the choice is stored in the current profile.
    /// </summary>
    public static void SetFullscreen(bool flag)
    {
        if (s_instance && s_instance.GetComponent<Camera>())
        {
            float w = UnityEngine.Screen.currentResolution.height * s_instance.GetComponent<Camera>().aspect;
            float h = UnityEngine.Screen.currentResolution.height;

            if (!flag)
            {
                Console.LOG("fullscreen FALSE, size BEFORE " + w + "x" + h);
                w *= c_windowModeFactor;
                h *= c_windowModeFactor;
                Console.LOG("fullscreen FALSE, size AFTER " + w + "x" + h);
            }
            else
            {
                Console.LOG("fullscreen TRUE, size " + w + "x" + h);
            }

            UnityEngine.Screen.fullScreen = flag;

            UnityEngine.Screen.SetResolution((int)w, (int)h, flag);
            
            if (Profiles.current != null)
            {
                Profiles.current.options.fullScreen = flag;
            }
        }
    }

    /// <summary>
    /// Survey builds never have cheats, whatever the ini says.
    /// </summary>
    public static bool CHEATS_ENABLED
    {
        get
        {
            bool flag = false;
            IS_REALLY_CHEATS_ENABLED(ref flag);

            return flag && !SURVEY;
        }
    }

    public static bool SURVEY
    {
        get
        {
            bool flag = false;
            IS_REALLY_SURVEY(ref flag);
  
            return flag;
        }
    }

	public static bool COLLECTORS_EDITION
	{
		get
		{
			bool flag = false;
			IS_REALLY_COLLECTORS_EDITION(ref flag);

			return flag;
		}
	}

    public static bool DEMO
    {
        get
        {
            bool flag = false;
            IS_REALLY_DEMO(ref flag);

            return flag;
        }
    }

    public static string COMPANY_NAME
    {
        get
		{
            return "QuaraVio";
		}
    }

    public static string PRODUCT_NAME
    {
        get
        {
            string name = "Application";
            GET_REAL_PRODUCT_NAME(ref name);

            return name;
        }
    }

    public static string PRODUCT_CODENAME
    {
        get
        {
            string name = "app";
            GET_REAL_PRODUCT_CODENAME(ref name);

            return name;
        }
    }

    /// <summary>
    /// Starts from Default and takes the value written by GET_REAL_PUBLISHER.
    /// </summary>
    public static Publisher PUBLISHER
    {
        get
        {
            Publisher pbl = Publisher.Default;
            GET_REAL_PUBLISHER(ref pbl);
            return pbl;
        }
    }
	public static bool HARDCORE
	{
		get 
		{
			bool flag = false;
			return flag;
		}
	}
}   
