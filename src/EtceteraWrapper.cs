using UnityEngine;

public static class EtceteraWrapper
{
	// The native alert takes one or two buttons.
	public static void ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		if (buttons.Length > 1)
			EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);
		else
			EtceteraAndroid.showAlert(title, message, buttons[0]);
	}
}
