using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Actions;
using Action = System.Action;

public class Scene : Screen
{
	/// <summary>
	/// Size of each scroll arrow sprite, also used for the collider of the zone that owns it;
	/// CreataScrollArrow swaps its width and height for arrows turned 90 or 270 degrees.
	/// </summary>
	private Vector2 ARROW_SIZE = new Vector2(150f, 70f);

	/// <summary>
	/// Speed factor from the most recent manual scroll step, never below 0.3 there; SetupInertia
	/// divides by it, so the floor also bounds the inertia distance.
	/// </summary>
	private float m_scrollRate = 0.3f;

	/// <summary>
	/// Local position of the top scroll zone, recorded in CreateScrollArrows; MoveArrowScroll
	/// offsets from this fixed base, so repeated moves do not add up.
	/// </summary>
	public Vector3 topZoneStartPos = Vector3.zero;

	/// <summary>
	/// Local position of the bottom scroll zone, recorded and used the same way as topZoneStartPos.
	/// </summary>
	public Vector3 bottomZoneStartPos = Vector3.zero;

	/// <summary>
	/// When true, OnAwakeScrollable derives each child material's render queue from its z position.
	/// </summary>
	protected bool m_recalculateRenderQueue = true;

	/// <summary>
	/// Global position of the hint circle, taken in OnStart and again on each showHint event
	/// together with m_sceneSeek.
	/// </summary>
	private Vector2 m_hintPos;

	/// <summary>
	/// Previous mouse sample for ScrollByActiveTool; (-1, -1) means no sample yet, and the method
	/// resets to it whenever no tool drag is active.
	/// </summary>
	private Vector2 m_lastMousePos = new Vector2(-1f, -1f);

	/// <summary>
	/// Scene x at the moment m_hintPos was last captured, so the two always describe the same
	/// scroll state.
	/// </summary>
	private float m_sceneSeek;

	private const string ROBOT_PORTAL_KEY = "robot_portal";

	/// <summary>
	/// Chooses which zone MoveArrowScroll moves; GetZoneScroll maps it to a zone and its recorded
	/// start position.
	/// </summary>
	public enum ZoneScrollType
	{
		Bottom,
		Top
	}

	public Action onToolFoundScreenFinish { get; set; }

	/// <summary>
	/// Half-opaque black plane built in OnStart, only when IngamePanel.instance exists, so it stays
	/// null otherwise.
	/// </summary>
	protected ColorPlane m_movieFade;

	protected string m_returnLocationID = string.Empty;

	public static string m_tempZoom = null;

	public static string m_tempScene = null;

	public static Sprite m_sceneShot = null;

	/// <summary>
	/// Level ID to portal zone, filled by CreateLevelLink and CreateZoomLink with Dictionary.Add,
	/// so registering the same level ID twice throws; OnZoomClose looks portals up by the zoom
	/// screen's name.
	/// </summary>
	private Dictionary<string, ActiveZone> m_portals = new Dictionary<string, ActiveZone>();

	/// <summary>
	/// Trigger name to the tasks that were incomplete when they were registered; several tasks can
	/// share one trigger name, and entries stay after completion, so readers check each task's
	/// complete flag.
	/// </summary>
	private Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();

	protected string m_lastHintedName = string.Empty;

	/// <summary>
	/// Per zone, the tool names registered for it, kept free of duplicates by
	/// RegisterClosesApplyTool.
	/// </summary>
	private Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();

	/// <summary>
	/// Zones registered for hinting, each at most once.
	/// </summary>
	private List<MouseResponder> m_zonesForHint = new List<MouseResponder>();

	private Sprite m_arrowScrollLeft;

	private Sprite m_arrowScrollRight;

	private Sprite m_arrowScrollTop;

	private Sprite m_arrowScrollBottom;

	/// <summary>
	/// Multiplier that SetupInertia applies to the scroll speed to get the starting inertia
	/// distance.
	/// </summary>
	private const float SCROLL_INERTIA_ACCELERATION = 1.5f;

	/// <summary>
	/// Fraction of the remaining inertia distance removed on each InertiaScroll call.
	/// </summary>
	private const float SCROLL_INERTIA_FRICTION = 0.1f;

	/// <summary>
	/// -1 while scrolling left (x increases), 1 while scrolling right (x decreases), 0 once an end
	/// action has stopped the scroll; InertiaScroll does nothing at 0.
	/// </summary>
	private int m_scrollDirection;

	/// <summary>
	/// Remaining inertia speed in pixels per second, decayed by InertiaScroll.
	/// </summary>
	private float m_inertiaScrollDistance;

	/// <summary>
	/// Cleared by every manual scroll step and set by SetupInertia.
	/// </summary>
	private bool m_inertiaSetuped;

	/// <summary>
	/// The postcard currently open; ClosePostCard does nothing while this is null and sets it back
	/// to null after running its callback.
	/// </summary>
	private PostCard m_currentPostCard;

	/// <summary>
	/// showDust value remembered so that timer-driven repeats of MakeDaShake use it.
	/// </summary>
	private bool m_sholdMakeDustOnNextDaShake;

	[SerializeField]
	protected Camera m_camera;

	/// <summary>
	/// Sprite that displays the camera's render texture; created only when m_camera is set.
	/// </summary>
	protected Sprite m_rootSprite;

	/// <summary>
	/// True while the left and right scroll zones exist; changed only through SetScrollActive.
	/// </summary>
	protected bool m_scrolled;

	protected ActiveZone m_zoneScrolledLeft;

	protected ActiveZone m_zoneScrolledRight;

	protected ActiveZone m_zoneScrolledTop;

	protected ActiveZone m_zoneScrolledBottom;

	/// <summary>
	/// Set when a left scroll reached m_scrollLeftDistance and hid the left zone; a right scroll
	/// step then shows that zone again.
	/// </summary>
	private bool m_scrolledLeftEnd;

	/// <summary>
	/// Set when a right scroll reached -m_scrollRightDistance and hid the right zone; a left scroll
	/// step then shows that zone again.
	/// </summary>
	private bool m_scrolledRightEnd;

	private bool m_scrolledTopEnd;

	private bool m_scrolledBottomEnd;

	/// <summary>
	/// Width in pixels of the screen-edge bands that ScrollByActiveTool uses while a tool is
	/// dragged.
	/// </summary>
	private const float c_zoneScrolledWidth = 150f;

	/// <summary>
	/// Collider width of the left and right scroll zones built by SetScrollActive.
	/// </summary>
	protected const float ZONE_SCROLLED_WIDTH = 100f;

	/// <summary>
	/// Base scroll speed in pixels per second; the horizontal step divides it by the rate, and the
	/// vertical step multiplies it by how far the mouse is inside the zone.
	/// </summary>
	private const float SCROLL_SPEED = 120f;

	/// <summary>
	/// Upper bound for x when scrolling left; the lower bound is the negative of
	/// m_scrollRightDistance. For example, 200 and 300 give the range -300 to 200.
	/// </summary>
	protected float m_scrollLeftDistance;

	/// <summary>
	/// Distance x may go below zero when scrolling right; see m_scrollLeftDistance.
	/// </summary>
	protected float m_scrollRightDistance;

	/// <summary>
	/// Left indicator arrow made by CreateScrollIndicators; null until then and after
	/// DestroyScrollIndicators.
	/// </summary>
	private Sprite m_layerIndicatorLeft;

	private Sprite m_layerIndicatorRight;

	/// <summary>
	/// Becomes true once the mouse moves down more than 2 pixels during a tool drag; only then does
	/// the bottom band scroll in ScrollByActiveTool.
	/// </summary>
	private bool m_doScrollByTool;

	/// <summary>
	/// Root of every task added through this class; created in Awake before the base Awake runs.
	/// </summary>
	private Task m_globalTask;

	protected bool m_complete;

	/// <summary>
	/// When true, the finish callback of ToolFoundScreen clears the tool's flying state and reloads
	/// the inventory before OnToolFoundFinish runs.
	/// </summary>
	private bool m_isNeedToReloadInventoryOnToolBeginFly = true;

	private bool PORTALS_HINT_AVAILABLE
	{
		get
		{
			return true;
		}
	}

	private void OnAwake()
	{
	}

