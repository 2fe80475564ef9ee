/*
 * A GameElement that puts itself on the app's screen stack once, from Start or otherwise on its
 * first DoUpdate. When it registers, it adds two full-screen transparent planes as children, at z
 * offsets -999 and +1 from the screen. The -999 plane is a hidden input blocker; the +1 plane is a
 * cover, added only when another screen is already on the stack. It then pushes itself and posts
 * ScreenStarted. The audio host is created on first use.
 */
using System;
using UnityEngine;

public class Screen : GameElement
{
	private const float INPUT_BLOCKER_Z = -999f;

	private const float COVER_Z = 1f;

	[NonSerialized]
	public ColorPlane m_inputBlocker;

	protected ScreenStack m_screenStack;

	private AudioHost m_audioHost;
	private bool m_registered;

	public ScreenStack screenStack
	{
		get { return m_screenStack; }
	}

	public AudioHost audioHost
	{
		get
		{
			// Created on first use, so a screen that never plays sound never builds one.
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
		// The flag keeps Start and DoUpdate from registering the screen twice.
		if (m_registered)
		{
			return;
		}
		m_registered = true;

		CreateInputBlocker();
		m_screenStack = App.screenStack;
		// Checked before Push, so the first screen on the stack gets no cover.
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

	// Transparent: stops the clicks that miss this screen's elements from reaching the screens below.
	private void CreateCover()
	{
		ColorPlane cover = ColorPlane.Create("__cover", new Vector2(App.ScreenWidth, App.ScreenHeight));
		cover.transform.parent = transform;
		cover.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, transform.position.z + COVER_Z);
		cover.opacity = 0f;
	}

	public virtual void OnBecameTop()
	{
	}

	public virtual void OnResignTop()
	{
	}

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
