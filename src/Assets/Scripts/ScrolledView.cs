/*
 * Lets the player drag one or more GameElements together with the mouse inside a box set by four
 * frontiers. Movement continues with inertia after release, and the view scrolls on its own near
 * screen edges while an inventory tool is held. Init lazily creates a hidden helper collider sized
 * by the frontiers, and a press counts only when that collider is the first relevant hit. Once the
 * pointer moves past FALL_OFF pixels, a mouse-tracking callback puts the first element at its
 * clamped position and shifts the others by the same delta. DoUpdate drives press, release,
 * fall-off, inertia and tool scrolling each frame.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScrolledView : MonoBehaviourEx
{
    [SerializeField]
    protected List<GameElement> m_objectsForScroll = new List<GameElement>();
    [SerializeField]
    public GameElement scrolledZone;

    /// <summary>
    /// Filled on each accepted press with one position per element in list order; the tracking
    /// callback reads index 0.
    /// </summary>
    private List<Vector2> m_startObjectsPosition = null;
    private bool m_isScrolledNow = false;
    /// <summary>
    /// True from an accepted press until release or until FALL_OFF is passed, at which point
    /// m_isScrolledNow takes over.
    /// </summary>
    private bool m_isBegunScrolled = false;
    private bool m_isSleeping = false;

    private Vector2 m_anchorPoint = Vector2.zero;
    private Vector2 m_statrtScrollPoint = Vector2.zero;
    private Vector2 m_currShift = Vector2.zero;

    private Vector2 m_lastScrollDelta = Vector2.zero;

    /// <summary>
    /// The up and down frontiers default to 0, so by default only horizontal movement is allowed.
    /// </summary>
    private float m_leftFrontier = 208f;
    private float m_rightFrontier = 208f;

    private const float SCROLL_INERTIA_FRICTION = 0.8f;
    private const int FALL_OFF = 10; // пиксели

    private MouseResponder m_scroll = null;
    /// <summary>
    /// Set by the first nonzero move and never cleared, so inertia keeps running after that.
    /// </summary>
    private bool m_alreadyScrolled = false;
    private bool m_hasInitialized = false;
    private float m_upFrontier;
    private float m_downFrontier;

    private bool m_doScrollByTool = false;

    /// <summary>
    /// Starting at (-1, -1) means the first frame with a tool cannot latch m_doScrollByTool.
    /// </summary>
    private Vector2 m_lastMousePos = new Vector2(-1f, -1f);

    private float m_width;
    private float m_height;

    private Action<GameElement> m_onPositionDidChange;

    public bool isScrolledNow 
    { 
        get { return m_isScrolledNow; }
    }

    public bool isSleeping
    {
        get { return m_isSleeping; }
    }

    public float leftFrontier
    {
        set 
        { 
            m_leftFrontier = value;
            UpdateScrollZoneBound();
        }

        get { return m_leftFrontier; }
    }

    public float rightFrontier
    {
        set 
        { 
            m_rightFrontier = value;
            UpdateScrollZoneBound();
        }

        get { return m_rightFrontier; }
    }

    public float upFrontier
    {
        set
        {
            m_upFrontier = value;
            UpdateScrollZoneBound();
        }

        get { return m_upFrontier; }
    }

    public float downFrontier
    {
        set
        {
            m_downFrontier = value;
            UpdateScrollZoneBound();
        }

        get { return m_downFrontier; }
    }

    public Vector2 anchorPoint
    {
        set { m_anchorPoint = value; }
        get { return m_anchorPoint; }
    }

    public Action<GameElement> onPositionDidChange
    {
        set { m_onPositionDidChange = value; }
        get { return m_onPositionDidChange; }
    }
		
    private void Start ()
    {
        UpdateScrollZoneBound();
    }

    /// <summary>
    /// Runs once. Because UpdateScrollZoneBound calls it, setting a frontier before Start still
    /// initializes. An empty list gets this object's GameElement, and the zone defaults to the
    /// first element.
    /// </summary>
    private void Init()
    {
        if (m_hasInitialized) return;

        if (m_objectsForScroll != null && m_objectsForScroll.Count < 1)
        {
            m_objectsForScroll.Add(gameObject.GetComponent<GameElement>());
        }

        if (scrolledZone == null)
        {
            if (m_objectsForScroll.Count == 0)
                AddObjectForScroll(GetComponent<GameElement>());
            GameElement element = m_objectsForScroll[0].gameObject.GetComponent<GameElement>();
            if (element != null)
                scrolledZone = element;
            else
            {
                Debug.Log("Please setup zone for scrolling.");
                return;
            }
        }

        // The helper is a separate GameObject parented to the zone at z -4500, so OnDestroy
        // destroys it explicitly. It has ignoreMouse set, but BeginScrollilng compares hits
        // against m_scroll before checking that flag, so the press is still accepted.
        m_scroll = new GameObject("scroll").AddComponent<MouseResponder>();
        m_scroll.transform.position = scrolledZone.transform.position;
        m_scroll.ignoreMouse = true;
        m_scroll.transform.parent = scrolledZone.transform;
        m_scroll.transform.position = new Vector3(m_scroll.transform.position.x, m_scroll.transform.position.y, -4500f);

        m_hasInitialized = true;
    }

    private void BeginTracking()
    {
        // Outside the editor, only exactly one touch starts tracking. An unscaled view with all
        // frontiers zero has no room to move, so nothing is tracked.
        if (!Application.isEditor && UnityEngine.Input.touchCount != 1
            || transform.localScale.x == 1f && transform.localScale.y == 1f && leftFrontier + rightFrontier + upFrontier + downFrontier == 0f) return;

        Screen screen = gameObject.GetComponent<Screen>();
        // When this object is a Screen, tracking starts only while it is the top of its screen
        // stack.
        if (screen != null && screen.screenStack.Top() != screen)
            return;

        App.TrackMouse(delegate(Vector2 mp)
        {
            if (m_isScrolledNow && !m_isSleeping)
            {
                // The main element's move returns old minus new position, and the others subtract
                // that delta, so they move the same way and distance without being clamped
                // themselves.
                Vector2 zoneScrollDelta = ScrollMainObject(m_objectsForScroll[0], m_startObjectsPosition[0]);

                if (onPositionDidChange != null && zoneScrollDelta.magnitude > 0f)
                    onPositionDidChange(m_objectsForScroll[0]);
                
                for (int i = 1; i < m_objectsForScroll.Count; i++)
                {					
                    ScrollAdditionalObject(m_objectsForScroll[i], zoneScrollDelta, false);
                }

                m_lastScrollDelta = zoneScrollDelta;
            }
        }
        , null);
    }
		
    private void BeginScrollilng()
    {
        Vector3 mp = App.mousePosition;
        mp.z = -10000f;
        // The ray starts at z -10000 and points along +z; hits are sorted with App.HitCloser
        // before the walk.
        List<RaycastHit> allHits = new List<RaycastHit>(Physics.RaycastAll(mp, new Vector3(0, 0, 1)));
        allHits.Sort(App.HitCloser);
        // Hits without a MouseResponder, or with ignoreMouse set, are passed over; the first other
        // responder stops the search, so an object in front of the helper keeps the drag from
        // starting.
        foreach (RaycastHit hit in allHits)
        {
            MouseResponder mr = hit.collider.GetComponent<MouseResponder>();
            if (mr != null && mr == m_scroll)
            {
                m_isBegunScrolled = true;
                m_statrtScrollPoint = App.mousePosition;
                
                m_startObjectsPosition = new List<Vector2>();
                for (int i = 0; i < m_objectsForScroll.Count; i++)
                {
                    m_startObjectsPosition.Add(m_objectsForScroll[i].pos);
                }
                break;
            }
            else if (mr == null || mr.ignoreMouse)
                continue;
            else break;
        }
    }

    /// <summary>
    /// Scrolls by inertia.
    /// </summary>
    private void InertiaScroll(float dt)
    {
        if (!m_alreadyScrolled) return;

        // The delta decays by 0.8 per call and is applied times dt times 10. For example, a delta
        // of 10 with dt 0.02 becomes 8 and moves the elements 1.6 units. Only the first element is
        // clamped.
        m_lastScrollDelta *= SCROLL_INERTIA_FRICTION;
        for (int i = 0; i < m_objectsForScroll.Count; i++)
        {
            ScrollAdditionalObject(m_objectsForScroll[i], m_lastScrollDelta * (dt * 10f), i == 0);
        }
    }

    private void CalcuateFallOff()
    {
        if (m_isBegunScrolled)
        {
            // Resetting the start point when the threshold is passed makes the drag begin from
            // zero offset instead of jumping by the distance already moved.
            if (Mathf.Abs((m_statrtScrollPoint - App.mousePosition2D).magnitude) > FALL_OFF)
            {
                m_isBegunScrolled = false;
                m_isScrolledNow = true;
                m_statrtScrollPoint = App.mousePosition;
                BeginTracking();
            }
        }
    }

    private void EndScrolling()
    {
        m_isScrolledNow = false;
        m_isBegunScrolled = false;		
    }
	
    private void UpdateScrollZoneBound()
    {
        Init();
        BoxCollider box = m_scroll.GetComponent<BoxCollider>();
        if (box == null)
            box = m_scroll.gameObject.AddComponent<BoxCollider>();

        // With a screen width of 1024 and both horizontal frontiers at 208, the box is 1440 wide;
        // a center at half the size puts its lower-left corner at the helper's origin.
        box.size = new Vector3(App.ScreenWidth + m_leftFrontier + m_rightFrontier, App.ScreenHeight + m_upFrontier + m_downFrontier, 1f);
        box.center = new Vector3(box.size.x / 2f, box.size.y / 2f, 0f);
    }

    public void CorrectPos()
    {
        GameElement body = gameObject.GetComponent<GameElement>();
        
        if (body != null)
            body.globalPos = CorrectPos(body.globalPos);
    }

    public Vector2 CorrectPos(Vector2 source)
    {
        // Example with screen width 1024, both frontiers 208, scale 1 and anchor 0: m_width and
        // currObjectWidth are both 1232, so x above 208 becomes 208 and x below -208 becomes -208.
        // The y axis works the same way with the up and down frontiers.
        m_width = App.ScreenWidth + (leftFrontier + rightFrontier) / 2;
        m_height = App.ScreenHeight + (upFrontier + downFrontier) / 2;

        float objectScaleX = transform.localScale.x;
        float objectScaleY = transform.localScale.y;
        float currObjectWidth = m_width * objectScaleX;
        float currObjectHeight = m_height * objectScaleY;
        
        if (source.x - anchorPoint.x > m_rightFrontier * objectScaleX)
        {
            source.x = (m_rightFrontier) * objectScaleX + anchorPoint.x;
        }
        else
        if (source.x - anchorPoint.x + currObjectWidth < m_width - m_leftFrontier)
        {
            source.x = m_width - currObjectWidth - m_leftFrontier + anchorPoint.x;
        }

        if (source.y - anchorPoint.y > m_upFrontier * objectScaleY)
        {
            source.y = (m_upFrontier) * objectScaleY + anchorPoint.y;
        }
        else
        if (source.y - anchorPoint.y + currObjectHeight < m_height - m_downFrontier)
        {
            source.y = m_height - currObjectHeight - m_downFrontier + anchorPoint.y;
        }
        return source;
    }

    private Vector2 ScrollMainObject(GameElement obj, Vector2 startPosition)
    {
        // The new position is the start position plus the pointer offset since the drag began,
        // then clamped; the returned delta is old minus new.
        m_currShift = App.mousePosition2D - m_statrtScrollPoint;
		
        m_currShift = startPosition + m_currShift;
		
        m_currShift = CorrectPos(m_currShift);

        Vector2 delta = obj.globalPos - m_currShift;

        obj.globalPos = m_currShift;

        return delta;
    }

    private void ScrollAdditionalObject(GameElement obj, Vector2 delta, bool checkBounds)
    {
        if (obj != null)
        {
            if (delta.magnitude > 0f)
                m_alreadyScrolled = true;

            Vector2 oldPos = obj.globalPos;
            // Only the clamped path changes the delta actually applied; the callback fires only
            // when the position really changed.
            if (checkBounds)
            {
                Vector2 pos = obj.globalPos;
                pos -= delta;
                pos = CorrectPos(pos);
                obj.globalPos = pos;
            }
            else
            {
                obj.globalPos -= delta;
            }

            if (onPositionDidChange != null && oldPos != obj.globalPos)
                onPositionDidChange(obj);
        }	
    }

    private void ScrollObject(GameElement obj, Vector2 startPosiiton)
    {
        Vector2 diff = App.mousePosition2D - m_statrtScrollPoint;
        Vector2 newPos = startPosiiton + diff;
        obj.globalPos = newPos;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // While sleeping, all input handling is skipped, but base.DoUpdate still runs.
        if (m_isSleeping)
            return;

        // Each frame handles press, release, fall-off, inertia and tool scrolling, in that order.
        if (Input.GetMouseButtonDown(0))
        {
            BeginScrollilng();
        }

        if (Input.GetMouseButtonUp(0))
        {
            EndScrolling();
        }

        CalcuateFallOff();

        InertiaScroll(timeDelta);

        ScrollByActiveTool(timeDelta);
    }

    private void ScrollByActiveTool(float dt)
    {
        Vector3 mousePosition = App.mousePosition;

        if (GenericPanel<InventoryPanel>.instance != null          
           && GenericPanel<InventoryPanel>.instance.activeTool != null
           && !GenericPanel<InventoryPanel>.instance.toolTakedByClick
           )
        {
            // Scrolling at the bottom edge turns on only after the pointer's y drops more than 2
            // units between frames while a tool is held, and stays on until the tool is released.
            if (mousePosition.y < m_lastMousePos.y - 2f)
                m_doScrollByTool = true;

            m_lastMousePos = mousePosition;

            Vector2 offset = Vector2.zero;

            // Speed grows with depth into a 150-unit edge band: x = 50 with dt 0.02 gives offset.x
            // = -20, and because elements subtract the offset they move 20 units right, clamped.
            if (mousePosition.x < 150)
            {
                offset.x = -dt * 10f * (150 - mousePosition.x);
            }
            else
            if (mousePosition.x > App.ScreenWidth - 150)
            {
                offset.x = dt * 10f * (150 - (App.ScreenWidth - mousePosition.x));
            }

            if (mousePosition.y < 109.994995f && m_doScrollByTool)
            {
                offset.y = -dt * 10f * (150 - mousePosition.y);
            }
            else
            if (mousePosition.y > App.ScreenHeight - 150)
            {
                offset.y = dt * 10f * (150 - (App.ScreenHeight - mousePosition.y));
            }

            for (int i = 0; i < m_objectsForScroll.Count; i++)
            {
                ScrollAdditionalObject(m_objectsForScroll[i], offset, true);
            }
        }
        else
        {
            // With no active tool, or with one taken by click, the latch and the last mouse
            // position are reset.
            m_doScrollByTool = false;
            m_lastMousePos = new Vector2(-1f, -1f);
        }
    }

    public void AddObjectForScroll(GameElement obj)
    {
        if (!m_objectsForScroll.Contains(obj))
        {
            m_objectsForScroll.Add(obj);
        }
    }

    public void Sleep()
    {
        // Sleeping also ends any drag in progress; WakeUp only clears the flag.
        m_isSleeping = true;
        EndScrolling();
    }

    public void WakeUp()
    {
        m_isSleeping = false;
    }

    private void OnDestroy()
    {
        if (m_scroll != null)
        {
            Destroy(m_scroll.gameObject);
        }
    }

    public override void OnFreeze()
    {
        // Freezing ends any drag in progress before the base handling runs.
        EndScrolling();
        base.OnFreeze();
    }
}
