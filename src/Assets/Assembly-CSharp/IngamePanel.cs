/*
 * Runs the in-game HUD panel as a singleton. Awake stores the instance in s_instance, wires the
 * hint, menu, return, skip and help buttons, and restores the hint cooldown from GameState. Until
 * Awake has run, the static helpers (Show, Hide, UpdateHintFillProgress and the rest) do nothing.
 * A hint request from the hint button or the help dialog goes through ActivateHint. ActivateHint
 * picks the tagged pieces on one depth layer, chosen by LevelController.levelMode, and marks each
 * one with a cloned, timed hint circle. Losing application focus freezes the panel and its
 * MonoBehaviourEx children, and regaining focus unfreezes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Actions;

public class IngamePanel : MouseResponder
{
	[SerializeField]
	public Button m_hintButton;
	[SerializeField]
	public Button m_skipButton;
	[SerializeField]
	public Button m_helpButton;
	[SerializeField]
	public Button m_returnButton;
	[SerializeField]
	public Sprite m_hintFill;
	[SerializeField]
	private Sprite m_hintCircle;
	[SerializeField]
	private Button m_menuButton;
	[SerializeField]
	private ColorPlane m_topFade;
	[SerializeField]
	private ColorPlane m_bottomFade;
	[SerializeField]
	public LocalizedText m_textCurrentScore;
	[SerializeField]
	public LocalizedText m_textTotalScore;
	[SerializeField]
	public LocalizedText m_textLevelNumber;
	[SerializeField]
	public LocalizedText m_textPairsLeft;
	[SerializeField]
	public LocalizedText m_textTimeLeft;
	[SerializeField]
	public LocalizedText m_textHintsCount;
	[SerializeField]
	public Sprite m_panel1;
	[SerializeField]
	public Sprite m_panel4;
	[SerializeField]
	public Sprite m_panel5;
	[SerializeField]
	public Sprite m_panel6;
	[SerializeField]
	public Sprite m_panel7;
	[SerializeField]
	private GameObject m_layersParent;

	/// <summary>
	/// Set in Awake and read by every static method, which skips its work while this is null.
	/// </summary>
	private static IngamePanel s_instance = null;

	/// <summary>
	/// Tracks whether the panel is shown. Hide and Show check it so they act only on a real change
	/// of state.
	/// </summary>
	public bool m_visible = false;

	private float m_hintCooldown = 0;
	private Vector2 m_hintTarget = Vector2.zero;

	/// <summary>
	/// Evaluated when the component is constructed, before Awake. With no current profile the hint
	/// time is 0.
	/// </summary>
	private float m_hintCooldownTime = Profiles.current == null ? 0 : Profiles.current.options.hintTime;
	private const float s_hintVisibilityTime = 2.2f;
	private const float c_tipShownTime = 12f;

	/// <summary>
	/// GameState key under which the hint cooldown is kept between panel instances.
	/// </summary>
	public const string s_hintCooldownState = "hint_cooldown";

	/// <summary>
	/// Offset that only ever decreases. Every Heap-mode object moved by a hint gets z = -1500 +
	/// this value, so later hinted objects end up at lower z than earlier ones.
	/// </summary>
	public int hintCountMinus;

	private bool scrollLeftCheck = true;

	public event EventHandler<EventArgs> showHint;

	public int textCurrentScore { set { m_textCurrentScore.Text = value.ToString(); } }
	public int textTotalScore { set { m_textTotalScore.Text = value.ToString(); } }
	public string textLevelNumber { get { return m_textLevelNumber.Text; } set { m_textLevelNumber.Text = value; } }
	public int textPairsLeft { set { m_textPairsLeft.Text = value.ToString(); } }
	public string textTimeLeft { get { return m_textTimeLeft.Text; } set { m_textTimeLeft.Text = value; } }
	public int textHintsCount { set { m_textHintsCount.Text = value.ToString(); } }
	public Sprite hintCircle
	{
		get
		{
			return m_hintCircle;
		}
	}
	public static IngamePanel instance { get { return s_instance; } }

	public Button btnMenu { get { return m_menuButton; } }
	public Button btnHint { get { return m_hintButton; } }

	void Awake()
	{
		s_instance = this;
		m_visible = true;
		transform.position = new Vector3(0.0f, 0.0f, -5000.0f);

		m_skipButton.Hide();
		if (!Profiles.current.options.showHint)
		{
			m_hintButton.Hide();
		}

		m_hintButton.onDisabledClick += (obj) => { AudioSystem.PlaySound("common/no_hint"); };
		m_hintButton.onMouseClick += OnHintButton;
		m_menuButton.onMouseClick += OnMenuButton;
		m_returnButton.onMouseClick += OnResetButton;

		m_skipButton.onMouseClick += OnSkipButton;

		m_helpButton.onMouseClick += OnHelpButton;

		m_hintCircle.FixedRenderQueue = 25000;
		m_hintCircle.Hide();

		// SetIfNot makes sure the key exists before it is read. It is seeded as a float because
		// the (float) cast on the next line unboxes the stored object, and that unboxing needs the
		// exact type.
		GameState.SetIfNot(s_hintCooldownState, 0.0f);
		m_hintCooldown = (float)GameState.Get(s_hintCooldownState);

		UpdateHintFill(0.0f);

		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);

		ValidateStartState();
	}

	void ScreenStarted(Notification notify)
	{
		var notificationSender = notify.sender as Screen;
		if (notificationSender != null)
		{
		}
	}

	void Start()
	{
		SubstituteHDTextures.SubstituteIfHDDevice(this);
	}

	public void ValidateStartState()
	{
	}

	/// <summary>
	/// The hint fill advances only while the panel is visible and no minigame panel covers it.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		if (!MinigamePanel.visible && m_visible)
		{
			UpdateHintFill(timeDelta);
		}

		if (App.CHEATS_ENABLED)
		{
			// Cheat shortcut, the R key or a four-finger tap. When the console is closed it resets
			// the skip cooldown if a minigame is open, and the hint cooldown otherwise.
			if (Input.GetKeyDown(KeyCode.R) || Input.MultiTap(4, 1))
			{
				if (!Console.visible)
				{
					if (MinigamePanel.visible)
						MinigamePanel.skipCooldown = 0.0f;
					else
						m_hintCooldown = 0.0f;
				}
			}
		}
	}

	public Vector2 hintTarget
	{
		get { return m_hintTarget; }
		set
		{
			// Returns early when the value is unchanged, so the circle is moved only on a real
			// change.
			if (m_hintTarget == value) return;
			m_hintCircle.pos = value;
			m_hintTarget = value;
		}
	}

	protected virtual void OnShowHint(EventArgs e)
	{
		if (showHint != null) showHint(this, e);
	}

	void OnHintButton(MouseResponder btn)
	{
		Debug.Log("hint button pressed");

		Screen topScreen = App.screenStack.Top();
		if (topScreen != null && topScreen is Scene)
		{
			Scene currentScene = topScreen as Scene;
			ActivateHint(currentScene, false);
		}
	}

	/// <summary>
	/// A free hint skips the hint-count and stats update but otherwise behaves the same. A paid
	/// hint with no hints left only plays the no-hint sound. The count label is refreshed through
	/// s_instance, not through this instance.
	/// </summary>
	public void ActivateHint(Scene currentScene, bool freeHint = false)
	{
		Debug.Log("activating hint");
		if (HOGenerator.hintsCount > 0 || freeHint)
		{
			if (!freeHint)
			{
				--HOGenerator.hintsCount;
				++HOGenerator.stats.hintsUsed;
			}
			AudioSystem.PlaySound("common/hint");
			if (s_instance != null)
				s_instance.textHintsCount = HOGenerator.hintsCount;
			if (currentScene != null)
			{
				// All candidate pieces are gathered from four tags into one list, and then a
				// single depth layer of them is selected below.
				var objectsList = new List<GameObject>();
				var objsToHint = new List<GameObject>();
				var pairs = GameObject.FindGameObjectsWithTag("pair");

				var tripples = GameObject.FindGameObjectsWithTag("tripple");
				var parts0 = GameObject.FindGameObjectsWithTag("part_0");
				var parts1 = GameObject.FindGameObjectsWithTag("part_1");

				foreach (GameObject p in pairs)
				{
					objectsList.Add(p);
				}
				foreach (GameObject t in tripples)
				{
					objectsList.Add(t);
				}
				foreach (GameObject p0 in parts0)
				{
					objectsList.Add(p0);
				}
				foreach (GameObject p1 in parts1)
				{
					objectsList.Add(p1);
				}

				int xm = HOGenerator.PAIRS_INTERVAL;

				if (LevelController.levelMode != LevelController.LevelMode.Heap && LevelController.levelMode != LevelController.LevelMode.BigSmall)
				{
					// Scans from z = -(pairsTotal*xm - PAIRS_Z_OFFSET) up to z = PAIRS_Z_OFFSET in
					// steps of xm. It stops at the first layer holding any piece and hints every
					// piece on that layer. For example, with pairsTotal 3, xm 10 and offset 5, it
					// tests z = -25, -15, -5, then 5. The match uses exact float equality.
					for (int i = HOGenerator.pairsTotal * xm - HOGenerator.PAIRS_Z_OFFSET; i >= -HOGenerator.PAIRS_Z_OFFSET; i -= xm)
					{

						Debug.Log("i = " + i);
						bool objFind = false;

						foreach (GameObject p in objectsList)
						{
							if (p.transform.position.z == -i)
							{
								Debug.Log("obj z" + p.transform.position.z);
								objsToHint.Add(p);
								objFind = true;
							}
						}

						if (objFind)
						{
							break;
						}
					}
				}
				else if (LevelController.levelMode == LevelController.LevelMode.Heap)
				{

					// Heap mode scans twice as many layers. It takes one piece from the first
					// occupied layer and then adds the pieces that share its name, wherever they
					// lie.
					for (int i = HOGenerator.pairsTotal * 2 * xm - HOGenerator.PAIRS_Z_OFFSET; i >= -HOGenerator.PAIRS_Z_OFFSET; i -= xm)
					{

						Debug.Log("i = " + i);
						bool objFind = false;
						bool rescan = true;

						// After the first piece is found, it is removed and the foreach is left at
						// once, because changing the list inside a running foreach would throw.
						// The rescan then makes one more pass with objFind set, which collects
						// same-named pieces. Since that pass never sets rescan again, the loop
						// ends.
						while (rescan)
						{
							rescan = false;
							foreach (GameObject p in objectsList)
							{
								if (!objFind)
								{
									if (p.transform.position.z == -i)
									{
										Debug.Log("obj z" + p.transform.position.z);
										objsToHint.Add(p);
										objectsList.Remove(p);
										objFind = true;
										rescan = true;
										break;
									}
								}
								else
								{
									// The removed first piece is no longer in the list, so it
									// cannot be added a second time here.
									if (p.name == objsToHint[0].name)
									{
										Debug.Log("adding obj " + p.name);
										objsToHint.Add(p);
									}
								}
							}
						}
						if (objFind)
						{
							break;
						}
					}
				}
				else if (LevelController.levelMode == LevelController.LevelMode.BigSmall)
				{
					for (int i = HOGenerator.pairsTotal * xm - HOGenerator.PAIRS_Z_OFFSET; i >= -HOGenerator.PAIRS_Z_OFFSET; i -= xm)
					{

						Debug.Log("i = " + i);
						bool objFind = false;

						foreach (GameObject p in objectsList)
						{
							if (p.transform.position.z == -i)
							{
								Debug.Log("obj z" + p.transform.position.z);
								objsToHint.Add(p);
								objFind = true;
							}
						}

						if (objFind)
						{
							break;
						}
					}

					// When only one piece sits on the chosen layer, its partner is the first piece
					// with the same name but a different Sprite scale. The piece itself is in the
					// list too, but its equal scale excludes it.
					if (objsToHint.Count == 1)
					{
						foreach (GameObject p1 in objectsList)
						{
							if (p1.name == objsToHint[0].name)
							{
								if (p1.GetComponent<Sprite>().scale != objsToHint[0].GetComponent<Sprite>().scale)
								{
									objsToHint.Add(p1);
									break;
								}
							}
						}
					}
				}



				foreach (var p in objsToHint)
				{
					if (LevelController.levelMode == LevelController.LevelMode.Heap)
					{
						// Heap mode runs this once per hinted piece. Each piece stops the scene's
						// coroutines and takes its own, lower hintCountMinus z.
						Scene.CurrentScene.StopAllCoroutines();
						hintCountMinus--;
						// Two pieces are sent to two fixed spots and three pieces to three fixed
						// spots. Any other count leaves the pieces where they are, and they still
						// get a circle.
						if (objsToHint.Count() == 2)
						{
							if (p == objsToHint.First())
							{
								p.GetComponent<Sprite>().RunAction(Actions.LocalMoveTo.Create(0.3f, new Vector3(380, 570, -1500 + hintCountMinus)));
							}
							else
							{
								p.GetComponent<Sprite>().RunAction(Actions.LocalMoveTo.Create(0.3f, new Vector3(1520, 570, -1500 + hintCountMinus)));
							}
						}
						else if (objsToHint.Count() == 3)
						{
							if (p == objsToHint[0])
							{
								p.GetComponent<Sprite>().RunAction(Actions.LocalMoveTo.Create(0.3f, new Vector3(380, 570, -1500 + hintCountMinus)));
							}
							else if (p == objsToHint[1])
							{
								p.GetComponent<Sprite>().RunAction(Actions.LocalMoveTo.Create(0.3f, new Vector3(1520, 570, -1500 + hintCountMinus)));
							}
							else if (p == objsToHint[2])
							{
								p.GetComponent<Sprite>().RunAction(Actions.LocalMoveTo.Create(0.3f, new Vector3(1000, 875, -1500 + hintCountMinus)));
							}
						}

					}
					ShowHintCircleOnObject(p, new Vector3(0.0f, 0.0f, -5.0f));
				}
			}
		}
		else
		{
			AudioSystem.PlaySound("common/no_hint");
		}
	}

	/// <summary>
	/// Handles a one-shot GameState flag. It clears the flag before acting, sets a 3-second
	/// cooldown, and points at the hinted portal.
	/// </summary>
	void ValidateHintIfNeeded(Vector2 hintPos)
	{
		if ((bool)GameState.Get("is_transition_hinted", false))
		{
			GameState.Set("is_transition_hinted", false);
			m_hintCooldown = 3.0f;
			ShowHintCursorOnPortals(hintPos);
		}
	}

	void ShowHintCursorOnPortals(Vector2 position)
	{
		// An empty stored name means that no portal hint is pending.
		string target_portal_name = (string)GameState.Get("is_portal_hinted", string.Empty);
		if (target_portal_name != string.Empty)
		{
			GameState.Set("is_portal_hinted", string.Empty);
			var portal = App.screenStack.Top().GetObject<ActiveZone>(target_portal_name, true);
			// A portal whose global y is at or below 180 is raised temporarily so its y reaches
			// 180, for example y 150 gives an offset of 30. It is also moved 7 units left, and
			// after 3 seconds it is put back at its captured local position.
			if (portal.globalPos.y <= 180.0f)
			{
				float offset = 180.0f - portal.globalPos.y;
				Vector2 old_pos = new Vector2(portal.x, portal.y);
				portal.MoveTo(new Vector2(portal.x - 7.0f, portal.y + offset), 0.0f);
				TouchScreenHint.ShowNavigationCursor(portal, 1.5f);
				AddTimer(3.0f, delegate(Timer timer)
				{
					if (portal != null)
						portal.MoveTo(old_pos, 0.0f);
				});
			}
			else
			{
				TouchScreenHint.ShowNavigationCursor(portal, 1.5f);
			}
		}
	}

	public void ShowHintCircleOnObject(GameObject obj, Vector3 position, Action onFinish = null)
	{
		if (instance != null)
		{
			// Works on the singleton's circle template even when it is called on another instance.
			// Each call makes its own clone, so several circles can run at once.
			var sp = instance.m_hintCircle.Clone();
			//so it will show aura properly when hint
			sp.gameObject.layer = LayerMask.NameToLayer("Default");
			// The clone is parented to the target so it follows it. Its local offset is applied
			// first, and then its world z is forced to -700 while x and y are kept.
			sp.transform.parent = obj.transform;
			sp.transform.localPosition = position;
			var pos = sp.transform.position;
			pos.z = -700.0f;
			sp.transform.position = pos;
			sp.visible = true;
			sp.ignoreMouse = true;
			sp.opacity = 1.0f;
			sp.autoPlayType = ChangeType.None;
			sp.frame = 0;
			sp.PlayAnimation(ChangeType.StartToEnd);
			// The timing is 2.2 s visible, then a fade, then 0.3 s later onFinish runs and the
			// clone is destroyed. The null checks cover a clone that was destroyed in the
			// meantime.
			AddTimer(s_hintVisibilityTime, delegate(Timer timer)
			{
				if (sp != null)
					sp.FadeOut();
				AddTimer(0.3f, delegate(Timer t)
				{
					if (onFinish != null)
					{
						onFinish();
					}
					if (sp != null)
						Destroy(sp.gameObject);
				});
			});
		}
	}

	void UpdateHintFill(float timeDelta)
	{
	}

	public static void UpdateHintFillCrystals(int crystalsCount, int maxCount)
	{
		Debug.Log("updatefillcrystalls " + crystalsCount + "; " + maxCount);
		// With maxCount 0 the float division gives infinity or NaN rather than throwing.
		float progress = (float)crystalsCount / (float)maxCount;
		UpdateHintFillProgress(progress);
	}

	public static void UpdateHintFillProgress(float progress)
	{
		if (s_instance != null)
		{
			Debug.Log("progess = " + progress);
			// Maps progress in 0..1 onto a frame index. For example, with 10 frames a progress of
			// 0.5 gives floor(9*0.5) = 4, and a progress of 1 gives the last frame, 9.
			s_instance.m_hintFill.frame = Mathf.FloorToInt((s_instance.m_hintFill.framesCount - 1) * progress);
		}
	}

	public static void BlinkHintReady()
	{
		if (s_instance != null)
		{
			AudioSystem.PlaySound("common/hint_ready");
		}
	}

	public float hintCooldown
	{
		get { return m_hintCooldown; }
		set { m_hintCooldown = value;  }
	}

	public float hintCooldownTime
	{
		get { return m_hintCooldownTime; }
		set { m_hintCooldownTime = value;  }
	}

	public void HideHint()
	{
		m_hintCircle.Hide();
		UpdateHintFill(0.0f);
	}

	public void HideHintDynamically()
	{
		m_hintCircle.FadeOut();
		// Waits 0.75 s so the fade can play before HideHint hides the circle and resets the fill.
		Invoke("HideHint", 0.75f);
	}

	public void HideHintIfNeeded()
	{
		if (m_hintCircle.visible)
		{
			HideHintDynamically();
		}
	}

	//----------------------------------
	private void MoveObject(GameElement obj, float time, Vector3 position)
	{
		if (obj != null)
		{
			// Pending moves are cancelled first so two LocalMoveTo actions never fight. A time of
			// zero or less places the object at once.
			obj.actionManager.RemoveAllActionByType<LocalMoveTo>();
			if (time > 0.0f)
			{
				obj.RunAction(LocalMoveTo.Create(time, position));
			}
			else
			{
				obj.transform.localPosition = position;
			}
		}
	}

	private void MoveButtons(float time, Vector3 offset)
	{
		Scene.MoveArrowScroll(Scene.ZoneScrollType.Bottom, time, offset);
	}

	/// <summary>
	/// Returns true only when the panel was visible. It disables the component, blocks the menu
	/// button, and shifts the layers parent to local (2000, 2000) rather than deactivating it.
	/// </summary>
	public static bool Hide()
	{
		Debug.Log("hide!");
		if (s_instance != null && s_instance.m_visible)
		{
			s_instance.enabled = false;
			s_instance.m_visible = false;
			s_instance.m_menuButton.ignoreMouse = true;
			s_instance.m_layersParent.transform.localPosition = new Vector3(2000.0f, 2000.0f, 0.0f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The mirror of Hide. It returns true only when the panel was hidden and puts the layers
	/// parent back at the origin.
	/// </summary>
	public static bool Show()
	{
		Debug.Log("show!");
		if (s_instance != null && !s_instance.m_visible)
		{
			s_instance.enabled = true;
			s_instance.m_visible = true;
			s_instance.m_menuButton.ignoreMouse = false;
			s_instance.m_layersParent.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			return true;
		}
		return false;
	}

	public static bool HideDynamically()
	{
		if (s_instance != null && s_instance.m_visible)
		{
			return true;
		}
		return false;
	}

	public static bool ShowDynamically()
	{
		if (s_instance != null && !s_instance.m_visible)
		{
			return true;
		}
		return false;
	}

	public static void MovieFadeIn()
	{
		if (s_instance != null)
		{
		}
	}

	public static void MovieFadeOut()
	{
		if (s_instance != null)
		{
		}
	}

	/// <summary>
	/// Outlines the App.ScreenWidth by App.ScreenHeight rectangle in the editor scene view.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0.0f));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0.0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0.0f, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0.0f, App.ScreenHeight), Vector2.zero);
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus) Freeze();
		else UnFreeze();
	}

	//--- frozen ---
	public override void OnFreeze()
	{
		base.OnFreeze();

		// GetComponentsInChildren also returns components on this GameObject, not only on its
		// descendants.
		MonoBehaviourEx[] monos = GetComponentsInChildren<MonoBehaviourEx>();
		for (int i = 0; i < monos.Length; ++i) monos[i].Freeze();
	}

	//--- melting ---
	public override void OnUnFreeze()
	{
		base.OnUnFreeze();

		MonoBehaviourEx[] monos = GetComponentsInChildren<MonoBehaviourEx>();
		for (int i = 0; i < monos.Length; ++i) monos[i].UnFreeze();
	}

	#region Strategy guide button

	void OnStrategyGuideButton(MouseResponder sgButton)
	{
		App.LoadScreen("achievements_screen");
	}

	void OnMenuButton(MouseResponder btn)
	{
		if (m_hintCircle.visible)
		{
			m_hintCircle.Hide();
		}
		IngameMenuScreen.DoShow();
	}

	void OnResetButton(MouseResponder btn)
	{
		LevelController.RestartCurrentLevel();
	}
	void OnSkipButton(MouseResponder btn)
	{
		int currentHintsCount = 0;
		// The hint count is read back from the label text. Text that does not parse gives 0, and
		// then the skip does nothing.
		int.TryParse(m_textHintsCount.Text, out currentHintsCount);
		if (currentHintsCount > 0)
		{
			currentHintsCount--;
			// Spending a hint here writes the reduced count to GameState as a float before the
			// story scene loads.
			GameState.Set("hints_count", (float)currentHintsCount);
			s_instance.textHintsCount = currentHintsCount;
			App.LoadLevel("scene_story");
		}
	}

	public void OnHelpButton(MouseResponder btn)
	{
		string text = string.Empty;
		// Modes without a case leave the localization key empty.
		switch (LevelController.levelMode)
		{
			case LevelController.LevelMode.Pairs:
				text = "help_pairs";
				break;
			case LevelController.LevelMode.Tripples:
				text = "help_tripples";
				break;
			case LevelController.LevelMode.TripplesPairs:
				text = "help_tripples_pairs";
				break;
			case LevelController.LevelMode.Halfs:
				text = "help_halfs";
				break;
			case LevelController.LevelMode.BlackWhite:
				text = "help_pairs";
				break;
			case LevelController.LevelMode.Heap:
				text = "help_heap";
				break;
			case LevelController.LevelMode.Puzzle:
				text = "help_puzzle";
				break;
			case LevelController.LevelMode.Sliders:
				text = "help_sliders";
				break;
			case LevelController.LevelMode.BigSmall:
				text = "help_bigsmall";
				break;
		}

		// When the dialog closes, a free hint is given for the current mode when
		// GameState.SetIfNot returns true for that mode's flag. Heap, Puzzle and Sliders have no
		// flag here, so they never get one.
		MessageDialog.DoShow("message_dialog", Localization.GetString(text, "help"), a =>
		{
			switch (LevelController.levelMode)
			{
				case LevelController.LevelMode.Pairs:
					if (GameState.SetIfNot("hint_pairs_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
				case LevelController.LevelMode.Tripples:
					if (GameState.SetIfNot("hint_tripples_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
				case LevelController.LevelMode.TripplesPairs:
					if (GameState.SetIfNot("hint_tripples_pairs_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
				case LevelController.LevelMode.Halfs:
					if (GameState.SetIfNot("hint_halfs_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
				case LevelController.LevelMode.BlackWhite:
					if (GameState.SetIfNot("hint_black_white_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
				case LevelController.LevelMode.BigSmall:
					if (GameState.SetIfNot("hint_big_small_shown"))
					{
						instance.ActivateHint(Scene.CurrentScene, true);
					}
					break;
			}
		}, 8f);
	}

	public static void BacklightObject(GameElement ge)
	{
		var st1 = ScaleBy.Create(0.3f, 1.2f);
		// The same ScaleBy is played forward and then reversed, so each cycle returns to the
		// starting scale. Cyclic repeats it with no end.
		var st2 = Sequence.Create(st1, st1.Reverse());
		ge.RunAction(Cyclic.Create(st2));
	}

	static void BacklightObjectUntilClick(MouseResponder m)
	{
		bool cycle = true;
		// A click during a cycle only clears the flag. The object then finishes the current
		// grow-and-shrink at scale 1.0 and stops.
		Action<MouseResponder> stop = a => { cycle = false; };
		m.onMouseClick += stop;
		ScaleTo s1 = ScaleTo.Create(0.3f, 1.2f);
		ScaleTo s2 = ScaleTo.Create(0.3f, 1.0f);
		var sequence = Sequence.Create(s1, s2, CallFunc.Create(() =>
		{
			// The handler is removed before the next cycle subscribes a new one, so handlers do
			// not pile up on the object.
			m.onMouseClick -= stop;
			if (cycle && !m.ignoreMouse)
				BacklightObjectUntilClick(m);
		}));
		m.RunAction(sequence);
	}



	#endregion Strategy guide button
}
