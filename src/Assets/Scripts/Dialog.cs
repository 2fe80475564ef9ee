/*
 * Base for modal screens that share one static message string, fading in when they become the top
 * screen and out when they stop being it.
 */
using UnityEngine;

public abstract class Dialog : Screen
{
    protected static string m_message;
    public ColorPlane m_fade;
    public TextMesh m_textMesh;
	private bool m_closing;
#region abstract members
    
    protected Dialog()
	{
	}
	
#endregion	
	
#region implementation members

	/// <summary>
	/// Runs once: repeat calls return early, and the first pops the dialog off its stack and stops
	/// the fade plane taking mouse input.
	/// </summary>
	protected virtual void Close() {
	    if (m_closing) {
	        return;
		}
	    m_closing = true;
	
	    if (m_screenStack != null) {
	        m_screenStack.Pop (this);
		}
		if ((m_fade != null)) {
			m_fade.ignoreMouse = true;
		}
	}
	
	public override void OnBecameTop()
	{
		FadeIn();
		base.OnBecameTop ();
	}
	
	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop ();
	}
	
#endregion

}
