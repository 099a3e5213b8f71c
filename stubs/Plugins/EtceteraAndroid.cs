// Stand-in for the native Android UI plugin (EtceteraAndroid, EtceteraAndroidManager): toasts, alerts,
// progress dialogs, share, web view and review prompt are printed; the player's `answer` presses an alert button.
using System;
using UnityEngine;

public static class EtceteraAndroidManager
{
	public static Action<string> alertButtonClickedEvent;
}

public static class EtceteraAndroid
{
	static string[] alertButtons;

	static void Print(string s) { Engine.Print("[android] " + s); }

	public static void showToast(string text, bool useShortDuration) { Print("toast: " + text); }

	public static void showAlert(string title, string message, string positiveButton)
	{
		showAlert(title, message, positiveButton, null);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		alertButtons = negativeButton == null ? new[] { positiveButton } : new[] { positiveButton, negativeButton };
		Print("alert: " + title + " | " + message + " [" + string.Join("] [", alertButtons) + "]");
	}

	// The player's `answer TEXT`: presses the button TEXT of the alert that is showing; false if none matches.
	public static bool Answer(string button)
	{
		if (alertButtons == null || Array.IndexOf(alertButtons, button) < 0) return false;
		alertButtons = null;
		Print("alert answered: " + button);
		EtceteraAndroidManager.alertButtonClickedEvent?.Invoke(button);
		return true;
	}

	public static void showProgressDialog(string title, string message) { Print("progress dialog shown"); }
	public static void hideProgressDialog() { Print("progress dialog hidden"); }

	public static void shareWithNativeShareIntent(string body, string subject, string chooserTitle, string fileUri)
	{
		Print("share: " + body + " (" + fileUri + ")");
	}

	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton) { Print("web view: " + url); }

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		Print("review prompt: " + title + " | " + message);
	}
}
