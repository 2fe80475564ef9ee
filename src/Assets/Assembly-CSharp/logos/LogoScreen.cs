/*
 * Goes on to the level in m_nextLevelID after a click on the screen or the logo, or from the timer
 * callback that Start registers with m_duration.
 */
using UnityEngine;

public class LogoScreen : Screen
{
	[SerializeField]
	protected Sprite m_logo;

	[SerializeField]
	protected float m_duration = 3f;

	[SerializeField]
	protected string m_nextLevelID = "main_menu";

	protected Timer m_endTimer;
	protected bool m_finishing;

	public override void Start()
	{
		base.Start();

		onMouseClick += Finish;
		m_logo.onMouseClick += Finish;
		InitTimer();
	}

	protected void InitTimer()
	{
		m_endTimer = AddTimer(m_duration, OnEndTimer);
	}

	private void OnEndTimer(Timer timer)
	{
		Finish(null);
	}

	protected virtual void Finish(MouseResponder mrsp = null)
	{
		if (m_finishing)
		{
			return;
		}
		// Set before the load, so a later click or the timer cannot load the level a second time.
		m_finishing = true;

		App.LoadLevel(m_nextLevelID);
	}
}
