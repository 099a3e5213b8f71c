// Stand-in for the ad network SDK behind the game's ad manager (ReklamyManaga): an interstitial loads at once,
// shows and closes; the banner shows and hides. All printed.
using System;
using UnityEngine;

public static class AdNetwork
{
	public static Action interstitialLoadedEvent;
	public static Action<bool> interstitialVisibleEvent;

	public static void requestInterstitial()
	{
		Engine.Print("[ads] interstitial loaded");
		interstitialLoadedEvent?.Invoke();
	}

	public static void showInterstitial(string place)
	{
		Engine.Print("[ads] interstitial shown (" + place + ")");
		interstitialVisibleEvent?.Invoke(true);
		Engine.Print("[ads] interstitial closed");
		interstitialVisibleEvent?.Invoke(false);
	}

	public static void showBanner(bool show) { Engine.Print("[ads] banner " + (show ? "shown" : "hidden")); }
}
