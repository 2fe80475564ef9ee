using UnityEngine;

// A splash screen: shows its logo for m_duration seconds, or until clicked, then loads the next level.
public class LogoScreen : Screen
{
	[SerializeField]
	protected Sprite m_logo;

	// Seconds a logo stays on the screen.
	[SerializeField]
	protected float m_duration = 3f;

	// The level loaded when the logos are done.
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

	// Starts counting down the logo's time; Finish is called when it is up.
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
		m_finishing = true;

		App.LoadLevel(m_nextLevelID);
	}
}
