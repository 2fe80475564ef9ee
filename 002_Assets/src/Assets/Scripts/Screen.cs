using System;
using UnityEngine;

// A screen of the game (not UnityEngine's): the root element of a loaded level, a menu, a dialog or a scene.
// When it starts it pushes itself onto App.screenStack, in front of the screen below, and posts "ScreenStarted"
// with itself as sender; the stack tells it when it becomes the top screen, stops being it, and is left.
public class Screen : GameElement
{
	// How far in front of the screen's own elements its input blocker lies.
	private const float INPUT_BLOCKER_Z = -999f;

	// How far behind the screen's own elements the plane that keeps clicks from the screens below lies.
	private const float COVER_Z = 1f;

	// A transparent plane over the whole screen, hidden until shown: while shown, clicks stop at it.
	[NonSerialized]
	public ColorPlane m_inputBlocker;

	protected ScreenStack m_screenStack;

	private AudioHost m_audioHost;
	private bool m_registered;

	// The stack the screen is on (null until it has started).
	public ScreenStack screenStack
	{
		get { return m_screenStack; }
	}

	// The screen's own sounds; they belong to its object and go with it.
	public AudioHost audioHost
	{
		get
		{
			if (m_audioHost == null)
			{
				m_audioHost = new AudioHost(gameObject);
			}
			return m_audioHost;
		}
	}

	public override void Start()
	{
		base.Start();
		Register();
	}

	public override void DoUpdate(float timeDelta)
	{
		// A subclass whose own Start hides this one still gets onto the stack, on its first frame.
		Register();
		base.DoUpdate(timeDelta);
	}

	private void Register()
	{
		if (m_registered)
		{
			return;
		}
		m_registered = true;

		CreateInputBlocker();
		m_screenStack = App.screenStack;
		if (m_screenStack.Top() != null)
		{
			CreateCover();
		}
		m_screenStack.Push(this);
		NotificationCenter.Post("ScreenStarted", this);
	}

	private void CreateInputBlocker()
	{
		m_inputBlocker = ColorPlane.Create("__input_blocker", new Vector2(App.ScreenWidth, App.ScreenHeight));
		m_inputBlocker.transform.parent = transform;
		m_inputBlocker.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, transform.position.z + INPUT_BLOCKER_Z);
		m_inputBlocker.opacity = 0f;
		m_inputBlocker.Hide();
	}

	// A screen opened over another (a menu or a dialog) lies on a transparent plane over the whole view, just behind
	// its own elements: the clicks that miss them stop there and never reach the screens below, as the full-screen
	// fade behind each dialog in the game's scenes stops them.
	private void CreateCover()
	{
		ColorPlane cover = ColorPlane.Create("__cover", new Vector2(App.ScreenWidth, App.ScreenHeight));
		cover.transform.parent = transform;
		cover.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, transform.position.z + COVER_Z);
		cover.opacity = 0f;
	}

	// The screen is now the top of the stack (pushed, or uncovered by a pop).
	public virtual void OnBecameTop()
	{
	}

	// Another screen was pushed over this one.
	public virtual void OnResignTop()
	{
	}

	// The screen is taken off the stack; it is destroyed right after.
	public virtual void OnLeave()
	{
	}

	public AudioItem PlaySound(string soundResourceName)
	{
		return audioHost.PlaySound(soundResourceName, false);
	}

	public AudioItem PlaySoundAt(string soundResourceName, float delay)
	{
		return audioHost.PlaySoundAt(soundResourceName, delay);
	}
}
