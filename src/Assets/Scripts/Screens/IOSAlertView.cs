/*
 * Shows and dismisses native iOS alerts through functions linked into the player (DllImport
 * "__Internal"), picking the native entry by the number of button titles. In the editor the native
 * calls are skipped: ShowAlert only logs, and dismissal only runs the base cleanup that destroys
 * the shared alert object.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class IOSAlertView : MobileAlertView
{
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith1Button(string title, string message, string unityHandlerName, string buttonTitle);
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith2Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2);
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith3Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2, string buttonTitle3);
	[DllImport("__Internal")]
	private static extern void _showAlertViewWith4Button(string title, string message, string unityHandlerName, string buttonTitle1, string buttonTitle2, string buttonTitle3, string buttonTitle4);

	[DllImport("__Internal")]
	private static extern void _dismissWithClickedButtonIndex(int buttonIndex);

	protected override void ShowAlert(string title, string message, params string[] buttons)
    {
		if(Application.isEditor) {
			Debug.Log("IOSAlertView -> ShowAlert");
		}
		else {
	        // Only one to four buttons are supported, and zero or more than four throws
	        // ArgumentException. The handler name constant is passed as each native function's
	        // unityHandlerName argument.
	        switch (buttons.Length)
	        {
	            case 1:
				_showAlertViewWith1Button(title, message, ALERT_HANDLER_NAME, buttons[0]);
	                break;
	            case 2:
				_showAlertViewWith2Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1]);
	                break;
	            case 3:
				_showAlertViewWith3Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1], buttons[2]);
	                break;
	            case 4:
				_showAlertViewWith4Button(title, message, ALERT_HANDLER_NAME, buttons[0], buttons[1], buttons[2], buttons[3]);
	                break;
	            default:
	                throw new ArgumentException();
	        }
		}
    }
    
    public override void DismissWithClickedButtonIndex(int buttonIndex)
    {
		if(!Application.isEditor) {
			// The native alert is closed first, then the base destroys the shared alert object.
			// buttonTap is not raised on this path.
			_dismissWithClickedButtonIndex(buttonIndex);
		}
        base.DismissWithClickedButtonIndex(buttonIndex);
    }
}
