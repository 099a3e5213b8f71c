// Stand-ins for the analytics (Flurry), TestFlight and push-notification plugins: every call is printed.
using UnityEngine;

public static class FlurryWrapper
{
	public static void startSession(string apiKey) { Engine.Print("[analytics] session started"); }
	public static void logEvent(string eventName, bool timed) { Engine.Print("[analytics] " + eventName); }
}

public static class TestFlightUnity
{
	public static bool useTestFlight;
}

public class PushNotifications
{
	public static readonly PushNotifications singleton = new PushNotifications();

	public void Register() { Engine.Print("[push] registered for notifications"); }
}
