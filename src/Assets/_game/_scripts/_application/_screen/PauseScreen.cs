/*
 * A pause overlay that publishes itself through the static instance from Awake until OnLeave, and
 * shows the localized pause text fading along with the screen.
 */
using UnityEngine;

public class PauseScreen : Screen
{
	[SerializeField]
	private TextMesh m_text;

	public static PauseScreen instance = null;

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public override void Start()
	{
		base.Start();
		m_text.text = Localization.GetString("APP_PAUSE", "common");
		DebugUtils.Log(base.transform.position.z);
	}

	public override void OnLeave()
	{
		base.OnLeave();
		instance = null;
	}

	public override void FadeIn(float to)
	{
		base.FadeIn(to);
		m_text.FadeInOldWay(to);
	}

	public override void FadeOut()
	{
		base.FadeOut();
		m_text.FadeOutOldWay();
	}
}
