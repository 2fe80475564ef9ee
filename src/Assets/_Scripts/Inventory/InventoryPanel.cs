/*
 * Runs the inventory bar. It gathers its InventorySlot children once, fills them from
 * Tools.GetAllAlive, and lets the player pick a tool from a slot. A picked tool is either held
 * (its icon moves into a free-floating container and the cursor becomes a hand) or, for tools with
 * an inventoryZoom, opens that zoom level instead. DropActiveTool is the only way out of the held
 * state: it sends the icon back to its slot and clears every held-tool field and the cursor. Its
 * true result tells click handlers that the click was spent on dropping. Reload, reachable
 * statically through s_instance, empties every slot and refills it, and it runs once from Start
 * after Awake has found the slots.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class InventoryPanel : GenericPanel<InventoryPanel>
{
	public InventoryPanel() { }

	List<InventorySlot> m_slots;
	Tool m_activeTool;
	Sprite m_activeToolIcon;
	GameObject m_activeToolIconContainer;
	InventorySlot m_activeToolSlot;

	List<Tool> m_currentTools;
	bool m_open;
	
	TextMesh m_title;
	/// <summary>
	/// Set only by OnSlotSingleClick; PrepareSlotClick reads it to drop a click-taken tool before
	/// picking again.
	/// </summary>
	bool m_toolTakedByClick;
	/// <summary>
	/// Seconds the dropped icon takes to fly back to its slot in DropActiveTool.
	/// </summary>
	float m_dropToolFlyTime = 0.4f;

	public InventorySlot activeToolSlot { get { return m_activeToolSlot; } }

	/// <summary>
	/// Both seek offsets are zero, so CreateToolTitle places the copied title at the slot's own
	/// icon-to-title offset.
	/// </summary>
	public static Vector2 iconSeek
	{
		get
		{
			return Vector2.zero;
		}
	}

	public static Vector3 titleSeek
	{
		get
		{
			return Vector3.zero;
		}
	}

	public Tool activeTool
	{
		get
		{
			return m_activeTool;
		}
	}

	public Sprite activeToolIcon
	{
		get
		{
			return m_activeToolIcon;
		}
	}

	public List<InventorySlot> slots
	{
		get
		{
			return m_slots;
		}
	}

	public bool open
	{
		get
		{
			return m_open;
		}
	}

	//receive events

	#region Unity

	void Awake()
	{
		s_instance = this;

		// Awake runs before Start, so the slots exist by the time Start calls Reload; Load logs
		// and returns early if none were found.
		m_slots = GetObjects<InventorySlot>(false);
		foreach (InventorySlot slot in m_slots)
		{
			// A slot click picks or drops a tool; a right mouse press on any slot only drops the
			// held tool.
			slot.onMouseClick += OnSlotClick;
			slot.onRightMouseDown += OnSlotRightDown;
		}
	}

	void Start()
	{
		Reload();
	}

	public override void DoUpdate(float timeDelta)
	{
		// DropActiveTool nulls the icon after reparenting it to its slot, so the now empty
		// container is destroyed here on the next update.
		if (m_activeToolIconContainer != null && m_activeToolIcon == null)
		{
			DestroyObject(m_activeToolIconContainer);
			m_activeToolIconContainer = null;
		}
	}

	#endregion

	#region slots

	/// <summary>
	/// Builds a standalone copy of the slot's title TextMesh next to the slot's icon, copying text,
	/// font, anchor, character size and scale. Its position is the icon position plus the
	/// slot-to-title xy offset plus titleSeek, with z taken from the icon plus titleSeek.z. The
	/// copy is kept in m_title, which DropActiveTool destroys.
	/// </summary>
	private void CreateToolTitle(InventorySlot slot, Transform parent, Vector3 titleSeek)
	{
		TextMesh originTitle = slot.title;

		//create title
		m_title = new GameObject("toolTitle").AddComponent<TextMesh>();
		m_title.gameObject.AddComponent<MonoBehaviourEx>();
		m_title.transform.parent = parent;

		Vector2 diff = (Vector2)(slot.title.transform.position - slot.transform.position);

		m_title.transform.position = slot.toolIcon.transform.position + new Vector3(diff.x + titleSeek.x, diff.y + titleSeek.y, titleSeek.z); //  offset

		//setup
		m_title.text = originTitle.text;
		m_title.font = originTitle.font;
		m_title.anchor = originTitle.anchor;
		m_title.characterSize = originTitle.characterSize;
		m_title.transform.localScale = originTitle.transform.localScale;

		var titleRenderer = m_title.gameObject.GetComponent<MeshRenderer>();
		titleRenderer.castShadows = false;
		titleRenderer.receiveShadows = false;
		// The font material is reused, with the original title's texture and shader copied onto it
		// so the copy renders like the source.
		titleRenderer.material = m_title.font.material;
		titleRenderer.material.mainTexture = originTitle.GetComponent<Renderer>().material.mainTexture;
		titleRenderer.material.shader = originTitle.GetComponent<Renderer>().material.shader;
	}

	private void CreateToolTitle(InventorySlot slot, Transform parent)
	{
		CreateToolTitle(slot, parent, Vector3.zero);
	}

	static Timer s_prepareDragTimer = null;

	void OnSlotRightDown(MouseResponder slot)
	{
		DropActiveTool();
	}

	public bool toolTakedByClick { get { return m_toolTakedByClick; } }

	/// <summary>
	/// Click variant that leaves the icon in its slot: after a possible drop, it holds the slot's
	/// tool, marks it taken by click and spawns a title copy, without the container and cursor
	/// change that OnSlotClick uses. Incomplete multi-piece tools are refused, zoom tools open
	/// their level without a screenshot, and an empty slot clears m_toolTakedByClick.
	/// </summary>
	public void OnSlotSingleClick(MouseResponder slotObject)
	{
		if (DropActiveTool())
		{
			return;
		}

		if ((m_activeTool == null) || (m_activeTool != ((InventorySlot)slotObject).tool))
		{
			InventorySlot slot = (InventorySlot)slotObject;
			m_activeTool = slot.tool;

			if (m_activeTool != null)
			{
				if ((m_activeTool.pieces > 1) && (m_activeTool.piecesFound < m_activeTool.pieces))
				{
					m_activeTool = null;
					return;
				}
				else if (m_activeTool.inventoryZoom != null)
				{
					// While a tool_found_screen object exists, a zoom tool opens nothing and is
					// simply not held.
					if (GameObject.Find("tool_found_screen") == null)
					{
						if (App.screenStack.Top() is ZoomScene) 
						{
							// The zoom's name is stored before closing it; the screen left on top
							// afterwards becomes the stored scene.
							Scene.m_tempZoom = App.screenStack.Top().name;
							(App.screenStack.Top() as ZoomScene).Close(slot);
							Scene.m_tempScene = App.screenStack.Top().name;
						}
						else Scene.m_tempScene = App.screenStack.Top().name;
						App.LoadLevel(m_activeTool.inventoryZoom);
						m_activeTool = null;
					}
					else
					{
						m_activeTool = null;
					}
				}
				else
				{
					m_toolTakedByClick = true;
					m_activeToolSlot = slot;
					m_activeToolIcon = slot.toolIcon;

					Scene.m_dontDropTool = true;
					
					CreateToolTitle(slot, slot.transform.parent, titleSeek);
				}
			}
			else
			{
				m_toolTakedByClick = false;
			}
		}
	}

	/// <summary>
	/// Debounces a press: a repeat call while the timer is pending only resets it to 0.2 s. When it
	/// fires, the action runs only if the left button is still held, and a tool taken by click is
	/// dropped first so OnSlotClick picks up the slot instead of just dropping.
	/// </summary>
	void PrepareSlotClick(MouseResponder slotObject)
	{
		if (s_prepareDragTimer != null)
		{
			s_prepareDragTimer.timeToFire = 0.2f;
		}
		else
		{
			s_prepareDragTimer = AddTimer(0.2f, (t) => {
				s_prepareDragTimer = null;
				if ((slotObject != null) && Input.GetMouseButton(0))
				{
					if (toolTakedByClick)
					{
						DropActiveTool();
					}
					OnSlotClick(slotObject);


				}
			});
		}
	}

	/// <summary>
	/// Main click handler. If a tool is held, the click only drops it. Otherwise the slot's tool is
	/// taken unless it is a multi-piece tool still missing pieces (for example 2 of 3 found), or
	/// has an inventoryZoom, in which case the zoom level is opened and nothing is held. Only tools
	/// without a zoom reach the holding code at the end.
	/// </summary>
	void OnSlotClick(MouseResponder slotObject)
	{
		if (DropActiveTool())
		{
			return;
		}

		InventorySlot slot = (InventorySlot)slotObject;
		m_activeTool = slot.tool;

		if (m_activeTool != null)
		{
			if ((m_activeTool.pieces > 1) && (m_activeTool.piecesFound < m_activeTool.pieces))
			{
				m_activeTool = null;
				return;
			}
			else if (m_activeTool.inventoryZoom != null)
				
				if (GameObject.Find("tool_found_screen") == null)
				 
				{
					// Clicking a zoom tool while its own zoom is already on top loads nothing, but
					// still leaves no tool held.
					if (App.screenStack.Top().name != m_activeTool.inventoryZoom)
					{
						if (App.screenStack.Top() is ZoomScene)
						{
							// A zoom on top is closed first, so the screenshot is taken of the
							// screen beneath it.
							Scene.m_tempZoom = App.screenStack.Top().name;
							(App.screenStack.Top() as ZoomScene).Close(slot);

							//создание скрина сцены
							GameObject sceneShotCam = new GameObject("shot_cam");
							// The temporary orthographic camera is sized to half the screen height
							// and centred on the screen, so it covers the whole screen; culling
							// mask 1 limits it to layer 0, and the transparent clear colour leaves
							// uncovered areas empty.
							sceneShotCam.transform.parent = App.screenStack.Top().transform;
							Camera sceneShot = sceneShotCam.AddComponent<Camera>();
							sceneShot.orthographic = true;
							sceneShot.orthographicSize = App.ScreenHeight / 2;
							sceneShot.transform.position = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -999);
							sceneShot.far	= 11000;
							sceneShot.clearFlags = CameraClearFlags.Color;
							sceneShot.backgroundColor = new Color(0, 0, 0, 0);
							sceneShot.depth = -10;
							sceneShot.cullingMask = 1;

							// The screen is rendered once into a 1024x576 texture, and the
							// camera's target is reset right after, before the camera is
							// destroyed.
							RenderTexture shotTexture = new RenderTexture(1024, 576, 0);
							shotTexture.anisoLevel = 1;
							sceneShot.aspect = (float)App.ScreenWidth / (float)App.ScreenHeight;
							sceneShot.targetTexture = shotTexture;
							sceneShot.Render();
							sceneShot.targetTexture = null;

							// The capture is stored in Scene.m_sceneShot as a hidden, centred
							// sprite drawn with the black and white shader.
							Scene.m_sceneShot = Sprite.Create("layer_background", Shader.Find("evnodor/Sprites/Black and white"), shotTexture);
							Scene.m_sceneShot.GetComponent<Renderer>().material.shader = Shader.Find("evnodor/Sprites/Black and white");
							Scene.m_sceneShot.scale = new Vector3(1.875f, 1.875f, 1.875f);
							Scene.m_sceneShot.HotSpotToCenter();
							Scene.m_sceneShot.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -1);
							Scene.m_sceneShot.visible = false;
							Scene.m_sceneShot.ignoreMouse =false;
							Scene.m_sceneShot.opacity = 1;
							Scene.m_tempScene = App.screenStack.Top().name;
							GameObject.Destroy(sceneShot);
							GameObject.Destroy(sceneShotCam);
							//конец создание скрина сцены
							Scene.m_tempScene = App.screenStack.Top().name;
						}
						else
						{
							//создание скрина сцены
							GameObject sceneShotCam = new GameObject("shot_cam");
							// Same capture as above, used when the top screen is not a zoom and
							// nothing has to be closed first.
							sceneShotCam.transform.parent = App.screenStack.Top().transform;
							Camera sceneShot = sceneShotCam.AddComponent<Camera>();
							sceneShot.orthographic = true;
							sceneShot.orthographicSize = App.ScreenHeight / 2;
							sceneShot.transform.position = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -999);
							sceneShot.far	= 11000;
							sceneShot.clearFlags = CameraClearFlags.Color;
							sceneShot.backgroundColor = new Color(0, 0, 0, 0);
							sceneShot.depth = -10;
							sceneShot.cullingMask = 1;

							RenderTexture shotTexture = new RenderTexture(1024, 576, 0);
							shotTexture.anisoLevel = 1;
							sceneShot.aspect = (float)App.ScreenWidth / (float)App.ScreenHeight;
							sceneShot.targetTexture = shotTexture;
							sceneShot.Render();
							sceneShot.targetTexture = null;

							Scene.m_sceneShot = Sprite.Create("layer_background", Shader.Find("evnodor/Sprites/Black and white"), shotTexture);
							Scene.m_sceneShot.GetComponent<Renderer>().material.shader = Shader.Find("evnodor/Sprites/Black and white");
							Scene.m_sceneShot.scale = new Vector3(1.875f, 1.875f, 1.875f);
							Scene.m_sceneShot.HotSpotToCenter();
							Scene.m_sceneShot.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -1);
							Scene.m_sceneShot.visible = false;
							Scene.m_sceneShot.ignoreMouse =false;
							Scene.m_sceneShot.opacity = 1;
							Scene.m_tempScene = App.screenStack.Top().name;
							GameObject.Destroy(sceneShot);
							GameObject.Destroy(sceneShotCam);
							//конец создание скрина сцены
						}
						App.LoadLevel(m_activeTool.inventoryZoom);
					}
					// Whether or not a level was loaded, a zoom tool is never left as the active
					// tool.
					m_activeTool = null;
					return;
				}
				else
				{
					m_activeTool = null;
					return;
				}

			m_activeToolSlot = slot;
			m_activeToolIcon = slot.toolIcon;
			// The icon is moved into a fresh container at its current world position, with its
			// running actions stopped, so it can move apart from the slot; DropActiveTool
			// reparents it back.
			m_activeToolIconContainer = new GameObject("activeToolIconContainer");
			m_activeToolIconContainer.transform.position = m_activeToolIcon.transform.position;
			m_activeToolIcon.actionManager.RemoveAllActions();
			m_activeToolIcon.transform.parent = m_activeToolIconContainer.transform;
			m_activeToolIcon.transform.localPosition = Vector3.zero;

			App.OverrideCursor(Cursor.Type.Hand);
			Scene.m_dontDropTool = true;
		}
	}

	/// <summary>
	/// Returns the held tool, if any, and reports whether one was held. With goBack the icon is
	/// reparented to its slot and either flies over m_dropToolFlyTime to local (0, 0, -25) or, when
	/// dynamically is false, jumps there. Without goBack, or with no icon, a single-piece or
	/// complete tool triggers a full Reload instead. Every path then clears the held-tool fields,
	/// m_toolTakedByClick and the cursor override.
	/// </summary>
	public bool DropActiveTool(bool goBack = true, bool dynamically = true)
	{
		if (m_activeTool != null)
		{
			if (goBack && m_activeToolIcon != null)
			{
				m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
				m_activeToolIcon.transform.localRotation = Quaternion.identity; 
				m_activeToolIcon.transform.Rotate(new Vector3(0, 0, 180));

				Actions.ActionManager actionManager = m_activeToolIcon.GetComponent<Actions.ActionManager>();
				if (actionManager != null)
				{
					actionManager.RemoveAllActions();
				}

				if (dynamically)
				{
					// The tool is copied to a local because m_activeTool is nulled below before
					// the flight ends; flying stays true until the move finishes, which
					// InventorySlot uses to keep the pieces count hidden.
					Tool tool = m_activeTool;
					tool.flying = true;
					m_activeToolIcon.RunAction(Actions.Sequence.Create(Actions.LocalMoveTo.Create(m_dropToolFlyTime, new Vector3(0, 0, -25)),
						Actions.CallFunc.Create(() => { tool.flying = false; })));
				}
				else
				{
					m_activeToolIcon.transform.localPosition = new Vector3(0, 0, -25);
				}
			}
			else
			{
				//for toll with pieces count not change tool
				if (m_activeTool.pieces <= 1 || m_activeTool.piecesFound >= m_activeTool.pieces)
				{
					// m_activeTool is cleared before Reload, so the DropActiveTool call inside
					// Clear returns false instead of re-entering this branch.
					m_activeTool = null;
					Reload();
				}
			}

			// After a goBack drop the icon is still set here, so the container is left for
			// DoUpdate to destroy.
			if (m_activeToolIconContainer != null && m_activeToolIcon == null)
			{
				DestroyObject(m_activeToolIconContainer);
				m_activeToolIconContainer = null;
			}

			if (m_title != null)
			{
				Destroy(m_title.gameObject);
			}

			m_activeTool = null;
			m_activeToolIcon = null;
			m_activeToolSlot = null;
			m_toolTakedByClick = false;

			App.OverrideCursor(null);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Drops the held tool without animation, then empties every slot.
	/// </summary>
	public void Clear()
	{
		DropActiveTool(true, false);

		foreach (InventorySlot slot in m_slots)
		{
			slot.tool = null;
		}
	}

	/// <summary>
	/// Fills slots from slot 0 in the reverse of the order Tools.GetAllAlive returns, so alive
	/// tools A, B, C give slot 0 = C, slot 1 = B, slot 2 = A; tools beyond the slot count are not
	/// shown. With withFlyingTools false, flying tools are left out, except multi-piece tools with
	/// more than one piece found.
	/// </summary>
	public void Load(bool withFlyingTools = true)
	{
		if (m_slots.Count == 0)
		{
			Debug.Log("slots not ready");
			return;
		}

		if (withFlyingTools)
		{
			m_currentTools = Tools.GetAllAlive();
		}
		else
		{
			m_currentTools.Clear();
			foreach (var tool in Tools.GetAllAlive())
			{
				if (!tool.flying || ((tool.pieces > 1) && (tool.piecesFound > 1)))
				{
					m_currentTools.Add(tool);
				}
			}
		}

		m_currentTools.Reverse();

		int i = 0;
		foreach (var tool in m_currentTools)
		{
			if (i == m_slots.Count)
			{
				break;
			}

			m_slots[i].tool = tool;
			++i;
		}
	}

	/// <summary>
	/// Clears the flying flag on every alive tool, which lets slots show their pieces count again.
	/// </summary>
	public void ResetToolsFlyingState()
	{
		var tools = Tools.GetAllAlive();
		foreach (var tool in tools)
		{
			tool.flying = false;
		}
	}

	/// <summary>
	/// Does nothing while s_instance is null.
	/// </summary>
	public static void Reload(bool withFlyingTools = true)
	{
		if (InventoryPanel.s_instance != null)
		{
			InventoryPanel.s_instance.Clear();
			InventoryPanel.s_instance.Load(withFlyingTools);
		}
	}

	/// <summary>
	/// Requires at least one slot.
	/// </summary>
	public Vector3 getFirstSlot()
	{
		return getPosForSlot(m_slots[0]);
	}

	/// <summary>
	/// Position of the first empty slot; when every slot is full, a fixed fallback position is
	/// returned.
	/// </summary>
	public Vector3 getFreeSlot()
	{
		foreach (var slot in m_slots)
		{
			if (slot.tool == null)
			{
				return getPosForSlot(slot);
			}
		}

		return new Vector3(512, 25, -5750);
	}

	/// <summary>
	/// Finds the first slot holding a tool with the given name; pos stays zero and false is
	/// returned when none does.
	/// </summary>
	public bool getSlotForTool(string toolName, out Vector3 pos)
	{
		pos = Vector3.zero;

		foreach (var slot in m_slots)
		{
			if (slot.tool != null && slot.tool.name == toolName)
			{
				pos = getPosForSlot(slot);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Slot position with z lowered by 25, the same depth offset the dropped icon returns to in
	/// DropActiveTool.
	/// </summary>
	private Vector3 getPosForSlot(InventorySlot slot)
	{
		Vector3 pos = slot.transform.position;
		pos.z -= 25;
		return pos;
	}

    /// <summary>
    /// Outlines the screen rectangle, from the origin to App.ScreenWidth by App.ScreenHeight, in
    /// the editor view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0, App.ScreenHeight), Vector2.zero);
    }
    #endregion
}
