/*
 * In-game pause menu shown as a screen on a screen stack. Start saves the current cursor override,
 * passes null to App.OverrideCursor and freezes the ingame panel. Close disables the controls,
 * pops the screen and restores the saved override, and OnLeave unfreezes the panel. The menu fades
 * out while another screen covers it and fades back in when it returns to the top.
 */
using System;
using UnityEngine;

public class IngameMenuScreen : Screen
{
	public ColorPlane m_fade;
	
	public TextButton m_btnContinue;
	public TextButton m_btnOptions;
	public TextButton m_btnHelp;
	public TextButton m_btnMainMenu;
	
	/// <summary>
	/// Saved in Start and handed back to App.OverrideCursor in Close.
	/// </summary>
	private Cursor.Type? m_prevCursorOverride; 

	public override void Awake()
	{
		base.Awake();
		
		m_btnContinue.onMouseClick += Close;
		m_btnMainMenu.onMouseClick += OnExitToMainMenu;
		m_btnOptions.onMouseClick += OnOptionsButton;
		m_btnHelp.onMouseClick += OnHelpButton;
	}
	
	public override void Start()
	{
		base.Start();

		z = -7000;
		m_prevCursorOverride = App.overridenCursor;
		App.OverrideCursor(null);

		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.Freeze();
		}
	}

	public void Close(MouseResponder closeZone)
	{
		if (m_screenStack != null)
		{
			// Controls are disabled before the pop so no further clicks reach them while the
			// screen leaves.
			DisableAll();
	
			m_screenStack.Pop(this);

			App.OverrideCursor(m_prevCursorOverride);
		}
	}

	public override void OnLeave()
	{
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.UnFreeze();
		}
		
		base.OnLeave();
	}
	
	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop();
	}
	
    public override void OnBecameTop()
    {
		FadeIn();
        base.OnBecameTop();
    }
	
	private void DisableAll()
	{
		m_btnContinue.Disable();
		m_btnOptions.Disable();
		m_btnHelp.Disable();
		m_btnMainMenu.Disable();
		m_fade.ignoreMouse = true;
    }
	
	private void OnExitToMainMenu(MouseResponder button)
	{
		RequestDialog<bool>.DoShow("yesno_dialog", (dialog) =>
		{
			if (dialog.result == true)
			{
				if (Profiles.current != null)
				{
					Profiles.current.Save();
				}
				IngamePanel.instance.Destroy();
				App.LoadLevel("main_menu");
			}
		}, Localization.GetString("want_to_exit_to_mainmenu"));
	}

	private void OnOptionsButton(MouseResponder button)
	{
		App.LoadScreen("options");
	}
	
	private void OnHelpButton(MouseResponder button)
	{
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ScreenStack stack = m_screenStack;
			// Closes only when this menu is topmost, so Escape pressed on a screen opened above it
			// leaves this menu alone.
			if (stack != null && stack.Top() == this)
			{
				Close(null);
			}
		}
	}
	
	public static void DoShow()
	{
		App.LoadScreen("ingame_menu");
	}
}
