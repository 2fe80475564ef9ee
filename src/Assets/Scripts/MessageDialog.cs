/*
 * DoShow stores the message, callback and optional font size in static fields and loads the dialog
 * screen. The new instance's Start then copies these values onto itself and wires up the OK
 * button.
 */
using System;
using UnityEngine;

public class MessageDialog : Dialog
{
    public Button m_btnOk;
	public float m_textWidth = 350.0f;
	
	private static Action<MessageDialog> m_onFinish = null;
	private static float m_fontSize;
	private static bool m_useFontSizeForNextScreen;
	
	public static void DoShow(string screenID, string message, Action<MessageDialog> onFinishCallback, float fontSize)
	{
		m_fontSize = fontSize;
		m_useFontSizeForNextScreen = true;
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message, Action<MessageDialog> onFinishCallback)
	{
		m_useFontSizeForNextScreen = false;
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	public static void DoShow(string screenID, string message)
	{
		DoShow(screenID, message, null);
	}
	
	public override void Start()
	{
		base.Start();
		z = -2000;
		// The callback runs before Close, so it sees the dialog still on the screen stack.
		m_btnOk.onMouseClick += delegate(MouseResponder btnOk) {
			if (m_onFinish != null) { m_onFinish(this);}
			Close();
		};
		
		if (m_textMesh != null)
		{
			m_textMesh.text = m_message;
			if(m_useFontSizeForNextScreen) {
				m_textMesh.characterSize = m_fontSize;
			}
			m_textMesh.AlignWords(m_textWidth, string.Empty);
		}
		// The flag is cleared so that a later dialog shown without a font size keeps its own
		// character size.
		m_useFontSizeForNextScreen = false;
	}
	
	protected override void Close()
	{
	    base.Close();
	    m_btnOk.Disable();
	}
}
