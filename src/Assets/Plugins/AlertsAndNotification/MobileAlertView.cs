/*
 * Base class for native alert popups. A subclass shows the alert through ShowAlert, and the tapped
 * button comes back to ButtonTapHandler as a string index. That handler raises buttonTap and then
 * destroys the shared instance's GameObject.
 */
using UnityEngine;
using System;

public abstract class MobileAlertView : MonoBehaviourEx
{
    protected const string ALERT_HANDLER_NAME = "AlertViewHandler";
    private static MobileAlertView s_instance = null;

    public event Action<int> buttonTap;

    protected abstract void ShowAlert(string title, string message, params string[] buttons);

    private void ButtonTapHandler(string buttonIndex)
    {
        if (buttonTap != null)
        {
            // int.Parse throws on text that is not an integer, and in that case the instance is
            // left in place.
            buttonTap(int.Parse(buttonIndex));
        }
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }

    public virtual void DismissWithClickedButtonIndex(int buttonIndex)
    {
        if (s_instance != null)
        {
            Destroy(s_instance.gameObject);
            s_instance = null;
        }
    }
}