	/// <summary>
	/// Clears this scene's "_hide_scrolls" flag so the scroll indicators can show again, records
	/// the hint position, and subscribes HintScrollSeek; OnLeaveEx removes that subscription.
	/// </summary>
	private void OnStart()
	{
		GameState.Set(name + "_hide_scrolls", false);
		IngamePanel.ShowDynamically();
		m_sceneSeek = x;
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.HideHintIfNeeded();
			m_hintPos = IngamePanel.instance.hintCircle.globalPos;
			IngamePanel.instance.showHint += HintScrollSeek;
			GameObject movieFadeObject = new GameObject("__movie_fade");
			m_movieFade = movieFadeObject.AddComponent<ColorPlane>();
			// The plane covers the whole screen, and its hot spot at the centre lets the centred
			// local position below line it up with the screen.
			m_movieFade.Init(new Vector2(App.ScreenWidth, App.ScreenHeight));
			m_movieFade.hotSpot = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
			movieFadeObject.transform.parent = base.transform;
			m_movieFade.Resize();
			// Subtracting the scene's own local z puts the plane's depth at -700 in the scene's
			// parent space, whatever z the scene sits at.
			movieFadeObject.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700f - base.transform.localPosition.z);
			movieFadeObject.GetComponent<Renderer>().material.color = Color.black;
			m_movieFade.opacity = 0.5f;
			m_movieFade.Hide();
		}
	}

	protected string GetParentName()
	{
		// Returns the name of the first QuestScene found; with none in the scene the empty array
		// makes the [0] index throw.
		return UnityEngine.Object.FindObjectsOfType(typeof(QuestScene))[0].name;
	}

	private void OnZoomCloseEx()
	{
	}

	private void OnZoomOpenEx(string zoomID)
	{
	}

	private void HintScrollSeek(object sender, EventArgs e)
	{
		// Keeps m_hintPos and m_sceneSeek paired each time the hint is shown.
		m_hintPos = IngamePanel.instance.hintCircle.globalPos;
		m_sceneSeek = x;
	}

	private void OnLeaveEx()
	{
		// Must match the subscription in OnStart, otherwise the panel keeps calling into a scene
		// that has gone.
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.showHint -= HintScrollSeek;
		}
		if (m_scrolled)
		{
			// The zones are destroyed immediately, not at the end of the frame, because the scene
			// is being left.
			if (m_zoneScrolledLeft != null)
			{
				UnityEngine.Object.DestroyImmediate(m_zoneScrolledLeft.gameObject);
			}
			if (m_zoneScrolledRight != null)
			{
				UnityEngine.Object.DestroyImmediate(m_zoneScrolledRight.gameObject);
			}
		}
	}

	public ActiveZone zoneScrollTop
	{
		get
		{
			return m_zoneScrolledTop;
		}
	}

	public ActiveZone zoneScrollBottom
	{
		get
		{
			return m_zoneScrolledBottom;
		}
	}

	/// <summary>
	/// Starts the inertia at SCROLL_SPEED / rate * 1.5. With rate 0.3 that is 120 / 0.3 * 1.5 = 600
	/// pixels per second; with rate 1 it is 180.
	/// </summary>
	private void SetupInertia()
	{
		m_inertiaScrollDistance = SCROLL_SPEED * (1f / m_scrollRate) * SCROLL_INERTIA_ACCELERATION;
		m_inertiaSetuped = true;
	}

	/// <summary>
	/// Each call first removes 10% of the inertia speed, then moves by speed * dt in the last
	/// direction. From 600 with dt 0.02, the speed becomes 540 and the step 10.8 pixels. Reaching a
	/// bound calls the end action, which snaps x and sets the direction to 0, so later calls stop.
	/// </summary>
	private void InertiaScroll(float dt)
	{
		if (m_scrollDirection != 0)
		{
			m_inertiaScrollDistance -= m_inertiaScrollDistance * SCROLL_INERTIA_FRICTION;
			float step = m_inertiaScrollDistance * dt;
			if (m_scrollDirection > 0)
			{
				// Direction 1 means scrolling right, which decreases x, so the step is negated.
				step = 0f - step;
				if (x + step < 0f - m_scrollRightDistance)
				{
					ScrollRightEndAction();
					step = 0f;
				}
			}
			else if (m_scrollDirection < 0 && x + step > m_scrollLeftDistance)
			{
				ScrollLeftEndAction();
				step = 0f;
			}
			x += step;
		}
	}

	/// <summary>
	/// Only pos.x is used; the scene's x animates over 1 second, and onFinish is wrapped so a null
	/// callback is passed on as null.
	/// </summary>
	public void ScrollTo(Vector2 pos, Action onFinish = null)
	{
		Action onFinish2 = null;
		if (onFinish != null)
		{
			onFinish2 = delegate
			{
				 onFinish();
			};
		}
		ScrollTo(pos.x, 1f, onFinish2);
	}

	public void ScrollTo(float posX, Action onFinish = null)
	{
		ScrollTo(posX, 1f, onFinish);
	}

	/// <summary>
	/// Animates the "x" property from its current value to posX over duration, then runs onFinish
	/// through the sequence; this path neither clamps to the scroll bounds nor touches the end
	/// flags.
	/// </summary>
	public void ScrollTo(float posX, float duration, Action onFinish = null)
	{
		FloatAction action1 = FloatAction.Create("x", this, duration, this.x, posX);
		Sequence action = Sequence.Create(action1, CallFunc.Create(delegate
		{
			if (onFinish != null)
			{
				onFinish();
			}
		}));
		RunAction(action);
	}

	/// <summary>
	/// Speed grows as x falls behind the left bound: rate = x / m_scrollLeftDistance, floored at
	/// 0.3, and the step is dt * 120 / rate. With a bound of 400, x at 200 gives rate 0.5 and 240
	/// pixels per second, so dt 0.05 moves x to 212. At x 0 or below the floor gives 400 pixels per
	/// second. Overshooting the bound snaps to it through ScrollLeftEndAction.
	/// </summary>
	private void ScrollSceneLeft(float dt)
	{
		m_scrollDirection = -1;
		m_inertiaSetuped = false;
		m_scrolledLeftEnd = false;
		float rate = x / m_scrollLeftDistance;
		rate = ((!(rate > 0.3f)) ? 0.3f : rate);
		m_scrollRate = rate;
		float newX = x + dt * SCROLL_SPEED * (1f / rate);
		if (newX > m_scrollLeftDistance)
		{
			ScrollLeftEndAction();
		}
		else
		{
			x = newX;
		}
		// A left step moves away from the right bound, so a right zone hidden there is shown again
		// along with its arrow.
		if (m_scrolledRightEnd)
		{
			m_zoneScrolledRight.Show();
			ValidateScrollArrowVisible(m_arrowScrollRight);
		}
	}

	/// <summary>
	/// Mirror of ScrollSceneLeft: rate = x / -m_scrollRightDistance, floored at 0.3, and x
	/// decreases. With a bound of 300 and x at -150, rate is 0.5 and the speed 240 pixels per
	/// second.
	/// </summary>
	private void ScrollSceneRight(float dt)
	{
		m_scrollDirection = 1;
		m_inertiaSetuped = false;
		m_scrolledRightEnd = false;
		float rate = x / (0f - m_scrollRightDistance);
		rate = ((!(rate > 0.3f)) ? 0.3f : rate);
		m_scrollRate = rate;
		float newX = x - dt * SCROLL_SPEED * (1f / rate);
		if (newX < 0f - m_scrollRightDistance)
		{
			ScrollRightEndAction();
		}
		else
		{
			x = newX;
		}
		if (m_scrolledLeftEnd)
		{
			m_zoneScrolledLeft.Show();
			ValidateScrollArrowVisible(m_arrowScrollLeft);
		}
	}

	/// <summary>
	/// Snaps x onto the left bound, hides the left zone and stops any inertia by zeroing the
	/// direction; overrides need to keep the zero direction, because InertiaScroll stops only on
	/// that.
	/// </summary>
	protected virtual void ScrollLeftEndAction()
	{
		x = m_scrollLeftDistance;
		m_zoneScrolledLeft.Hide();
		m_scrolledLeftEnd = true;
		m_scrollDirection = 0;
	}

	/// <summary>
	/// Right-hand counterpart: snaps x to -m_scrollRightDistance, hides the right zone and zeroes
	/// the direction.
	/// </summary>
	protected virtual void ScrollRightEndAction()
	{
		x = 0f - m_scrollRightDistance;
		m_zoneScrolledRight.Hide();
		m_scrolledRightEnd = true;
		m_scrollDirection = 0;
	}

	/// <summary>
	/// The pan speed grows with how far the mouse is above the zone's collider bottom: 30 pixels
	/// inside with dt 0.02 gives 0.02 * 120 * 30 = 72. CorrectOffset clamps the offset to the
	/// camera limits, and a result of 0 means the top edge was reached, so the top zone is hidden.
	/// The bottom zone is shown every time, since moving up leaves room below. Without a camera
	/// nothing happens.
	/// </summary>
	private void ScrollSceneTop(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController cameraController = camera.GetComponent<PanZoomCameraController>();
		Vector3 offset = Vector3.zero;
		offset.y = timeDelta * SCROLL_SPEED * (App.mousePosition.y - m_zoneScrolledTop.GetComponent<Collider>().bounds.min.y);
		offset = cameraController.CorrectOffset(cameraController.transform.localPosition, cameraController.transform.localPosition + offset);
		if (offset.y == 0f)
		{
			m_zoneScrolledTop.Hide();
			ValidateScrollArrowVisible(m_arrowScrollTop);
		}
		else
		{
			cameraController.MoveBy(offset);
		}
		m_zoneScrolledBottom.Show();
		ValidateScrollArrowVisible(m_arrowScrollBottom);
	}

	/// <summary>
	/// Mirror of ScrollSceneTop: the offset is negative and scales with how far the mouse is below
	/// the bottom zone's collider top; at the limit the bottom zone hides, and the top zone is
	/// always shown.
	/// </summary>
	private void ScrollSceneBottom(float timeDelta)
	{
		if (camera == null)
		{
			return;
		}
		PanZoomCameraController cameraController = camera.GetComponent<PanZoomCameraController>();
		Vector3 offset = Vector3.zero;
		offset.y = (0f - timeDelta) * SCROLL_SPEED * (m_zoneScrolledBottom.GetComponent<Collider>().bounds.max.y - App.mousePosition.y);
		offset = cameraController.CorrectOffset(cameraController.transform.localPosition, cameraController.transform.localPosition + offset);
		if (offset.y == 0f)
		{
			m_zoneScrolledBottom.Hide();
			ValidateScrollArrowVisible(m_arrowScrollBottom);
		}
		else
		{
			cameraController.MoveBy(offset);
		}
		m_zoneScrolledTop.Show();
		ValidateScrollArrowVisible(m_arrowScrollTop);
	}

	/// <summary>
	/// At most one direction per frame, checked in the order left, right, top, bottom; nothing
	/// scrolls, top and bottom included, while m_scrolled is false.
	/// </summary>
	private void ScrollSceneIfNeeded(float timeDelta)
	{
		if (!m_scrolled)
		{
			return;
		}
		if (m_zoneScrolledLeft != null && m_zoneScrolledLeft.mouseOver)
		{
			ScrollSceneLeft(timeDelta);
		}
		else if (m_zoneScrolledRight != null && m_zoneScrolledRight.mouseOver)
		{
			ScrollSceneRight(timeDelta);
		}
		else if (m_zoneScrolledTop != null && m_zoneScrolledTop.mouseOver)
		{
			ScrollSceneTop(timeDelta);
		}
		else if (m_zoneScrolledBottom != null && m_zoneScrolledBottom.mouseOver)
		{
			ScrollSceneBottom(timeDelta);
		}
	}

	/// <summary>
	/// Builds an arrow only when the zone exists and the given arrow is still null; otherwise it
	/// returns null, and the caller stores that result in its field.
	/// </summary>
	private Sprite CreataScrollArrow(ActiveZone scrollZone, Sprite scrollArrow, float angle)
	{
		if (scrollZone != null && scrollArrow == null)
		{
			BoxCollider boxCollider = scrollZone.gameObject.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				// Angles that are multiples of 180 keep the 150×70 size, and others swap it; the
				// extra 200 pixels then make the zone taller. At 90 degrees the collider becomes
				// 70 × 350.
				boxCollider.size = ((!(angle % 180f == 0f)) ? new Vector2(ARROW_SIZE.y, ARROW_SIZE.x) : ARROW_SIZE);
				boxCollider.size += new Vector3(0f, 200f, 0f);
			}
			scrollArrow = Sprite.Create("arrow_scroll_left", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTextureEx("gui/common/arrow_scroll"), ARROW_SIZE);
			scrollArrow.gameObject.layer = LayerMask.NameToLayer("GUI");
			// The texture is a two-frame sheet in two rows; frame 0 is the idle look and frame 1
			// is shown while the mouse is over the zone, switched by the handlers below.
			scrollArrow.framesCount = 2;
			scrollArrow.rowsCount = 2;
			scrollArrow.colsCount = 1;
			scrollArrow.HotSpotToCenter();
			scrollArrow.frame = 0;
			scrollArrow.transform.parent = scrollZone.transform;
			scrollArrow.transform.localPosition = new Vector3(-10f, 0f, 1f);
			scrollArrow.transform.eulerAngles = new Vector3(0f, 0f, angle);
			// The arrow starts with the zone's visibility; ValidateScrollArrowVisible keeps the
			// two in step after later Show and Hide calls.
			scrollArrow.visible = scrollZone.visible;
			scrollZone.cursor = Cursor.Type.Default;
			scrollZone.onMouseEnter += delegate
			{
				scrollArrow.frame = 1;
			};
			scrollZone.onMouseLeave += delegate
			{
				scrollArrow.frame = 0;
			};
			return scrollArrow;
		}
		return null;
	}

	/// <summary>
	/// The angles turn one arrow texture to point each way: bottom 180, left 90, right 270 and top
	/// 0 degrees.
	/// </summary>
	private void CreateScrollArrows()
	{
		Debug.Log("creating scroll arrows");
		m_arrowScrollBottom = CreataScrollArrow(m_zoneScrolledBottom, m_arrowScrollBottom, 180f);
		m_arrowScrollLeft = CreataScrollArrow(m_zoneScrolledLeft, m_arrowScrollLeft, 90f);
		m_arrowScrollRight = CreataScrollArrow(m_zoneScrolledRight, m_arrowScrollRight, 270f);
		m_arrowScrollTop = CreataScrollArrow(m_zoneScrolledTop, m_arrowScrollTop, 0f);
		if (m_zoneScrolledTop != null)
		{
			// Start positions are recorded here so MoveArrowScroll can place the zones relative to
			// them.
			topZoneStartPos = m_zoneScrolledTop.transform.localPosition;
			if (GameState.Has("inventory_locked"))
			{
				m_zoneScrolledTop.transform.localPosition -= new Vector3(0f, 0f, 0f);
			}
		}
		if (m_zoneScrolledBottom != null)
		{
			bottomZoneStartPos = m_zoneScrolledBottom.transform.localPosition;
		}
	}

	/// <summary>
	/// Copies the parent element's visibility onto the arrow; the scroll methods call it right
	/// after showing or hiding a zone.
	/// </summary>
	private void ValidateScrollArrowVisible(Sprite scrollArrow)
	{
		if (scrollArrow != null && scrollArrow.parentElement != null)
		{
			scrollArrow.visible = scrollArrow.parentElement.visible;
		}
	}

	/// <summary>
	/// Works on the scene at the top of the screen stack, not on a given instance. Any LocalMoveTo
	/// still running on the zone is removed first, so two moves never compete. The target is start
	/// position + offset, so start (0, 500, 0) with offset (0, -80, 0) always ends at (0, 420, 0);
	/// a time of 0 or less places it at once.
	/// </summary>
	public static void MoveArrowScroll(ZoneScrollType zoneType, float time, Vector3 offset)
	{
		KeyValuePair<ActiveZone, Vector3>? zoneScroll = GetZoneScroll(zoneType);
		if (!zoneScroll.HasValue)
		{
			return;
		}
		if (zoneScroll.Value.Key != null)
		{
			zoneScroll.Value.Key.actionManager.RemoveAllActionByType<LocalMoveTo>();
			if (time > 0f)
			{
				zoneScroll.Value.Key.RunAction(LocalMoveTo.Create(time, zoneScroll.Value.Value + offset));
			}
			else
			{
				zoneScroll.Value.Key.transform.localPosition = zoneScroll.Value.Value + offset;
			}
		}
	}

	/// <summary>
	/// Null when the top screen is not a Scene; the pair's zone can still be null when that scene
	/// has no such zone, which MoveArrowScroll checks.
	/// </summary>
	private static KeyValuePair<ActiveZone, Vector3>? GetZoneScroll(ZoneScrollType zoneType)
	{
		Screen screen = App.screenStack.Top();
		if (screen != null && screen is Scene)
		{
			Scene scene = screen as Scene;
			switch (zoneType)
			{
			case ZoneScrollType.Top:
				return new KeyValuePair<ActiveZone, Vector3>(scene.zoneScrollTop, scene.topZoneStartPos);
			case ZoneScrollType.Bottom:
				return new KeyValuePair<ActiveZone, Vector3>(scene.zoneScrollBottom, scene.bottomZoneStartPos);
			}
		}
		return null;
	}

	/// <summary>
	/// End of the tip chain: ShowTip(string), the click handlers and OnWrongToolEx all arrive here.
	/// </summary>
	private void DoShowTip(string tipID)
	{
		AudioSystem.PlaySound("common/show_tip");
	}

	/// <summary>
	/// Adds at most one sparkle per element, with the "sparkle" key in userInfo as the marker that
	/// the show, hide, toggle and delay helpers read. It does nothing for null, for an element that
	/// already has one, or when the profile turns sparkles off.
	/// </summary>
	private void DoAddAttractionStar(GameElement obj)
	{
		if (obj == null || obj.userInfo.ContainsKey("sparkle") || !Profiles.current.options.showSparkles)
		{
			return;
		}
		GameObject sparkleObject = new GameObject("sparcle_" + obj.name);
		Sprite sprite = sparkleObject.AddComponent<Sprite>();
		sprite.Init(Shader.Find("evnodor/Sprites/Normal"), (Texture)Resources.Load("particles/textures/particles4"));
		Vector2 center = new Vector2(sprite.width / 2f, sprite.height / 2f);
		Vector2 oldHotSpot = sprite.hotSpot;
		sprite.hotSpot = center;
		// Moves the transform by the world distance between the new and the old hot spot, so
		// recentring the hot spot does not shift the sparkle on screen.
		sprite.transform.position += sprite.transform.TransformPoint(sprite.hotSpot) - sprite.transform.TransformPoint(oldHotSpot);
		sprite.Resize();
		sprite.gameObject.layer = LayerMask.NameToLayer("PERSPECTIVE");
		Sparkle sparkle = sparkleObject.AddComponent<Sparkle>();
		// Parented first so it follows the element, then placed exactly on the element's world
		// position.
		sparkleObject.transform.parent = obj.transform;
		sparkleObject.transform.position = obj.transform.position;
		obj.userInfo.Add("sparkle", sparkleObject);
		// Keeps the sparkle's active state equal to the element's visibility from now on; the
		// check below covers an element that is already hidden.
		obj.onToggleVisible += ToggleSparkleVisible;
		if (!obj.visible)
		{
			sparkleObject.SetActive(false);
		}
		CorrectSparkle(sparkle);
	}

	/// <summary>
	/// Sets only the local z to -1 and keeps x and y; subclasses override it to place sparkles
	/// differently.
	/// </summary>
	public virtual void CorrectSparkle(Sparkle sp)
	{
		Vector3 localPosition = sp.transform.localPosition;
		localPosition.z = -1f;
		sp.transform.localPosition = localPosition;
	}

	/// <summary>
	/// Does nothing for null elements or elements without a sparkle; otherwise the sparkle becomes
	/// active exactly when the element is visible.
	/// </summary>
	protected void ToggleSparkleVisible(GameElement element)
	{
		if (!(element == null) && element.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkleObject = element.userInfo["sparkle"] as GameObject;
			sparkleObject.SetActive(element.visible);
		}
	}

	protected void HideSparkle(GameElement element)
	{
		if (!(element == null) && element.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkleObject = element.userInfo["sparkle"] as GameObject;
			sparkleObject.SetActive(false);
		}
	}

	protected void ShowSparkle(GameElement element)
	{
		if (!(element == null) && element.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkleObject = element.userInfo["sparkle"] as GameObject;
			sparkleObject.SetActive(true);
		}
	}

	/// <summary>
	/// Writes the delay into the Sparkle component's pause value; does nothing without a sparkle.
	/// </summary>
	protected void SetSparkleDelay(GameElement element, float delay)
	{
		if (!(element == null) && element.userInfo.ContainsKey("sparkle"))
		{
			GameObject sparkleObject = element.userInfo["sparkle"] as GameObject;
			Sparkle sparkle = sparkleObject.GetComponent<Sparkle>();
			sparkle.pause = delay;
		}
	}

	private void OnWrongToolEx(ApplyToolTask task)
	{
		// m_wrongTipInfo is static, so every scene draws from the same rotation of wrong-tool
		// tips.
		ShowTip(m_wrongTipInfo.GetNext());
		AudioSystem.PlaySound("common/wrong_tool_apply");
	}

	/// <summary>
	/// Escape opens the in-game menu and drops any carried tool, but only while this scene is at
	/// the top of its own stack. Scrolling runs every frame, and holding Left Control shows the
	/// debug zone overlay until the key is released.
	/// </summary>
	private void OnUpdate(float timeDelta)
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ScreenStack screenStack = m_screenStack;
			if (screenStack != null && screenStack.Top() == this)
			{
				IngameMenuScreen.DoShow();
				if (GenericPanel<InventoryPanel>.instance != null)
				{
					GenericPanel<InventoryPanel>.instance.DropActiveTool();
				}
			}
		}
		ScrollSceneIfNeeded(timeDelta);
		if (Input.GetKeyDown(KeyCode.LeftControl))
		{
			HighlightZones(true);
		}
		if (Input.GetKeyUp(KeyCode.LeftControl))
		{
			HighlightZones(false);
		}
	}

	/// <summary>
	/// The sparkle is hidden for the whole drag and comes back only when onDragFinish reports the
	/// drop failed; an aborted drag goes straight to onDragAbort and leaves it hidden.
	/// </summary>
	protected void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, Action<Vector2> onDragAbort = null)
	{
		HideSparkle(item);
		App.DragItem(item, delegate(Vector2 mp)
		{
			bool dropped = onDragFinish(mp);
			if (!dropped)
			{
				ShowSparkle(item);
			}
			return dropped;
		}, onDragAbort, false);
	}

	protected CharacterDialog CreateDialog(params object[] dialogData)
	{
		CharacterDialog characterDialog = CharacterDialog.Create(this, dialogData);
		foreach (DialogFrame item in characterDialog.frames)
		{
			// Each frame's voice comes from the audio host under "dialogs/" plus the frame's tag.
			item.voice = audioHost.GetVoiceItem("dialogs/" + item.tag);
		}
		return characterDialog;
	}

	protected CharacterDialog ShowDialog(Action onFinish, params object[] dialogData)
	{
		// CharacterDialog.Create receives a two-element array: this scene, and the caller's whole
		// dialogData array as one element.
		CharacterDialog characterDialog = CreateDialog(new object[2]
		{
			this, dialogData
		});
		characterDialog.onFinish += onFinish;
		characterDialog.Play();
		return characterDialog;
	}

	/// <summary>
	/// Opens a postcard as a modal overlay. It saves the view state, hides the side scroll UI,
	/// zeroes the ScrolledView frontiers, and in ordinary scenes resets scale to 1 and position to
	/// 0; zoom scenes keep their view and let the card zoom instead. The card is wrapped in a
	/// temporary container. The finish delegate undoes every step, and a click on the card or on
	/// the fade closes it through ClosePostCard.
	/// </summary>
	protected virtual void ShowPostCard(GameElement postcard, Action onFinish)
	{
		Vector2 savedScale = scale;
		Vector2 savedPos = pos;
		// Packs the four frontiers to restore later: x left, y right, z up, w down.
		Vector4 scrollBounds = Vector4.zero;
		bool isZoomScreen = this is ZoomScene;
		if (scrolled)
		{
			m_arrowScrollLeft.Hide();
			m_arrowScrollRight.Hide();
			m_zoneScrolledLeft.Hide();
			m_zoneScrolledRight.Hide();
		}
		ScrolledView scrollView = GetComponent<ScrolledView>();
		if (scrollView != null)
		{
			scrollBounds.x = scrollView.leftFrontier;
			scrollBounds.y = scrollView.rightFrontier;
			scrollBounds.z = scrollView.upFrontier;
			scrollBounds.w = scrollView.downFrontier;
			scrollView.leftFrontier = 0f;
			scrollView.rightFrontier = 0f;
			scrollView.upFrontier = 0f;
			scrollView.downFrontier = 0f;
			if (isZoomScreen)
			{
				scrollView.Sleep();
			}
		}
		if (!isZoomScreen)
		{
			scale = Vector2.one;
			pos = Vector2.zero;
		}
		else
		{
			// Zoom scenes keep their own view, so the card's scale and global position are saved
			// instead, because the ZoomedScreen below may change them.
			savedScale = postcard.scale;
			savedPos = postcard.globalPos;
		}
		GameElement container = new GameObject("postcarcontainer").AddComponent<GameElement>();
		container.ignoreParentOpacity = true;
		// For ordinary scenes this is 1 after the reset above; in zoom scenes it is the current
		// scene scale, which also becomes the smallest zoom allowed.
		container.scale = scale;
		container.transform.parent = base.transform;
		postcard.transform.parent = container.transform;
		if (isZoomScreen)
		{
			ScrolledView scrolledView = container.gameObject.AddComponent<ScrolledView>();
			scrolledView.leftFrontier = 0f;
			scrolledView.rightFrontier = 0f;
			scrolledView.upFrontier = 0f;
			scrolledView.downFrontier = 0f;
			ZoomedScreen zoomedScreen = container.gameObject.AddComponent<ZoomedScreen>();
			zoomedScreen.minZoomScale = container.scale.x;
			if (App.isPhone)
			{
				// Only phones get a 1.8 maximum zoom; elsewhere the ZoomedScreen keeps its own
				// setting.
				zoomedScreen.maxZoomScale = 1.8f;
			}
		}
		m_currentPostCard = new PostCard();
		m_currentPostCard.card = postcard;
		m_currentPostCard.onFinish = onFinish;
		// Added after the caller's callback, so the caller's code runs first and the view is
		// restored afterwards.
		m_currentPostCard.onFinish += delegate
		{
			if (scrolled)
			{
				m_arrowScrollLeft.Show();
				m_arrowScrollRight.Show();
				m_zoneScrolledLeft.Show();
				m_zoneScrolledRight.Show();
			}
			if (scrollView != null)
			{
				scrollView.leftFrontier = scrollBounds.x;
				scrollView.rightFrontier = scrollBounds.y;
				scrollView.upFrontier = scrollBounds.z;
				scrollView.downFrontier = scrollBounds.w;
				if (isZoomScreen)
				{
					scrollView.WakeUp();
				}
			}
			// The card goes back under the scene before the container is destroyed, so it is not
			// destroyed along with it.
			postcard.transform.parent = container.transform.parent;
			UnityEngine.Object.Destroy(container.gameObject);
			if (!isZoomScreen)
			{
				scale = savedScale;
				pos = savedPos;
			}
			else
			{
				postcard.scale = savedScale;
				postcard.globalPos = savedPos;
			}
		};
		PlaySound("common/open_note");
		postcard.FadeIn();
		if (postcard.transform.GetChildCount() > 0)
		{
			// Child elements fade in with the card and ignore the mouse, so clicks land on the
			// card and close it.
			foreach (GameElement item in postcard.GetObjects<GameElement>())
			{
				item.ShowAndFadeIn();
				item.ignoreMouse = true;
			}
		}
		postcard.Show();
		// Assigned rather than added, so this replaces any click handler the card already had; the
		// down and up handlers are cleared too.
		postcard.onMouseClick = ClosePostCard;
		postcard.cursor = Cursor.Type.Zoom;
		postcard.onMouseDown = null;
		postcard.onMouseUp = null;
		m_fade.FadeIn();
		m_fade.Show();
		m_fade.ignoreMouse = false;
		// A click anywhere on the fade outside the card also closes it.
		m_fade.onMouseClick = ClosePostCard;
	}

	/// <summary>
	/// Loads a chapter postcard and counts each chapter only once: with a count of 2, a new chapter
	/// raises it to 3 and sets its "_shown" flag, while opening that chapter again leaves it at 3.
	/// If the stored count cannot be parsed, counting restarts from 0.
	/// </summary>
	protected virtual void ShowPostCard(string chapter, Action onFinish)
	{
		if (!GameState.Has("postcard_" + chapter + "_shown"))
		{
			int shownCount = 0;
			int.TryParse(GameState.Get("postcards_shown_count", 0).ToString(), out shownCount);
			shownCount++;
			GameState.Set("postcards_shown_count", (float)shownCount);
			GameState.Set("postcard_" + chapter + "_shown");
		}
		Sprite sprite = Sprite.Create("postcard", Shader.Find("evnodor/Sprites/Normal"), (Texture)SubstituteHDTextures.ResourcesLoad("postcards/textures/" + chapter));
		sprite.transform.parent = base.transform;
		sprite.HotSpotToCenter();
		// Centred in the view at z -1999.
		sprite.transform.localPosition = new Vector3(UI.middle.x, UI.middle.y, -1999f);
		// An optional prefab with the same chapter name is laid over the card. Its text meshes get
		// their font material in black, localized texts are rebuilt, every element ignores the
		// mouse, and the content is attached to the card at zero offset, zero rotation and unit
		// scale.
		UnityEngine.Object original = Resources.Load("postcards/" + chapter);
		if (original != null)
		{
			GameObject content = (GameObject)UnityEngine.Object.Instantiate(original);
			foreach (TextMesh textMesh in content.GetComponentsInChildren<TextMesh>())
			{
				textMesh.GetComponent<Renderer>().sharedMaterial = textMesh.font.material;
				textMesh.GetComponent<Renderer>().material.color = new Color32(0, 0, 0, byte.MaxValue);
			}
			foreach (LocalizedText localizedText in content.GetComponentsInChildren<LocalizedText>())
			{
				localizedText.Build();
				localizedText.Autoalign();
			}
			foreach (GameElement gameElement in content.GetComponentsInChildren<GameElement>())
			{
				gameElement.ignoreMouse = true;
			}
			content.transform.parent = sprite.transform;
			content.transform.localPosition = new Vector3(0f, 0f, 0f);
			content.transform.localEulerAngles = Vector3.zero;
			content.transform.localScale = Vector3.one;
		}
		ShowPostCard(sprite, onFinish);
	}

	/// <summary>
	/// The mouse is turned off on the fade and the card before they fade out. onFinish runs at
	/// once, not after the fade, so the view is restored while the fade-out is still playing.
	/// </summary>
	public void ClosePostCard(MouseResponder mrsp)
	{
		if (m_currentPostCard != null)
		{
			m_fade.ignoreMouse = true;
			m_currentPostCard.card.ignoreMouse = true;
			m_currentPostCard.card.FadeOutAndHide();
			if (m_currentPostCard.card.transform.GetChildCount() > 0)
			{
				foreach (GameElement item in m_currentPostCard.card.GetObjects<GameElement>())
				{
					item.FadeOutAndHide();
				}
			}
			m_fade.FadeOutAndHide();
			if (m_currentPostCard.onFinish != null)
			{
				m_currentPostCard.onFinish();
			}
			m_currentPostCard = null;
		}
	}

	/// <summary>
	/// Stops everything on the item, puts it at full opacity and a fixed depth, then flies it along
	/// a one-second Bézier path while it shrinks to 20%. Moving it and its child sprites to layer 0
	/// takes them out of any layer-specific camera. When the timer fires, the timer's game object
	/// is destroyed and a non-empty storyPage is added to the map; storyPage must not be null,
	/// because its Length is read.
	/// </summary>
	public virtual void FlyToDiary(GameElement item, string storyPage)
	{
		item.actionManager.RemoveAllActions();
		item.opacity = 1f;
		Timer timer = item.gameObject.GetComponent<Timer>();
		if (timer != null)
		{
			timer.enabled = false;
		}
		AudioSystem.PlaySound("common/paper_fly");
		item.z = -999f;
		item.Detach();
		float flyTime = 1f;
		item.RunAction(BezierTo.Create(flyTime, new Vector3(35f + App.ScreenOffset.x, 930f - App.ScreenOffset.y, item.transform.position.z), new Vector3(1920f, 0f, item.transform.position.z), new Vector3(0f, 0f, item.transform.position.z)));
		item.RunAction(ScaleTo.Create(flyTime, new Vector3(0.2f, 0.2f, 1f)));
		item.gameObject.layer = 0;
		foreach (Sprite sprite in item.gameObject.GetComponentsInChildren<Sprite>())
		{
			sprite.gameObject.layer = 0;
		}
		item.AddTimer(flyTime, delegate(Timer t)
		{
			UnityEngine.Object.Destroy(t.gameObject);
			if (storyPage.Length > 0)
			{
				Profiles.current.map.AddPage(storyPage);
			}
		});
	}

	/// <summary>
	/// With randomRepeat, no shake runs straight away: a timer fires after 4 to 10 seconds, and
	/// RestartDaShake performs each shake using the remembered showDust. Without it, one shake
	/// plays at once.
	/// </summary>
	protected void MakeDaShake(bool showDust, bool randomRepeat)
	{
		if (randomRepeat)
		{
			m_sholdMakeDustOnNextDaShake = showDust;
			AddTimer(Randomizer.Float(4f, 10f), RestartDaShake, true);
		}
		else
		{
			MakeDaShake(showDust);
		}
	}

	/// <summary>
	/// Draws a new 4 to 10 second wait for the next firing before shaking.
	/// </summary>
	private void RestartDaShake(Timer tt)
	{
		if (tt != null)
		{
			tt.timeToFire = Randomizer.Float(4f, 10f);
		}
		MakeDaShake(m_sholdMakeDustOnNextDaShake);
	}

	/// <summary>
	/// Picks one of the shake variants 1, 2 or 3.
	/// </summary>
	protected void MakeDaShake(bool showDust)
	{
		MakeDaShake(Randomizer.Select(new int[3]
		{
			1,
			2,
			3
		}), showDust);
	}

	/// <summary>
	/// Variants 2 and 3 have their own curves, and any other number falls back to variant 1. Each
	/// call adds a new Animator component to the scene. The dust sequence is looked up by name and
	/// built only once, as a non-cyclic child at z -550, then replayed on later calls.
	/// </summary>
	protected void MakeDaShake(int variant, bool showDust)
	{
		Animator animator = null;
		switch (variant)
		{
		case 3:
			animator = MakeDaShakeAnimator3();
			break;
		case 2:
			animator = MakeDaShakeAnimator2();
			break;
		default:
			animator = MakeDaShakeAnimator1();
			break;
		}
		animator.Play();
		if (showDust)
		{
			CompositionSequence compositionSequence = this.GetObject<CompositionSequence>("DaShakeDustAnim", false);
			if (compositionSequence == null)
			{
				compositionSequence = MakeDaShakeDust();
				compositionSequence.name = "DaShakeDustAnim";
				compositionSequence.transform.parent = base.transform;
				compositionSequence.z = -550f;
				compositionSequence.cyclic = false;
			}
			compositionSequence.Play();
		}
	}

	/// <summary>
	/// Variant 1 lasts about 1.03 seconds: position jitters by a few pixels around (512, 384) and
	/// returns there, scale peaks at 1.03, and rotation sways between 0.27 and 0.93 seconds.
	/// </summary>
	private Animator MakeDaShakeAnimator1()
	{
		Animator animator = gameObject.AddComponent<Animator>();
		animator.SetKey(Animator.Trace.Position, 0f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.22f, 383.79f));
		animator.SetKey(Animator.Trace.Position, 0.07f, new Vector2(511.38f, 383.58f));
		animator.SetKey(Animator.Trace.Position, 0.13f, new Vector2(512.15f, 384.26f));
		animator.SetKey(Animator.Trace.Position, 0.17f, new Vector2(510.77f, 382.9f));
		animator.SetKey(Animator.Trace.Position, 0.23f, new Vector2(513.55f, 383.58f));
		animator.SetKey(Animator.Trace.Position, 0.27f, new Vector2(512.31f, 381.65f));
		animator.SetKey(Animator.Trace.Position, 0.3f, new Vector2(511.07f, 383.12f));
		animator.SetKey(Animator.Trace.Position, 0.33f, new Vector2(509.82f, 382.26f));
		animator.SetKey(Animator.Trace.Position, 0.4f, new Vector2(512.62f, 383.94f));
		animator.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.01f, 382.79f));
		animator.SetKey(Animator.Trace.Position, 0.47f, new Vector2(513.27f, 381.65f));
		animator.SetKey(Animator.Trace.Position, 0.53f, new Vector2(511.79f, 384.68f));
		animator.SetKey(Animator.Trace.Position, 0.63f, new Vector2(514.26f, 382.26f));
		animator.SetKey(Animator.Trace.Position, 0.67f, new Vector2(510.91f, 382.92f));
		animator.SetKey(Animator.Trace.Position, 0.73f, new Vector2(513.16f, 384.26f));
		animator.SetKey(Animator.Trace.Position, 0.8f, new Vector2(511.79f, 383.96f));
		animator.SetKey(Animator.Trace.Position, 0.83f, new Vector2(511.93f, 383.81f));
		animator.SetKey(Animator.Trace.Position, 0.9f, new Vector2(512.22f, 383.9f));
		animator.SetKey(Animator.Trace.Position, 0.93f, new Vector2(512.11f, 383.94f));
		animator.SetKey(Animator.Trace.Position, 0.97f, new Vector2(512f, 383.82f));
		animator.SetKey(Animator.Trace.Position, 1f, new Vector2(512.22f, 383.7f));
		animator.SetKey(Animator.Trace.Position, 1.03f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Scale, 0.07f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 0.33f, new Vector2(1.03f, 1.03f));
		animator.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 0.73f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 1.03f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Rotation, 0.27f, 0f);
		animator.SetKey(Animator.Trace.Rotation, 0.37f, 0.636f);
		animator.SetKey(Animator.Trace.Rotation, 0.5f, 0.5f);
		animator.SetKey(Animator.Trace.Rotation, 0.63f, -0.136f);
		animator.SetKey(Animator.Trace.Rotation, 0.93f, 0f);
		return animator;
	}

	/// <summary>
	/// Variant 2 lasts about 1.47 seconds, with larger position jitter, a scale peak of 1.02 and
	/// rotation between 0.38 and 1.32 seconds.
	/// </summary>
	private Animator MakeDaShakeAnimator2()
	{
		Animator animator = gameObject.AddComponent<Animator>();
		animator.SetKey(Animator.Trace.Position, 0f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.44f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 0.07f, new Vector2(512.88f, 383.92f));
		animator.SetKey(Animator.Trace.Position, 0.1f, new Vector2(512.02f, 384.22f));
		animator.SetKey(Animator.Trace.Position, 0.13f, new Vector2(511.16f, 383.96f));
		animator.SetKey(Animator.Trace.Position, 0.17f, new Vector2(514.14f, 383.69f));
		animator.SetKey(Animator.Trace.Position, 0.23f, new Vector2(512.5f, 383.17f));
		animator.SetKey(Animator.Trace.Position, 0.3f, new Vector2(510.86f, 384.56f));
		animator.SetKey(Animator.Trace.Position, 0.33f, new Vector2(510.04f, 383.8f));
		animator.SetKey(Animator.Trace.Position, 0.37f, new Vector2(509.23f, 384.56f));
		animator.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.79f, 383.44f));
		animator.SetKey(Animator.Trace.Position, 0.5f, new Vector2(510.96f, 382.33f));
		animator.SetKey(Animator.Trace.Position, 0.53f, new Vector2(512.58f, 381.77f));
		animator.SetKey(Animator.Trace.Position, 0.6f, new Vector2(515.81f, 384.34f));
		animator.SetKey(Animator.Trace.Position, 0.63f, new Vector2(512.46f, 385.63f));
		animator.SetKey(Animator.Trace.Position, 0.67f, new Vector2(513.7f, 384.58f));
		animator.SetKey(Animator.Trace.Position, 0.7f, new Vector2(514.93f, 384.86f));
		animator.SetKey(Animator.Trace.Position, 0.77f, new Vector2(509.54f, 381.71f));
		animator.SetKey(Animator.Trace.Position, 0.8f, new Vector2(510.43f, 380.13f));
		animator.SetKey(Animator.Trace.Position, 0.87f, new Vector2(512.2f, 385.46f));
		animator.SetKey(Animator.Trace.Position, 0.9f, new Vector2(511.08f, 388.12f));
		animator.SetKey(Animator.Trace.Position, 0.97f, new Vector2(514.14f, 384.92f));
		animator.SetKey(Animator.Trace.Position, 1.03f, new Vector2(509.21f, 381.73f));
		animator.SetKey(Animator.Trace.Position, 1.07f, new Vector2(510.45f, 382.13f));
		animator.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.69f, 382.12f));
		animator.SetKey(Animator.Trace.Position, 1.13f, new Vector2(510.8f, 384.11f));
		animator.SetKey(Animator.Trace.Position, 1.17f, new Vector2(511.38f, 386.1f));
		animator.SetKey(Animator.Trace.Position, 1.23f, new Vector2(512.53f, 382.65f));
		animator.SetKey(Animator.Trace.Position, 1.3f, new Vector2(511.69f, 385.63f));
		animator.SetKey(Animator.Trace.Position, 1.37f, new Vector2(512.2f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 1.4f, new Vector2(511.94f, 384.22f));
		animator.SetKey(Animator.Trace.Position, 1.43f, new Vector2(511.69f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 1.47f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Scale, 0.09f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 0.62f, new Vector2(1.02f, 1.02f));
		animator.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Rotation, 0.38f, 0f);
		animator.SetKey(Animator.Trace.Rotation, 0.57f, -0.136f);
		animator.SetKey(Animator.Trace.Rotation, 0.71f, -0.018f);
		animator.SetKey(Animator.Trace.Rotation, 0.95f, 0.071f);
		animator.SetKey(Animator.Trace.Rotation, 1.32f, 0f);
		return animator;
	}

	private Animator MakeDaShakeAnimator3()
	{
		Animator animator = gameObject.AddComponent<Animator>();
		// Reserves room for the 33 position keys that follow; the variant runs 2 seconds with
		// rotation between 0.52 and 1.81 seconds.
		animator.Reserve(Animator.Trace.Position, 33);
		animator.SetKey(Animator.Trace.Position, 0f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Position, 0.05f, new Vector2(512.44f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 0.09f, new Vector2(512.88f, 383.92f));
		animator.SetKey(Animator.Trace.Position, 0.14f, new Vector2(512.02f, 384.22f));
		animator.SetKey(Animator.Trace.Position, 0.18f, new Vector2(511.16f, 383.96f));
		animator.SetKey(Animator.Trace.Position, 0.23f, new Vector2(514.14f, 383.69f));
		animator.SetKey(Animator.Trace.Position, 0.32f, new Vector2(512.5f, 383.17f));
		animator.SetKey(Animator.Trace.Position, 0.41f, new Vector2(510.86f, 384.56f));
		animator.SetKey(Animator.Trace.Position, 0.45f, new Vector2(510.04f, 383.8f));
		animator.SetKey(Animator.Trace.Position, 0.5f, new Vector2(509.23f, 384.56f));
		animator.SetKey(Animator.Trace.Position, 0.59f, new Vector2(514.79f, 383.44f));
		animator.SetKey(Animator.Trace.Position, 0.68f, new Vector2(510.96f, 382.33f));
		animator.SetKey(Animator.Trace.Position, 0.73f, new Vector2(512.58f, 381.77f));
		animator.SetKey(Animator.Trace.Position, 0.82f, new Vector2(515.81f, 384.34f));
		animator.SetKey(Animator.Trace.Position, 0.86f, new Vector2(512.46f, 385.63f));
		animator.SetKey(Animator.Trace.Position, 0.91f, new Vector2(513.7f, 384.58f));
		animator.SetKey(Animator.Trace.Position, 0.95f, new Vector2(514.93f, 384.86f));
		animator.SetKey(Animator.Trace.Position, 1.05f, new Vector2(509.54f, 381.71f));
		animator.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.43f, 383.13f));
		animator.SetKey(Animator.Trace.Position, 1.18f, new Vector2(512.2f, 385.46f));
		animator.SetKey(Animator.Trace.Position, 1.23f, new Vector2(511.08f, 384.12f));
		animator.SetKey(Animator.Trace.Position, 1.33f, new Vector2(514.14f, 383.92f));
		animator.SetKey(Animator.Trace.Position, 1.41f, new Vector2(509.21f, 381.73f));
		animator.SetKey(Animator.Trace.Position, 1.47f, new Vector2(510.45f, 384.13f));
		animator.SetKey(Animator.Trace.Position, 1.5f, new Vector2(511.69f, 384.12f));
		animator.SetKey(Animator.Trace.Position, 1.55f, new Vector2(510.8f, 384.11f));
		animator.SetKey(Animator.Trace.Position, 1.59f, new Vector2(511.38f, 386.1f));
		animator.SetKey(Animator.Trace.Position, 1.68f, new Vector2(512.53f, 382.65f));
		animator.SetKey(Animator.Trace.Position, 1.77f, new Vector2(511.69f, 385.63f));
		animator.SetKey(Animator.Trace.Position, 1.86f, new Vector2(512.2f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 1.91f, new Vector2(511.94f, 384.22f));
		animator.SetKey(Animator.Trace.Position, 1.95f, new Vector2(511.69f, 383.62f));
		animator.SetKey(Animator.Trace.Position, 2f, new Vector2(512f, 384f));
		animator.SetKey(Animator.Trace.Scale, 0f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Scale, 0.13f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 0.53f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Scale, 0.84f, new Vector2(1.02f, 1.02f));
		animator.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.01f, 1.01f));
		animator.SetKey(Animator.Trace.Scale, 2f, new Vector2(1f, 1f));
		animator.SetKey(Animator.Trace.Rotation, 0.52f, 0f);
		animator.SetKey(Animator.Trace.Rotation, 0.77f, -0.136f);
		animator.SetKey(Animator.Trace.Rotation, 0.97f, 0.053f);
		animator.SetKey(Animator.Trace.Rotation, 1.43f, -0.034f);
		animator.SetKey(Animator.Trace.Rotation, 1.81f, 0f);
		return animator;
	}

	/// <summary>
	/// Builds a 2-second cyclic 1024×768 sequence of three debris animations. Each has 60 frames at
	/// 30 fps, which is 2 seconds, matching the sequence duration and each animator's 0 to 2 second
	/// lifetime.
	/// </summary>
	private static CompositionSequence MakeDaShakeDust()
	{
		CompositionSequence compositionSequence = CompositionSequence.Create();
		compositionSequence.manualUpdate = false;
		compositionSequence.duration = 2f;
		compositionSequence.width = 1024f;
		compositionSequence.height = 768f;
		compositionSequence.hotSpot = compositionSequence.pos / 2f;
		compositionSequence.cyclic = true;
		CompositionElement compositionElement = null;
		Animator animator = null;
		float elementZ = -1f;
		Dictionary<string, string> info = new Dictionary<string, string>();
		compositionElement = CompositionElement.Create("texture/common/derbis_anim");
		compositionElement.name = "derbis1_00_59_3";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = elementZ;
		// The next element's z is lowered by this element's CompositionElement count plus one, so
		// each later element gets a lower z than the one before.
		elementZ -= compositionElement.GetObjects<CompositionElement>().Count + 1;
		compositionElement.framesCount = 60;
		compositionElement.autoPlayType = ChangeType.StartToEnd;
		compositionElement.FPS = 30f;
		compositionElement.width = 170f;
		compositionElement.height = 400f;
		compositionElement.hotSpot = new Vector2(85f, 200f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(827f, 386f);
		compositionElement.scale = new Vector2(2.12f, 1.94f);
		compositionElement.opacity = 0.46f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 2f);
		animator.Play();
		compositionElement = CompositionElement.Create("texture/common/derbis_anim");
		compositionElement.name = "derbis1_00_59_2";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = elementZ;
		elementZ -= compositionElement.GetObjects<CompositionElement>().Count + 1;
		compositionElement.framesCount = 60;
		compositionElement.autoPlayType = ChangeType.StartToEnd;
		compositionElement.FPS = 30f;
		compositionElement.width = 170f;
		compositionElement.height = 400f;
		compositionElement.hotSpot = new Vector2(85f, 200f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(143f, 398f);
		// The negative x scale mirrors this piece horizontally.
		compositionElement.scale = new Vector2(-1.07f, 2.02f);
		compositionElement.opacity = 0.46f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 2f);
		animator.Play();
		compositionElement = CompositionElement.Create("texture/common/derbis_anim");
		compositionElement.name = "derbis1_00_59_1";
		compositionElement.transform.parent = compositionSequence.transform;
		compositionElement.z = elementZ;
		elementZ -= compositionElement.GetObjects<CompositionElement>().Count + 1;
		compositionElement.framesCount = 60;
		compositionElement.autoPlayType = ChangeType.StartToEnd;
		compositionElement.FPS = 30f;
		compositionElement.width = 170f;
		compositionElement.height = 400f;
		compositionElement.hotSpot = new Vector2(85f, 200f);
		compositionElement.Resize();
		compositionElement.pos = new Vector2(985f, 367f);
		compositionElement.scale = new Vector2(0.94f, 2.02f);
		compositionElement.opacity = 0.46f;
		animator = compositionElement.gameObject.GetComponent<Animator>();
		animator.SetLifeTime(0f, 2f);
		animator.Play();
		compositionSequence.ResolveParentInfo(info);
		compositionSequence.Play();
		return compositionSequence;
	}

	/// <summary>
	/// Treats the bool parameter as a pulse: true now, false 0.1 seconds later, with a null check
	/// in case the animator was destroyed in between. onFinish fires after the given duration, not
	/// when the animation actually ends; with a null animator nothing runs, the callback included.
	/// </summary>
	public void PlayFrogAnimation(UnityEngine.Animator animatorFrog, string state, float duration, Action onFinish = null)
	{
		if (animatorFrog != null)
		{
			animatorFrog.SetBool(state, true);
			AddTimer(0.1f, delegate
			{
				if (animatorFrog != null)
				{
					animatorFrog.SetBool(state, false);
				}
			});
			if (onFinish != null)
			{
				AddTimer(duration, delegate
				{
					onFinish();
				});
			}
		}
	}

	/// <summary>
	/// The frog gets the callback and the shadow gets the same 0.1-second pulse; the shadow is
	/// pulsed even when the frog animator is null.
	/// </summary>
	public void PlayFrogAnimation(UnityEngine.Animator animatorFrog, UnityEngine.Animator animatorFrogShadow, string state, float duration, Action onFinish = null)
	{
		PlayFrogAnimation(animatorFrog, state, duration, onFinish);
		if (animatorFrogShadow != null)
		{
			animatorFrogShadow.SetBool(state, true);
			AddTimer(0.1f, delegate
			{
				if (animatorFrogShadow != null)
				{
					animatorFrogShadow.SetBool(state, false);
				}
			});
		}
	}

	public virtual void ValidateLayers()
	{
	}

	/// <summary>
	/// Debug overlay, available only when cheats are enabled. Each ActiveZone child with a
	/// BoxCollider gets a "zone_info" child holding a tinted plane, its name, and four outline
	/// lines at z -5000. Zones with other collider types are skipped. Releasing the key destroys
	/// each "zone_info" child.
	/// </summary>
	private void HighlightZones(bool highlight)
	{
		if (!App.CHEATS_ENABLED)
		{
			return;
		}
		HighlightSizes(highlight);
		foreach (ActiveZone activeZone in GetComponentsInChildren<ActiveZone>())
		{
			if (highlight)
			{
				BoxCollider boxCollider = activeZone.GetComponent<Collider>() as BoxCollider;
				if (boxCollider == null)
				{
					continue;
				}
				GameObject zoneInfo = new GameObject("zone_info");
				zoneInfo.transform.parent = activeZone.transform;
				GameObject planeObject = new GameObject();
				planeObject.transform.parent = zoneInfo.transform;
				ColorPlane colorPlane = planeObject.AddComponent<ColorPlane>();
				// A hot spot at the top-left corner of the collider size anchors the plane from
				// that corner.
				colorPlane.hotSpot = new Vector2(0f, boxCollider.size.y);
				colorPlane.Init(boxCollider.size);
				colorPlane.opacity = 0.2f;
				colorPlane.transform.position = Vector3.zero;
				colorPlane.GetComponent<Renderer>().material.color = GetZoneColor(activeZone);
				colorPlane.ignoreMouse = true;
				TextMesh textMesh = zoneInfo.AddComponent<TextMesh>();
				textMesh.text = activeZone.name;
				textMesh.anchor = TextAnchor.UpperLeft;
				textMesh.alignment = TextAlignment.Left;
				textMesh.characterSize = 15f;
				MeshRenderer textRenderer = zoneInfo.GetComponent<MeshRenderer>();
				textRenderer.castShadows = true;
				textRenderer.receiveShadows = true;
				textRenderer.material = textMesh.font.material;
				textRenderer.material.color = new Color32(241, byte.MaxValue, 0, byte.MaxValue);
				textMesh.AlignWords(600f, 50f);
				// The label sits at the top-left corner of the collider's world bounds.
				textMesh.transform.position = new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000f);
				// The four lines trace the left, top, right and bottom edges of the bounds.
				AddLine(new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000f), new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.min.y, -5000f), GetZoneColor(activeZone)).transform.parent = zoneInfo.transform;
				AddLine(new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.max.y, -5000f), new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.max.y, -5000f), GetZoneColor(activeZone)).transform.parent = zoneInfo.transform;
				AddLine(new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.max.y, -5000f), new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.min.y, -5000f), GetZoneColor(activeZone)).transform.parent = zoneInfo.transform;
				AddLine(new Vector3(boxCollider.bounds.max.x, boxCollider.bounds.min.y, -5000f), new Vector3(boxCollider.bounds.min.x, boxCollider.bounds.min.y, -5000f), GetZoneColor(activeZone)).transform.parent = zoneInfo.transform;
				continue;
			}
			GameObject child = activeZone.GetChild("zone_info", false);
			if (child != null)
			{
				UnityEngine.Object.Destroy(child);
			}
		}
	}

	/// <summary>
	/// Debug overlay of fixed screen regions: three red panels and a blue plane ScreenWidth - 480
	/// wide, centred on the screen and shifted by the current x (1440 wide on a 1920 screen). All
	/// of it sits under "main_size_object", which is destroyed when highlight is false.
	/// </summary>
	private void HighlightSizes(bool highlight)
	{
		if (highlight)
		{
			float width = App.ScreenWidth - 480;
			float height = App.ScreenHeight;
			GameObject mainSizeObject = new GameObject("main_size_object");
			mainSizeObject.transform.parent = base.transform;
			GameObject leftPanelObject = new GameObject("left_panel");
			leftPanelObject.transform.parent = mainSizeObject.transform;
			ColorPlane leftPanel = leftPanelObject.AddComponent<ColorPlane>();
			leftPanel.hotSpot = Vector2.zero;
			leftPanel.transform.position = new Vector3(240f, 0f, -6000f);
			leftPanel.Init(new Vector2(328f, 180f));
			leftPanel.opacity = 0.3f;
			leftPanel.GetComponent<Renderer>().material.color = Color.red;
			leftPanel.ignoreMouse = true;
			GameObject rightPanelObject = new GameObject("right_panel");
			rightPanelObject.transform.parent = mainSizeObject.transform;
			ColorPlane rightPanel = rightPanelObject.AddComponent<ColorPlane>();
			rightPanel.hotSpot = new Vector2(220f, 0f);
			rightPanel.transform.position = new Vector3(1680f, 0f, -6000f);
			rightPanel.Init(new Vector2(220f, 300f));
			rightPanel.opacity = 0.3f;
			rightPanel.GetComponent<Renderer>().material.color = Color.red;
			rightPanel.ignoreMouse = true;
			GameObject rightUpPanelObject = new GameObject("right_up_panel");
			rightUpPanelObject.transform.parent = mainSizeObject.transform;
			ColorPlane rightUpPanel = rightUpPanelObject.AddComponent<ColorPlane>();
			rightUpPanel.hotSpot = new Vector2(250f, 320f);
			rightUpPanel.transform.position = new Vector3(1680f, 1080f, -6000f);
			rightUpPanel.Init(new Vector2(250f, 320f));
			rightUpPanel.opacity = 0.3f;
			rightUpPanel.GetComponent<Renderer>().material.color = Color.red;
			rightUpPanel.ignoreMouse = true;
			GameObject sizePlaneObject = new GameObject("size_plane");
			sizePlaneObject.transform.parent = mainSizeObject.transform;
			ColorPlane sizePlane = sizePlaneObject.AddComponent<ColorPlane>();
			sizePlane.hotSpot = new Vector2(width / 2f, height / 2f);
			sizePlane.transform.position = new Vector3((float)App.ScreenWidth / 2f + x, (float)App.ScreenHeight / 2f, -2000f);
			sizePlane.Init(new Vector2(width, height));
			sizePlane.opacity = 0.3f;
			sizePlane.GetComponent<Renderer>().material.color = Color.blue;
			sizePlane.ignoreMouse = true;
		}
		else
		{
			GameObject child = this.GetChild("main_size_object", false);
			if (child != null)
			{
				UnityEngine.Object.Destroy(child);
			}
		}
	}

	/// <summary>
	/// Hidden zones are gray, visible zones that ignore the mouse are white, and clickable zones
	/// are green; visibility is checked first.
	/// </summary>
	private Color GetZoneColor(ActiveZone zone)
	{
		if (!zone.visible)
		{
			return Color.gray;
		}
		if (zone.ignoreMouse)
		{
			return Color.white;
		}
		return Color.green;
	}

	private GameObject AddLine(Vector3 start, Vector3 end, Color color)
	{
		GameObject line = new GameObject("line");
		LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
		lineRenderer.material = new Material(Shader.Find("evnodor/Sprites/Normal"));
		lineRenderer.material.color = color;
		lineRenderer.SetWidth(3f, 3f);
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(1, end);
		return line;
	}

	/// <summary>
	/// Default wait between plays is 5 to 20 seconds.
	/// </summary>
	protected void PlayRandomAnimation(CompositionSequence animRandom)
	{
		PlayRandomAnimation(animRandom, new Vector2(5f, 20f));
	}

	/// <summary>
	/// Replays forever: each finish schedules the next play after a new random wait. Each call adds
	/// one more onFinish handler, so calling it twice on one sequence schedules two replays per
	/// finish.
	/// </summary>
	protected void PlayRandomAnimation(CompositionSequence animRandom, Vector2 interval)
	{
		animRandom.onFinish += delegate(CompositionSequence seq)
		{
			seq.PlayAt(Randomizer.Float(interval.x, interval.y));
		};
		animRandom.PlayAt(Randomizer.Float(interval.x, interval.y));
	}

	/// <summary>
	/// The sound is scheduled with the same random delay as the animation, so the two start
	/// together; a null sound name plays only the animation.
	/// </summary>
	protected void PlayRandomAnimationWithSound(CompositionSequence animRandom, Vector2 interval, string soundResourceName)
	{
		animRandom.onFinish += delegate(CompositionSequence seq)
		{
			float delay = Randomizer.Float(interval.x, interval.y);
			seq.PlayAt(delay);
			if (soundResourceName != null)
			{
				PlaySoundAt(soundResourceName, delay);
			}
		};
		float delay = Randomizer.Float(interval.x, interval.y);
		animRandom.PlayAt(delay);
		if (soundResourceName != null)
		{
			PlaySoundAt(soundResourceName, delay);
		}
	}

	protected void PlayRandomAnimations(List<CompositionSequence> animRandom)
	{
		PlayRandomAnimations(animRandom, new Vector2(5f, 20f));
	}

	/// <summary>
	/// Starts every sequence in the list on its own random schedule.
	/// </summary>
	protected void PlayRandomAnimations(List<CompositionSequence> animRandom, Vector2 interval)
	{
		foreach (CompositionSequence item in animRandom)
		{
			PlayRandomAnimation(item, interval);
		}
	}

	protected void PlayRandomAnimation(Sprite animRandom)
	{
		PlayRandomAnimation(animRandom, new Vector2(5f, 20f));
	}

	protected void PlayRandomAnimationWithSound(Sprite animRandom, string soundResourceName)
	{
		PlayRandomAnimationWithSound(animRandom, new Vector2(5f, 20f), soundResourceName);
	}

	/// <summary>
	/// After a random wait the sprite is shown if hidden and played from start to end; when it
	/// finishes, the one-argument overload schedules it again, so later rounds use the default 5 to
	/// 20 second window.
	/// </summary>
	protected void PlayRandomAnimation(Sprite animRandom, Vector2 interval)
	{
		animRandom.AddTimer(Randomizer.Float(interval.x, interval.y), delegate
		{
			if (!animRandom.visible)
			{
				animRandom.Show();
			}
			animRandom.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
			{
				PlayRandomAnimation(animRandom);
			};
		});
	}

	/// <summary>
	/// Like the sprite overload without sound, with the sound played when the animation starts;
	/// repeats go through the default-interval overload.
	/// </summary>
	protected void PlayRandomAnimationWithSound(Sprite animRandom, Vector2 interval, string soundResourceName)
	{
		float delay = Randomizer.Float(interval.x, interval.y);
		animRandom.AddTimer(delay, delegate
		{
			if (!animRandom.visible)
			{
				animRandom.Show();
			}
			if (soundResourceName != null)
			{
				PlaySound(soundResourceName);
			}
			animRandom.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
			{
				PlayRandomAnimationWithSound(animRandom, soundResourceName);
			};
		});
	}

	protected void PlayRandomAnimations(List<Sprite> animRandom)
	{
		PlayRandomAnimations(animRandom, new Vector2(5f, 20f));
	}

	protected void PlayRandomAnimations(List<Sprite> animRandom, Vector2 interval)
	{
		foreach (Sprite item in animRandom)
		{
			PlayRandomAnimation(item, interval);
		}
	}

	/// <summary>
	/// Runs only with a camera. Every child except "_camera" moves to layer 15, and 32768 is 1
	/// &lt;&lt; 15, so the camera draws only those objects. The view is rendered into a texture and
	/// shown on a root sprite.
	/// </summary>
	private void OnAwakeScrollable()
	{
		if (!(m_camera != null))
		{
			return;
		}
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			if (child.name != "_camera")
			{
				child.gameObject.layer = 15;
			}
		}
		if (m_recalculateRenderQueue)
		{
			foreach (Transform child in GetComponentsInChildren<Transform>())
			{
				if (child.GetComponent<Renderer>() != null && child.GetComponent<Renderer>().sharedMaterial != null)
				{
					// Render queue = -z * 10, so z -50 gives 500 and lower z draws later;
					// sharedMaterial is changed, which affects every renderer sharing that
					// material.
					child.GetComponent<Renderer>().sharedMaterial.renderQueue = (int)(0f - child.transform.position.z * 10f);
				}
			}
		}
		m_camera.cullingMask = 32768;
		if (m_camera.GetComponent<AlphaFill>() == null)
		{
			m_camera.gameObject.AddComponent<AlphaFill>();
		}
		GameObject rootSpriteObject = new GameObject("__root_sprite");
		rootSpriteObject.transform.parent = base.transform;
		rootSpriteObject.transform.localPosition = new Vector3(UI.middle.x, UI.middle.y, -900f);
		m_rootSprite = rootSpriteObject.AddComponent<Sprite>();
		// The hot spot at half the view size centres the sprite on the UI middle it is placed at.
		m_rootSprite.hotSpot = new Vector2(UI.viewSize.x / 2f, UI.viewSize.y / 2f);
		RayCaster rayCaster = m_rootSprite.gameObject.AddComponent<RayCaster>();
		rayCaster.camera = m_camera;
		// A render texture the size of the view with a 24-bit depth buffer becomes the camera's
		// target and the root sprite's texture.
		RenderTexture renderTexture = new RenderTexture(UI.viewSize.x, UI.viewSize.y, 24);
		m_camera.targetTexture = renderTexture;
		m_rootSprite.Init(Shader.Find("evnodor/Sprites/Normal"), renderTexture);
		// On Direct3D devices the texture is shifted by half a texel (0.5 / 1920 ≈ 0.00026 for a
		// 1920-wide view) to line texels up with pixels.
		if (SystemInfo.graphicsDeviceVersion.ToLower().StartsWith("direct"))
		{
			m_rootSprite.material.SetTextureOffset("_MainTex", new Vector2(0.5f / (float)UI.viewSize.x, 0.5f / (float)UI.viewSize.y));
		}
	}

	public Camera camera
	{
		get
		{
			return m_camera;
		}
		set
		{
			m_camera = value;
		}
	}

	/// <summary>
	/// Setting a new value refreshes the left indicator, but only while scrolling is on; setting
	/// the same value does nothing.
	/// </summary>
	public float scrollLeftDistance
	{
		get
		{
			return m_scrollLeftDistance;
		}
		set
		{
			if (m_scrollLeftDistance != value)
			{
				m_scrollLeftDistance = value;
				if (scrolled)
				{
					ValidateLeftScrollIndicator();
				}
			}
		}
	}

	/// <summary>
	/// Same as scrollLeftDistance, for the right bound and indicator.
	/// </summary>
	public float scrollRightDistance
	{
		get
		{
			return m_scrollRightDistance;
		}
		set
		{
			if (m_scrollRightDistance != value)
			{
				m_scrollRightDistance = value;
				if (scrolled)
				{
					ValidateRightScrollIndicator();
				}
			}
		}
	}

	/// <summary>
	/// Calls SetScrollActive only when the value changes, so the zones are never created twice
	/// through this property.
	/// </summary>
	public bool scrolled
	{
		get
		{
			return m_scrolled;
		}
		set
		{
			if (m_scrolled != value)
			{
				SetScrollActive(value, scrollOnlyScale: false);
			}
		}
	}

	/// <summary>
	/// Turning on creates full-height zones 40 pixels right of the left side and 25 pixels left of
	/// the right side, with move cursors and arrows. Turning off destroys the zones and indicators
	/// only if scrolling was on. The scrollOnlyScale argument does not change what happens.
	/// </summary>
	protected void SetScrollActive(bool active, bool scrollOnlyScale)
	{
		if (active)
		{
			m_zoneScrolledLeft = CreateScrolledZone("zone_scrolled_left", new Vector2(UI.leftSide + 50f - 10f, App.ScreenHeight / 2), new Vector2(ZONE_SCROLLED_WIDTH, (float)UI.viewSize.y));
			m_zoneScrolledRight = CreateScrolledZone("zone_scrolled_right", new Vector2(UI.rightSide - 50f + 25f, App.ScreenHeight / 2), new Vector3(ZONE_SCROLLED_WIDTH, (float)UI.viewSize.y));
			m_zoneScrolledLeft.cursor = Cursor.Type.MoveLeft;
			m_zoneScrolledRight.cursor = Cursor.Type.MoveRight;
			CreateScrollArrows();
		}
		else if (m_scrolled)
		{
			if (m_zoneScrolledLeft != null)
			{
				UnityEngine.Object.Destroy(m_zoneScrolledLeft.gameObject);
			}
			if (m_zoneScrolledRight != null)
			{
				UnityEngine.Object.Destroy(m_zoneScrolledRight.gameObject);
			}
			DestroyScrollIndicators();
		}
		m_scrolled = active;
	}

	/// <summary>
	/// The zone is never parented, so its local position is its world position; z -910 puts it at a
	/// different depth from the root sprite at -900.
	/// </summary>
	private ActiveZone CreateScrolledZone(string name, Vector2 zonePosition, Vector2 size)
	{
		GameObject zoneObject = new GameObject(name);
		ActiveZone zone = zoneObject.AddComponent<ActiveZone>();
		BoxCollider boxCollider = zoneObject.AddComponent<BoxCollider>();
		boxCollider.size = size;
		zoneObject.transform.localPosition = new Vector3(zonePosition.x, zonePosition.y, -910f);
		return zone;
	}

	/// <summary>
	/// A negative time moves the camera at once. Otherwise the destination keeps the camera's z, is
	/// corrected to the allowed area, and the controller stays locked until the move's CallFunc
	/// unlocks it.
	/// </summary>
	public void SimpleScrollTo(Vector2 newPos, float animationTime = -1f)
	{
		if (camera == null)
		{
			return;
		}
		CameraController cameraController = camera.GetComponent<CameraController>();
		if (animationTime < 0f)
		{
			cameraController.MoveTo(newPos);
			return;
		}
		Vector3 destination = new Vector3(newPos.x, newPos.y, cameraController.transform.localPosition.z);
		destination = cameraController.CorrectDestination(destination);
		LocalMoveTo move = LocalMoveTo.Create(animationTime, destination);
		cameraController.Lock();
		Sequence moveAndUnlock = Sequence.Create(move, CallFunc.Create(delegate
		{
			cameraController.Unlock();
		}));
		RunAction(moveAndUnlock, cameraController.gameObject);
	}

	/// <summary>
	/// Aims at the pan-zoom controller's start position when there is one, else the UI middle;
	/// ScrollTo then animates only the scene's x to that position's x.
	/// </summary>
	public void ScrollToCenter(Action onFinish)
	{
		Vector2 savedPos = UI.middle;
		if (m_camera != null && m_camera.GetComponent<PanZoomCameraController>())
		{
			savedPos = m_camera.GetComponent<PanZoomCameraController>().startPos;
		}
		ScrollTo(savedPos, onFinish);
	}

	/// <summary>
	/// The animation time equals the zoom difference, so zoom 1.5 to a minimum of 1 takes 0.5
	/// seconds, with the controller locked meanwhile. It returns that time so callers can wait; an
	/// instant zoom returns 0. Without a camera, a ZoomedScreen on the scene zooms instead.
	/// </summary>
	public float ZoomOut(bool dynamically = true)
	{
		if (camera != null)
		{
			PanZoomCameraController cameraController = camera.GetComponent<PanZoomCameraController>();
			if (cameraController != null)
			{
				float zoomTime = cameraController.zoom - cameraController.minZoom;
				if (dynamically && zoomTime > 0f)
				{
					cameraController.Lock();
					Sequence action = Sequence.Create(ZoomTo.Create(zoomTime, cameraController.minZoom), CallFunc.Create(delegate
					{
						cameraController.Unlock();
					}));
					cameraController.RunAction(action);
					return zoomTime;
				}
				cameraController.zoom = cameraController.minZoom;
				cameraController.CorrectPos();
			}
		}
		else
		{
			ZoomedScreen zoomedScreen = gameObject.GetComponent<ZoomedScreen>();
			if (zoomedScreen != null)
			{
				return zoomedScreen.ZoomToMinScale();
			}
		}
		return 0f;
	}

	/// <summary>
	/// Runs onFinish after the returned zoom time, or at once when the zoom was instant.
	/// </summary>
	public void ZoomOut(Action onFinish)
	{
		float zoomTime = ZoomOut();
		if (zoomTime > 0f)
		{
			AddTimer(zoomTime, delegate
			{
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}

	/// <summary>
	/// Mirror of ZoomOut towards maxZoom; without a camera it returns 0 and does nothing.
	/// </summary>
	public float ZoomIn(bool dynamically = true)
	{
		if (camera != null)
		{
			PanZoomCameraController cameraController = camera.GetComponent<PanZoomCameraController>();
			if (cameraController != null)
			{
				float zoomTime = cameraController.maxZoom - cameraController.zoom;
				if (dynamically && zoomTime > 0f)
				{
					cameraController.Lock();
					Sequence action = Sequence.Create(ZoomTo.Create(zoomTime, cameraController.maxZoom), CallFunc.Create(delegate
					{
						cameraController.Unlock();
					}));
					cameraController.RunAction(action);
					return zoomTime;
				}
				cameraController.zoom = cameraController.maxZoom;
				cameraController.CorrectPos();
			}
		}
		return 0f;
	}

	public void ZoomIn(Action onFinish)
	{
		float zoomTime = ZoomIn();
		if (zoomTime > 0f)
		{
			AddTimer(zoomTime, delegate
			{
				onFinish();
			});
		}
		else
		{
			onFinish();
		}
	}

	protected void BlinkScrollArrowsIfNeeded()
	{
		// Blinks only when GameState.SetIfNot returns true for this scene's own indicators_blink
		// key.
		if (GameState.SetIfNot(name + "indicators_blink"))
		{
			IlluminateScrollsIndicator();
		}
	}

	private void ValidateScrollIndicators()
	{
		ValidateLeftScrollIndicator();
		ValidateRightScrollIndicator();
	}

	/// <summary>
	/// Hidden once x has reached the left bound: with a bound of 200, x 200 hides it and x 150
	/// shows it.
	/// </summary>
	private void ValidateLeftScrollIndicator()
	{
		if (x >= m_scrollLeftDistance)
		{
			HideLeftScrollIndicator();
		}
		else
		{
			ShowLeftScrollIndicator();
		}
	}

	/// <summary>
	/// Hidden once x has reached the lower bound: with m_scrollRightDistance 300, x -300 hides it
	/// and -200 shows it.
	/// </summary>
	private void ValidateRightScrollIndicator()
	{
		if (x <= 0f - m_scrollRightDistance)
		{
			HideRightScrollIndicator();
		}
		else
		{
			ShowRightScrollIndicator();
		}
	}

	/// <summary>
	/// Position-change handler that re-checks both indicators against the current x.
	/// </summary>
	private void OnPositionDidChange(GameElement scrollObject)
	{
		ValidateScrollIndicators();
	}

	/// <summary>
	/// Builds each indicator once, and only if the arrow texture loads; the left one is turned 180
	/// degrees, and the arrows are created afterwards.
	/// </summary>
	private void CreateScrollIndicators()
	{
		if (m_layerIndicatorLeft == null)
		{
			Texture arrowTexture = WebPTexturesCache.GetTextureEx("gui/common/arrow_scroll");
			if (arrowTexture != null)
			{
				m_layerIndicatorLeft = Sprite.Create("indicator_left", Shader.Find("evnodor/Sprites/NormalShiny"), arrowTexture, new Vector2(170f, 86f));
				m_layerIndicatorLeft.HotSpotToCenter();
				m_layerIndicatorLeft.transform.parent = base.transform;
				// Places it 105 pixels right of the left side, 120 below the middle, at z -920.
				m_layerIndicatorLeft.transform.localPosition = new Vector3(55f, -120f, 0f) + new Vector3(UI.leftSide + 50, UI.middle.y, -920f);
				m_layerIndicatorLeft.transform.eulerAngles = new Vector3(0f, 0f, 180f);
				m_layerIndicatorLeft.ignoreMouse = true;
			}
		}
		if (m_layerIndicatorRight == null)
		{
			Texture arrowTexture = WebPTexturesCache.GetTextureEx("gui/common/arrow_scroll");
			if (arrowTexture != null)
			{
				m_layerIndicatorRight = Sprite.Create("indicator_right", Shader.Find("evnodor/Sprites/NormalShiny"), arrowTexture, new Vector2(170f, 86f));
				m_layerIndicatorRight.HotSpotToCenter();
				m_layerIndicatorRight.transform.parent = base.transform;
				// Places it 105 pixels left of the right side, 120 below the middle, at z -920.
				m_layerIndicatorRight.transform.localPosition = new Vector3(-55f, -120f, 0f) + new Vector3(UI.rightSide - 50, UI.middle.y, -920f);
				m_layerIndicatorRight.ignoreMouse = true;
			}
		}
		CreateScrollArrows();
	}

	/// <summary>
	/// Destroys immediately and clears the fields so CreateScrollIndicators can build fresh ones.
	/// </summary>
	protected void DestroyScrollIndicators()
	{
		if (m_layerIndicatorLeft != null)
		{
			UnityEngine.Object.DestroyImmediate(m_layerIndicatorLeft.gameObject);
			m_layerIndicatorLeft = null;
		}
		if (m_layerIndicatorRight != null)
		{
			UnityEngine.Object.DestroyImmediate(m_layerIndicatorRight.gameObject);
			m_layerIndicatorRight = null;
		}
	}

	/// <summary>
	/// Needs both indicators. Each does three 0.4-second brighten-and-dim cycles, 1.2 seconds in
	/// all, and the right one gets a clone so each runs its own action.
	/// </summary>
	private void IlluminateScrollsIndicator()
	{
		if (!(m_layerIndicatorLeft == null) && !(m_layerIndicatorRight == null))
		{
			IlluminateTo brighten = IlluminateTo.Create(0.2f, 1f);
			IlluminateTo dim = IlluminateTo.Create(0.2f, 0f);
			Sequence blink = Sequence.Create(brighten, dim);
			SingleAction blinkThrice = Repeat.Create(blink, 3);
			m_layerIndicatorLeft.RunAction(blinkThrice);
			m_layerIndicatorRight.RunAction(blinkThrice.Clone());
		}
	}

	private void HideLeftScrollIndicator()
	{
		if (m_layerIndicatorLeft != null)
		{
			m_layerIndicatorLeft.Hide();
		}
	}

	private void HideRightScrollIndicator()
	{
		if (m_layerIndicatorRight != null)
		{
			m_layerIndicatorRight.Hide();
		}
	}

	protected void HideScrollIndicators()
	{
		HideLeftScrollIndicator();
		HideRightScrollIndicator();
	}

	private void ShowLeftScrollIndicator()
	{
		// The per-scene "_hide_scrolls" flag suppresses showing; OnStart resets it to false.
		if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorLeft != null)
		{
			m_layerIndicatorLeft.Show();
			m_layerIndicatorLeft.ignoreMouse = true;
		}
	}

	private void ShowRightScrollIndicator()
	{
		if (!(bool)GameState.Get(name + "_hide_scrolls", false) && m_layerIndicatorRight != null)
		{
			m_layerIndicatorRight.Show();
			m_layerIndicatorRight.ignoreMouse = true;
		}
	}

	private void ShowScrollIndicators()
	{
		ShowLeftScrollIndicator();
		ShowRightScrollIndicator();
	}

	public override void OnBecameTop()
	{
		base.OnBecameTop();
	}

	public override void OnResignTop()
	{
		base.OnResignTop();
	}

	/// <summary>
	/// The camera controller corrects the position when a camera exists, otherwise the ScrolledView
	/// does.
	/// </summary>
	public void CorrectPos()
	{
		if (m_camera != null)
		{
			m_camera.GetComponent<CameraController>().CorrectPos();
			return;
		}
		ScrolledView scrolledView = GetComponent<ScrolledView>();
		if (scrolledView != null)
		{
			scrolledView.CorrectPos();
		}
	}

	/// <summary>
	/// Active while a tool is carried by drag rather than by click, or while the app is tracking
	/// the mouse; the &amp;&amp; terms bind before ||. Inside the 150-pixel bands the pan grows
	/// with depth: leftSide 0 and mouse x 50 give -0.02 * 10 * 100 = -20 at dt 0.02. The low band
	/// only scrolls after a downward move has set m_doScrollByTool.
	/// </summary>
	private void ScrollByActiveTool(float timeDelta)
	{
		if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null && !GenericPanel<InventoryPanel>.instance.toolTakedByClick || App.trackingMouse)
		{
			if (App.mousePosition.y < m_lastMousePos.y - 2f)
			{
				m_doScrollByTool = true;
			}
			m_lastMousePos = App.mousePosition;
			Vector2 translate = Vector2.zero;
			if (App.mousePosition.x < UI.leftSide + c_zoneScrolledWidth)
			{
				translate.x = (0f - timeDelta) * 10f * (UI.leftSide + c_zoneScrolledWidth - App.mousePosition.x);
			}
			else if (App.mousePosition.x > UI.rightSide - c_zoneScrolledWidth)
			{
				// Right band: with rightSide 1920 and mouse x 1850, depth is 150 - 70 = 80, so dt
				// 0.02 gives +16.
				translate.x = timeDelta * 10f * (c_zoneScrolledWidth - (UI.rightSide - App.mousePosition.x));
			}
			if (App.mousePosition.y < 109.994995f && m_doScrollByTool)
			{
				translate.y = (0f - timeDelta) * 10f * (c_zoneScrolledWidth - App.mousePosition.y);
			}
			else if (App.mousePosition.y > (float)UI.viewSize.y - c_zoneScrolledWidth)
			{
				translate.y = timeDelta * 10f * (c_zoneScrolledWidth - ((float)UI.viewSize.y - App.mousePosition.y));
			}
			if (camera != null)
			{
				camera.GetComponent<CameraController>().MoveBy(translate);
			}
		}
		else
		{
			m_doScrollByTool = false;
			m_lastMousePos = new Vector2(-1f, -1f);
		}
	}

	public string ReturnLocationID
	{
		get
		{
			return m_returnLocationID;
		}
	}

	/// <summary>
	/// Stored in GameState under the scene's name, so it lasts beyond this instance;
	/// m_lastHintedName is not used here.
	/// </summary>
	public string lastHintedName
	{
		get
		{
			return (string)GameState.Get(name + "_lastHintedName", string.Empty);
		}
		set
		{
			GameState.Set(name + "_lastHintedName", value);
		}
	}

	public Dictionary<string, List<Task>> activeTasks
	{
		get
		{
			return m_activeTasks;
		}
	}

	public bool complete
	{
		get
		{
			return m_complete;
		}
		set
		{
			m_complete = value;
		}
	}

	public Dictionary<string, ActiveZone> portals
	{
		get
		{
			return m_portals;
		}
	}

	/// <summary>
	/// The global task exists before the base Awake runs. The fade covers the view at depth -700
	/// relative to the scene, black at 50% and hidden. Then come the subclass hook, the camera
	/// setup, the notification observer (removed in OnDestroy), and the graphics-dependent
	/// clean-up.
	/// </summary>
	public override void Awake()
	{
		m_globalTask = new Task(name + "_global");
		base.Awake();
		GameObject fadeObject = new GameObject("__fade");
		m_fade = fadeObject.AddComponent<ColorPlane>();
		m_fade.hotSpot = new Vector2(UI.viewSize.x / 2, UI.viewSize.y / 2);
		m_fade.Init(new Vector2(UI.viewSize.x, UI.viewSize.y));
		fadeObject.transform.parent = base.transform;
		fadeObject.transform.localPosition = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -700f) - base.transform.localPosition;
		fadeObject.GetComponent<Renderer>().material.color = Color.black;
		m_fade.opacity = 0.5f;
		m_fade.Hide();
		OnAwake();
		OnAwakeScrollable();
		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
		DestroyObjectsIfNeeded();
		isNeededVisit = false;
	}

	/// <summary>
	/// Last scene that started or updated while at the top of the stack; a screen named
	/// "zoom_hinter" never takes this role.
	/// </summary>
	public static Scene CurrentScene = null;

	/// <summary>
	/// Shared by all scenes, so the wrong-tool tips rotate globally.
	/// </summary>
	public static ShowTipInfo m_wrongTipInfo = new ShowTipInfo(new string[] { "wrong_tool_1", "wrong_tool_2", "wrong_tool_3" });

	/// <summary>
	/// Set by GetRandomPosition when the chosen zone's cursor is PunishIn.
	/// </summary>
	public static bool isHintOnRobot = false;

	public override void Start()
	{
		base.Start();
		if (name != "zoom_hinter")
		{
			CurrentScene = this;
		}
		Debug.Log("currentscene at start = " + CurrentScene);
		foreach (MouseResponder mouseResponder in GetComponentsInChildren<MouseResponder>())
		{
			// Assigned rather than added, so any earlier right-button handler on these children is
			// replaced by dropping the active tool.
			mouseResponder.onRightMouseDown = DropActiveTool;
		}
		OnStart();
		GameState.SetIfNot(name + "_visited");
	}

	public override void OnLeave()
	{
		// Flags are recalculated before leaving so GameState reflects the tasks still open in this
		// scene.
		RecalcTasksFlag();
		OnLeaveEx();
		base.OnLeave();
	}

	public virtual void OnDestroy()
	{
		NotificationCenter.RemoveObserver(ScreenStarted);
	}

	private bool ZOOMS_HINTED
	{
		get
		{
			return false;
		}
	}

	private void DestroyObjectsIfNeeded()
	{
		// Objects are destroyed only when graphics optimization is requested.
		if (!UI.needOptimizeGraphics)
		{
			return;
		}
		foreach (GameObject item in m_objectsForDestroy)
		{
			UnityEngine.Object.Destroy(item);
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		OnUpdate(timeDelta);
		// Compares names rather than references, and "this != null" uses Unity's check for
		// destroyed objects.
		if (this != null && App.screenStack.Top() != null && name != "zoom_hinter" && App.screenStack.Top().name == name)
		{
			CurrentScene = this;
		}
	}

	public Task globalTask
	{
		get
		{
			return m_globalTask;
		}
	}

	protected void AddAttractionStar(GameElement obj)
	{
		DoAddAttractionStar(obj);
	}

	/// <summary>
	/// Ignores a null portal. A click goes to GoToLevel, which reads "levelID" from userInfo, and
	/// the cursor defaults to MoveUp. Both Add calls throw if the portal or the level ID is already
	/// registered.
	/// </summary>
	public void CreateLevelLink(ActiveZone portal, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		if (!(portal != null))
		{
			return;
		}
		portal.onMouseClick += GoToLevel;
		portal.userInfo.Add("levelID", levelID);
		portal.cursor = ((!cursor.HasValue) ? Cursor.Type.MoveUp : cursor.Value);
		m_portals.Add(levelID, portal);
	}

	public void CreateLevelLink(string activeZoneName, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		CreateLevelLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}

	/// <summary>
	/// Clamps the loading animation's y to TouchScreenHint.minLowBound: with a bound of 100, a
	/// portal at y 40 shows it at 100.
	/// </summary>
	private void SetupLoadingAnimationPos(MouseResponder portal)
	{
		Vector2 position = portal.transform.position;
		if (position.y < TouchScreenHint.minLowBound)
		{
			position.y = TouchScreenHint.minLowBound;
		}
		LoadingAnimation.animationPos = position;
	}

	/// <summary>
	/// Loads the level unless the click was spent dropping a carried tool. It proceeds when there
	/// is no panel, m_dontDropTool is set, the tool was taken by click, or DropActiveTool returns
	/// false. The input blocker and ignoreMouse stop a second click from loading again.
	/// </summary>
	protected void GoToLevel(MouseResponder portal)
	{
		if (!(GenericPanel<InventoryPanel>.instance != null) || m_dontDropTool || GenericPanel<InventoryPanel>.instance.toolTakedByClick || !GenericPanel<InventoryPanel>.instance.DropActiveTool())
		{
			m_inputBlocker.Show();
			App.LoadLevel(portal.userInfo["levelID"] as string);
			portal.ignoreMouse = true;
		}
	}

	/// <summary>
	/// A level link with a Zoom cursor, also listed among the hidden-object portals.
	/// </summary>
	public void CreateHOLink(ActiveZone portal, string levelID)
	{
		CreateLevelLink(portal, levelID, Cursor.Type.Zoom);
		if (portal != null)
		{
			m_hiddenObjects.Add(portal);
		}
	}

	public void CreateHOLink(string activeZoneName, string levelID)
	{
		CreateHOLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
	}

	public void CreateMGLink(ActiveZone portal, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		CreateLevelLink(portal, levelID, cursor);
		if (portal != null)
		{
			m_miniGames.Add(portal);
		}
	}

	public void CreateMGLink(string activeZoneName, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		CreateMGLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}

	/// <summary>
	/// Also marks the level as a full-screen zoom in GameState; a sparkle is added when no cursor
	/// is given or the cursor is Zoom.
	/// </summary>
	public void CreateFSZoomLink(ActiveZone portal, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		CreateLevelLink(portal, levelID, cursor);
		if (portal != null)
		{
			m_zooms.Add(portal);
			GameState.Set(levelID + "_is_fs_zoom");
			if (!cursor.HasValue || (cursor.GetValueOrDefault() == Cursor.Type.Zoom && cursor.HasValue))
			{
				AddAttractionStar(portal);
			}
		}
	}

	public void CreateFSZoomLink(string activeZoneName, string levelID, Cursor.Type? cursor = default(Cursor.Type?))
	{
		CreateFSZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
	}

	/// <summary>
	/// A zoom disabled in GameState is hidden and gets no click handler, but it is still listed in
	/// m_zooms and m_portals.
	/// </summary>
	public void CreateZoomLink(ActiveZone portal, string levelID)
	{
		if (portal != null)
		{
			if (!GameState.Has(levelID + "_disabled"))
			{
				portal.onMouseClick += OpenZoom;
				portal.userInfo.Add("levelID", levelID);
				portal.userInfo.Add("zoomPortal", true);
				portal.cursor = Cursor.Type.Zoom;
				AddAttractionStar(portal);
			}
			else
			{
				portal.Hide();
			}
			m_zooms.Add(portal);
			m_portals.Add(levelID, portal);
		}
	}

	public void CreateZoomLink(string activeZoneName, string levelID)
	{
		CreateZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
	}

	protected virtual void OnZoomOpen(ZoomScene zoom)
	{
	}

	protected void OpenZoom(MouseResponder portal)
	{
		string zoomLevelID = portal.userInfo["levelID"] as string;
		OpenZoom(zoomLevelID);
	}

	/// <summary>
	/// Records the requested ID so ScreenStarted can hook the zoom's close; duplicates are allowed,
	/// and each start removes one. m_dontDropTool stays set until OnWrongTool clears it.
	/// </summary>
	public void OpenZoom(string zoomLevelID)
	{
		Debug.Log("zoomlevelid = " + zoomLevelID);
		App.LoadScreen(zoomLevelID);
		m_requestedZooms.Add(zoomLevelID);
		foreach (string requestedZoom in m_requestedZooms)
		{
			Debug.Log("zm = " + requestedZoom);
		}
		m_dontDropTool = true;
		OnZoomOpenEx(zoomLevelID);
	}

	/// <summary>
	/// On touch screens the first tap only shows the navigation cursor; the zoom opens once
	/// userInfo reports "cursorShowed" true, or right away while a tool is active.
	/// </summary>
	private void OpenZoomOnTouchScreen(MouseResponder portal)
	{
		object value;
		if (portal.userInfo.TryGetValue("cursorShowed", out value) && (bool)value || GenericPanel<InventoryPanel>.instance.activeTool != null)
		{
			SetupLoadingAnimationPos(portal);
			TouchScreenHint.DestroyAllNavigationCursor(this);
			OpenZoom(portal.userInfo["levelID"] as string);
		}
		else
		{
			TouchScreenHint.ShowNavigationCursor(portal);
		}
	}

	/// <summary>
	/// Event-driven variant that marks the event processed; unlike the string overload it does not
	/// log.
	/// </summary>
	private void OpenZoom(GameEvent gameEvent)
	{
		gameEvent.processed = true;
		string zoomLevelID = gameEvent.author.userInfo["levelID"] as string;
		App.LoadScreen(zoomLevelID);
		m_requestedZooms.Add(zoomLevelID);
		m_dontDropTool = true;
		OnZoomOpenEx(zoomLevelID);
	}

	/// <summary>
	/// A zoom that closes disabled hides the portal registered under the zoom's name.
	/// </summary>
	public virtual void OnZoomClose(ZoomScene zoom)
	{
		if (!zoom.enabled && m_portals.ContainsKey(zoom.name))
		{
			m_portals[zoom.name].Hide();
		}
		Debug.Log("currentscene after zoom.close = " + CurrentScene);
		OnZoomCloseEx();
	}

	/// <summary>
	/// "zoom_hinter" screens are hooked whether or not they were requested. Other screens are
	/// hooked only if their name was requested, and the loop breaks right after Remove, because
	/// changing a list during foreach throws.
	/// </summary>
	private void ScreenStarted(Notification notify)
	{
		Screen screen = notify.sender as Screen;
		if (screen.name == "zoom_hinter")
		{
			ZoomScene zoom = screen as ZoomScene;
			OnZoomOpen(zoom);
			zoom.onClose += OnZoomClose;
			m_requestedZooms.Remove("zoom_hinter");
		}
		else
		{
			foreach (string requestedZoom in m_requestedZooms)
			{
				Debug.Log("zoomName = " + requestedZoom + "; screenName = " + screen.name);
				if (requestedZoom == screen.name)
				{
					ZoomScene zoom2 = screen as ZoomScene;
					OnZoomOpen(zoom2);
					zoom2.onClose += OnZoomClose;
					Debug.Log("removing from requested " + requestedZoom);
					m_requestedZooms.Remove(requestedZoom);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sets the flag when any incomplete find-tool task still has a reference object and a trigger
	/// that is clickable or marked "_trigger_active". With taskComplete true nothing matches, so
	/// the flag is written false.
	/// </summary>
	protected void RecalcFindToolsFlag(bool taskComplete = false)
	{
		foreach (KeyValuePair<string, List<Task>> activeTask in activeTasks)
		{
			foreach (Task item in activeTask.Value)
			{
				FindToolTask findToolTask = item as FindToolTask;
				if (!taskComplete && findToolTask != null && findToolTask.reference != null && !findToolTask.complete && (!findToolTask.trigger.ignoreMouse || (bool)GameState.Get(findToolTask.trigger.name + "_trigger_active", false)))
				{
					GameState.Set(name + "_is_has_find_tools");
					return;
				}
			}
		}
		GameState.Set(name + "_is_has_find_tools", false);
	}

	/// <summary>
	/// Same rule for trigger tasks, without the reference-object condition.
	/// </summary>
	protected void RecalcTriggersFlag(bool taskComplete = false)
	{
		foreach (KeyValuePair<string, List<Task>> activeTask in activeTasks)
		{
			foreach (Task item in activeTask.Value)
			{
				TriggerTask triggerTask = item as TriggerTask;
				if (!taskComplete && triggerTask != null && !triggerTask.complete && (!triggerTask.trigger.ignoreMouse || (bool)GameState.Get(triggerTask.trigger.name + "_trigger_active", false)))
				{
					GameState.Set(name + "_is_has_triggers");
					return;
				}
			}
		}
		GameState.Set(name + "_is_has_triggers", false);
	}

	public void RecalcTasksFlag()
	{
		RecalcFindToolsFlag();
		RecalcTriggersFlag();
	}

	/// <summary>
	/// Every overload ends in the private one below; this one passes no reference object, so the
	/// trigger's own object is used.
	/// </summary>
	public FindToolTask AddFindToolTask(string toolName, GameElement trigger, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, (GameObject)null, trigger, callback);
	}

	public FindToolTask AddFindToolTask(string toolName, string refObjectName, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, refObjectName, null, callback);
	}

	public FindToolTask AddFindToolTask(string toolName, string refObjectName, ActiveZone proxy, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, this.GetChild(refObjectName, false), proxy, callback);
	}

	public FindToolTask AddFindToolTask(string toolName, GameObject refObject, ActiveZone proxy, Action<Task> callback = null)
	{
		return AddFindToolTask(toolName, refObject, (GameElement)proxy, callback);
	}

	/// <summary>
	/// Without a trigger, the GameElement on refObject is used, and null is returned if neither is
	/// available. Without a refObject, the trigger's object is used.
	/// </summary>
	private FindToolTask AddFindToolTask(string toolName, GameObject refObject, GameElement trigger, Action<Task> callback)
	{
		if (trigger == null)
		{
			if (refObject == null)
			{
				return null;
			}
			trigger = refObject.GetComponent<GameElement>();
			if (trigger == null)
			{
				return null;
			}
		}
		if (refObject == null)
		{
			refObject = trigger.gameObject;
		}
		trigger.cursor = Cursor.Type.HandAnimated;
		FindToolTask findToolTask = new FindToolTask(toolName, refObject, trigger);
		// Handlers run in the order added: OnToolFound, then clearing the trigger flag and
		// recalculating, then the caller's callback.
		findToolTask.onComplete += OnToolFound;
		findToolTask.onComplete += delegate(Task a)
		{
			GameState.Remove(trigger.name + "_trigger_active");
			RecalcFindToolsFlag(true);
		};
		if (callback != null)
		{
			findToolTask.onComplete += callback;
		}
		// Added to the global task even if already complete, and gets a sparkle either way; only
		// incomplete tasks go into m_activeTasks.
		m_globalTask.AddSubtask(findToolTask);
		AddAttractionStar(trigger);
		if (!findToolTask.complete)
		{
			List<Task> triggerTasks = null;
			if (m_activeTasks.ContainsKey(trigger.name))
			{
				triggerTasks = m_activeTasks[trigger.name];
			}
			else
			{
				triggerTasks = new List<Task>();
				m_activeTasks.Add(trigger.name, triggerTasks);
			}
			triggerTasks.Add(findToolTask);
		}
		return findToolTask;
	}

	/// <summary>
	/// If the task already reports complete, it only hides the trigger and destroys and clears the
	/// reference. Otherwise it gets or adds the tool, counts a piece for multi-piece tools, marks
	/// the tool flying and shows ToolFoundScreen.
	/// </summary>
	public virtual void OnToolFound(Task task)
	{
		FindToolTask findToolTask = task as FindToolTask;
		if (findToolTask.complete)
		{
			if (findToolTask.trigger != null)
			{
				findToolTask.trigger.Hide();
			}
			if (findToolTask.reference != null)
			{
				UnityEngine.Object.Destroy(findToolTask.reference);
				findToolTask.reference = null;
			}
			return;
		}
		if (findToolTask.trigger != null)
		{
			findToolTask.trigger.Hide();
		}
		Tool newTool = null;
		if (!Tools.Have(findToolTask.toolName))
		{
			newTool = Tools.Add(findToolTask.toolName);
		}
		else
		{
			newTool = Tools.Get(findToolTask.toolName);
		}
		// Multi-piece tools count this find: a tool of 3 pieces with 1 found goes to 2, and the
		// task's tag flag is set.
		if (newTool.pieces > 1)
		{
			newTool.piecesFound++;
			GameState.Set(findToolTask.tag);
		}
		newTool.flying = true;
		ToolFoundScreen.Show(findToolTask, delegate
		{
			if (m_isNeedToReloadInventoryOnToolBeginFly)
			{
				newTool.flying = false;
				InventoryPanel.Reload();
			}
			OnToolFoundFinish(newTool);
		});
	}

	protected virtual void OnToolFoundFinish(Tool tool)
	{
	}

	/// <summary>
	/// Null trigger returns null. The task is named after the scene, wrong tools go to OnWrongTool,
	/// and only an incomplete task is indexed and gets a sparkle.
	/// </summary>
	public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, Cursor.Type cursor, bool multiuse = false)
	{
		if (trigger != null)
		{
			trigger.cursor = cursor;
			ApplyToolTask applyToolTask = new ApplyToolTask(name, toolName, trigger, multiuse);
			if (callback != null)
			{
				applyToolTask.onComplete += callback;
			}
			applyToolTask.onWrongTool += OnWrongTool;
			m_globalTask.AddSubtask(applyToolTask);
			if (!applyToolTask.complete)
			{
				List<Task> triggerTasks = null;
				if (m_activeTasks.ContainsKey(trigger.name))
				{
					triggerTasks = m_activeTasks[trigger.name];
				}
				else
				{
					triggerTasks = new List<Task>();
					m_activeTasks.Add(trigger.name, triggerTasks);
				}
				triggerTasks.Add(applyToolTask);
				AddAttractionStar(trigger);
			}
			return applyToolTask;
		}
		return null;
	}

	/// <summary>
	/// Looks the trigger up by name and uses the Zoom cursor; the GameElement overload below uses
	/// Apply.
	/// </summary>
	public ApplyToolTask AddApplyToolTask(string toolName, string triggerName, Action<Task> callback, bool multiuse = false)
	{
		return AddApplyToolTask(toolName, this.GetObject<GameElement>(triggerName, true), callback, Cursor.Type.Zoom, multiuse);
	}

	public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, bool multiuse = false)
	{
		return AddApplyToolTask(toolName, trigger, callback, Cursor.Type.Apply, multiuse);
	}

	public virtual void OnWrongTool(ApplyToolTask task)
	{
		// Clears the flag set when a zoom opened, so later portal clicks drop a carried tool
		// first.
		m_dontDropTool = false;
		OnWrongToolEx(task);
	}

	private void DropActiveTool(MouseResponder obj)
	{
		if (GenericPanel<InventoryPanel>.instance != null)
		{
			GenericPanel<InventoryPanel>.instance.DropActiveTool();
		}
	}

	/// <summary>
	/// The callback runs only when the click did not drop a carried tool; null trigger or callback
	/// registers nothing.
	/// </summary>
	public void AddTrigger(MouseResponder trigger, Action<MouseResponder> callback)
	{
		if (!(trigger == null) && callback != null)
		{
			trigger.onMouseClick += delegate(MouseResponder mrsp)
			{
				if (GenericPanel<InventoryPanel>.instance == null || !GenericPanel<InventoryPanel>.instance.DropActiveTool())
				{
					callback(trigger);
				}
			};
		}
	}

	/// <summary>
	/// The task name joins the scene and trigger names with "_trg". A responder that is not a
	/// GameElement gives null to the sparkle code, which ignores it, and the cursor changes only
	/// when one is passed.
	/// </summary>
	public TriggerTask AddTriggerTask(MouseResponder trigger, Action<Task> callback, Cursor.Type? cursor = default(Cursor.Type?))
	{
		if (trigger != null)
		{
			TriggerTask triggerTask = new TriggerTask(name + trigger.name + "_trg", trigger);
			triggerTask.onComplete += delegate(Task a)
			{
				GameState.Remove(trigger.name + "_trigger_active");
				RecalcTriggersFlag(true);
			};
			if (callback != null)
			{
				triggerTask.onComplete += callback;
			}
			m_globalTask.AddSubtask(triggerTask);
			if (!triggerTask.complete)
			{
				AddAttractionStar(trigger as GameElement);
				List<Task> triggerTasks = null;
				if (m_activeTasks.ContainsKey(trigger.name))
				{
					triggerTasks = m_activeTasks[trigger.name];
				}
				else
				{
					triggerTasks = new List<Task>();
					m_activeTasks.Add(trigger.name, triggerTasks);
				}
				triggerTasks.Add(triggerTask);
			}
			if (cursor.HasValue)
			{
				trigger.cursor = cursor.Value;
			}
			return triggerTask;
		}
		return null;
	}

	/// <summary>
	/// Moves the given tasks from the global task under a new composite, then adds the composite:
	/// tasks a and b become children of the composite instead of the global task. An empty list
	/// returns null.
	/// </summary>
	public Task MakeCompositeTask(string task_name, params Task[] tasks)
	{
		if (tasks.Length < 1)
		{
			return null;
		}
		Task compositeTask = new Task(task_name);
		foreach (Task subtask in tasks)
		{
			m_globalTask.RemoveSubtask(subtask);
			compositeTask.AddSubtask(subtask);
		}
		m_globalTask.AddSubtask(compositeTask);
		return compositeTask;
	}

	protected void RegisterClosesApplyTool(string toolName, MouseResponder zone)
	{
		if (!(zone == null))
		{
			if (!m_closesApplyTools.ContainsKey(zone))
			{
				m_closesApplyTools.Add(zone, new List<string> { toolName });
				return;
			}
			List<string> toolNames = m_closesApplyTools[zone];
			if (!toolNames.Contains(toolName))
			{
				toolNames.Add(toolName);
			}
		}
	}

	protected void RegisterClosesApplyTool(string toolName, string zoneName)
	{
		RegisterClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
	}

	/// <summary>
	/// Removing the last name leaves an empty list for that zone.
	/// </summary>
	protected void RemoveClosesApplyTool(string toolName, MouseResponder zone)
	{
		List<string> toolNames;
		if (!(zone == null) && m_closesApplyTools.TryGetValue(zone, out toolNames))
		{
			toolNames.Remove(toolName);
		}
	}

	protected void RemoveClosesApplyTool(string toolName, string zoneName)
	{
		RemoveClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
	}

	protected void RegisterZoneForHint(MouseResponder zone)
	{
		if (!(zone == null) && !m_zonesForHint.Contains(zone))
		{
			m_zonesForHint.Add(zone);
		}
	}

	protected void RemoveZoneForHint(MouseResponder zone)
	{
		if (!(zone == null))
		{
			m_zonesForHint.Remove(zone);
		}
	}

	/// <summary>
	/// No effect without a current profile.
	/// </summary>
	protected bool isNeededVisit
	{
		set
		{
			if (Profiles.current != null)
			{
				if (value)
				{
					GameState.Set(name + "_is_needed_visit");
				}
				else
				{
					GameState.Remove(name + "_is_needed_visit");
				}
			}
		}
	}

	/// <summary>
	/// Walks incomplete tasks depth-first and appends to the four active lists; it never clears
	/// them. Triggers that ignore the mouse are skipped. An apply-tool zone counts only if a live
	/// tool of that name is whole: a tool of 3 pieces with 2 found is left out.
	/// </summary>
	private void FindActiveTasks(Task rootTask)
	{
		if (rootTask.subTasks.Count == 0)
		{
			return;
		}
		foreach (Task subTask in rootTask.subTasks)
		{
			if (subTask.complete)
			{
				continue;
			}
			if (subTask is ApplyToolTask && !(subTask as ApplyToolTask).trigger.ignoreMouse)
			{
				ApplyToolTask applyToolTask = subTask as ApplyToolTask;
				foreach (Tool allAliveTool in Tools.GetAllAlive())
				{
					if (applyToolTask.toolName == allAliveTool.name && (allAliveTool.pieces <= 1 || allAliveTool.piecesFound >= allAliveTool.pieces))
					{
						activeApplyToolTaskZones.Add(applyToolTask.trigger);
						activeApplyToolTaskToolNames.Add(applyToolTask.toolName);
						break;
					}
				}
			}
			if (subTask is FindToolTask && !(subTask as FindToolTask).trigger.ignoreMouse)
			{
				FindToolTask findToolTask = subTask as FindToolTask;
				activeFindToolTaskZones.Add(findToolTask.trigger);
			}
			if (subTask is TriggerTask && !(subTask as TriggerTask).trigger.ignoreMouse)
			{
				TriggerTask triggerTask = subTask as TriggerTask;
				activeTriggerTaskZones.Add(triggerTask.trigger);
			}
			FindActiveTasks(subTask);
		}
	}

	/// <summary>
	/// Checks only direct subtasks; a task with none counts as complete.
	/// </summary>
	private bool IsAllTasksCompleted(Task rootTask)
	{
		if (rootTask.subTasks.Count == 0)
		{
			return true;
		}
		foreach (Task subTask in rootTask.subTasks)
		{
			if (!subTask.complete)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The list must not be empty, since the first element is read. A single zone, or zones that
	/// all share a name, hint the first one. Otherwise at least two names differ, so the random
	/// pick that excludes lastHintedName always has a candidate. The chosen name is stored and the
	/// robot flag set from its cursor.
	/// </summary>
	private Vector2 GetRandomPosition(List<MouseResponder> activeTaskZones)
	{
		Debug.Log("XXXX run random position");
		if (activeTaskZones.Count == 1)
		{
			lastHintedName = activeTaskZones[0].name;
			isHintOnRobot = activeTaskZones[0].cursor == Cursor.Type.PunishIn;
			Debug.Log("111 cursor: " + activeTaskZones[0].cursor);
			return activeTaskZones[0].transform.position;
		}
		bool allSameName = true;
		for (int i = 1; i < activeTaskZones.Count; i++)
		{
			if (activeTaskZones[i].name != activeTaskZones[0].name)
			{
				allSameName = false;
				break;
			}
		}
		if (allSameName)
		{
			lastHintedName = activeTaskZones[0].name;
			isHintOnRobot = activeTaskZones[0].cursor == Cursor.Type.PunishIn;
			Debug.Log("222 cursor: " + activeTaskZones[0].cursor);
			return activeTaskZones[0].transform.position;
		}
		MouseResponder hintZone = Randomizer.Select(activeTaskZones, (MouseResponder zone) => zone.name != lastHintedName);
		lastHintedName = hintZone.name;
		isHintOnRobot = hintZone.cursor == Cursor.Type.PunishIn;
		Debug.Log("333 cursor: " + hintZone.cursor);
		return hintZone.transform.position;
	}

	private Vector2 GetRandomPosition(List<ActiveZone> activeTaskZones)
	{
		Debug.Log("YYYYY run random position");
		if (activeTaskZones.Count == 1)
		{
			lastHintedName = activeTaskZones[0].name;
			isHintOnRobot = activeTaskZones[0].cursor == Cursor.Type.PunishIn;
			Debug.Log("111 cursor: " + activeTaskZones[0].cursor);
			return activeTaskZones[0].transform.position;
		}
		bool allSameName = true;
		for (int i = 1; i < activeTaskZones.Count; i++)
		{
			if (activeTaskZones[i].name != activeTaskZones[0].name)
			{
				allSameName = false;
				break;
			}
		}
		if (allSameName)
		{
			lastHintedName = activeTaskZones[0].name;
			isHintOnRobot = activeTaskZones[0].cursor == Cursor.Type.PunishIn;
			Debug.Log("111 cursor: " + activeTaskZones[0].cursor);
			return activeTaskZones[0].transform.position;
		}
		ActiveZone activeZone = Randomizer.Select(activeTaskZones, (ActiveZone zone) => zone.name != lastHintedName);
		lastHintedName = activeZone.name;
		isHintOnRobot = activeZone.cursor == Cursor.Type.PunishIn;
		Debug.Log("111 cursor: " + activeZone.cursor);
		return activeZone.transform.position;
	}

	/// <summary>
	/// Incomplete task: fade out and stop taking clicks; complete task: hide at once.
	/// </summary>
	protected void HideItemForTask(GameElement item, Task task)
	{
		if (!task.complete)
		{
			item.FadeOut();
			item.ignoreMouse = true;
		}
		else
		{
			item.Hide();
		}
	}

	/// <summary>
	/// Shown in both cases, with a fade-in only while the task is incomplete.
	/// </summary>
	protected void ShowItemForTask(GameElement item, Task task)
	{
		item.Show();
		if (!task.complete)
		{
			item.FadeIn();
		}
	}

	/// <summary>
	/// Returns without changes while a tool is carried; an empty tips list throws. Each call adds
	/// another click handler, while the tip list itself is replaced.
	/// </summary>
	public void ShowTipOnClick(GameElement trigger, params string[] tips)
	{
		if (GenericPanel<InventoryPanel>.instance != null && GenericPanel<InventoryPanel>.instance.activeTool != null)
		{
			return;
		}
		if (tips.Length < 1)
		{
			throw new ArgumentException();
		}
		if (trigger != null)
		{
			trigger.cursor = Cursor.Type.Zoom;
			if (trigger.userInfo.ContainsKey("tip_info"))
			{
				trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
			}
			else
			{
				trigger.userInfo.Add("tip_info", new ShowTipInfo(tips));
			}
			trigger.onMouseClick += ShowTip;
		}
	}

	/// <summary>
	/// Changes the tips only on a trigger that already has them.
	/// </summary>
	public void OverrideTip(GameElement trigger, params string[] tips)
	{
		if (tips.Length < 1)
		{
			throw new ArgumentException();
		}
		if (trigger != null && trigger.userInfo.ContainsKey("tip_info"))
		{
			trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
		}
	}

	public void RemoveTip(GameElement trigger)
	{
		if (trigger != null && trigger.userInfo.ContainsKey("tip_info"))
		{
			trigger.onMouseClick -= ShowTip;
			trigger.userInfo.Remove("tip_info");
		}
	}

	public void ShowTipOnClick(string triggerName, params string[] tips)
	{
		ShowTipOnClick(this.GetObject<GameElement>(triggerName, true), tips);
	}

	public void OverrideTip(string triggerName, params string[] tips)
	{
		OverrideTip(this.GetObject<GameElement>(triggerName, true), tips);
	}

	public void RemoveTip(string triggerName)
	{
		RemoveTip(this.GetObject<GameElement>(triggerName, true));
	}

	/// <summary>
	/// Unlike the MouseResponder overload, this does not check for a carried tool.
	/// </summary>
	private void ShowTip(GameEvent gameEvent)
	{
		ShowTipInfo showTipInfo = gameEvent.author.userInfo["tip_info"] as ShowTipInfo;
		ShowTip(showTipInfo.GetNext());
	}

	private void ShowTip(MouseResponder responder)
	{
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			ShowTipInfo showTipInfo = responder.userInfo["tip_info"] as ShowTipInfo;
			ShowTip(showTipInfo.GetNext());
		}
	}

	public void ShowTip(string tipID)
	{
		DoShowTip(tipID);
	}

	public virtual void OnSkip()
	{
	}

	/// <summary>
	/// Backed by the GameState key "&lt;name&gt;_skipped"; false clears it.
	/// </summary>
	public bool skipped
	{
		get
		{
			return GameState.Has(name + "_skipped");
		}
		set
		{
			if (value)
			{
				GameState.Set(name + "_skipped");
			}
			else
			{
				GameState.Remove(name + "_skipped");
			}
		}
	}

	/// <summary>
	/// Both callbacks get positions already mapped through Retrace.
	/// </summary>
	protected void TrackMouse(Action<Vector2> onTrackUpdate, Action<Vector2> onTrackFinish = null)
	{
		App.TrackMouse(delegate(Vector2 mousePos)
		{
			onTrackUpdate(Retrace(mousePos));
		}, delegate(Vector2 mousePos)
		{
			if (onTrackFinish != null)
			{
				onTrackFinish(Retrace(mousePos));
			}
		});
	}

	/// <summary>
	/// Maps screen positions into camera space when a camera controller exists, and returns them
	/// unchanged otherwise.
	/// </summary>
	private Vector2 Retrace(Vector2 v)
	{
		if (m_camera != null)
		{
			CameraController cameraController = m_camera.GetComponent<CameraController>();
			if (cameraController != null)
			{
				v = cameraController.RecastMousePos(v);
			}
		}
		return v;
	}

	/// <summary>
	/// Holds the open card and the finish callback that ClosePostCard runs.
	/// </summary>
	public class PostCard
	{
		public GameElement card;

		public Action onFinish;

		public void Close()
		{
		}

		public void Close(MouseResponder mrsp)
		{
			Close();
		}
	}

	/// <summary>
	/// Objects that DestroyObjectsIfNeeded removes when graphics optimization is on.
	/// </summary>
	[SerializeField]
	protected List<GameObject> m_objectsForDestroy;

	/// <summary>
	/// Modal fade created in Awake, shown behind postcards and clickable to close them.
	/// </summary>
	protected ColorPlane m_fade;

	/// <summary>
	/// Output lists filled by FindActiveTasks.
	/// </summary>
	private List<MouseResponder> activeFindToolTaskZones = new List<MouseResponder>();

	private List<MouseResponder> activeApplyToolTaskZones = new List<MouseResponder>();

	private List<string> activeApplyToolTaskToolNames = new List<string>();

	private List<MouseResponder> activeTriggerTaskZones = new List<MouseResponder>();

	/// <summary>
	/// Portals registered by CreateZoomLink and CreateFSZoomLink.
	/// </summary>
	protected List<ActiveZone> m_zooms = new List<ActiveZone>();

	private List<ActiveZone> m_hiddenObjects = new List<ActiveZone>();

	private List<ActiveZone> m_miniGames = new List<ActiveZone>();

	/// <summary>
	/// Zoom screen IDs waiting for their "ScreenStarted" notification.
	/// </summary>
	private List<string> m_requestedZooms = new List<string>();

	protected List<string> m_hintIgnoredTasks = new List<string>();

	/// <summary>
	/// Static and shared by all scenes: set when a zoom opens, cleared by OnWrongTool; while set,
	/// GoToLevel loads without dropping the tool.
	/// </summary>
	public static bool m_dontDropTool = false;
}
