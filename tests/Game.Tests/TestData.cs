using System.Globalization;
using System.IO;
using Player;
using UnityEngine;

public static class TestData
{
	// A fresh data folder: a new player's device.
	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A new player's start: boot, the expansion file found, the menu loaded and started; then the commands.
	public static Host Start(params string[] commands) => StartIn(NewFolder(), commands);

	// The same start on the device whose data folder is given (a restart where it is not new).
	public static Host StartIn(string data, params string[] commands)
	{
		var host = new Host(data);
		host.Command("wait 3");
		host.Run(commands);
		return host;
	}

	public static void Run(this Host host, params string[] commands) { foreach (string c in commands) host.Command(c); }

	// From the main menu into level n of the first world.
	public static string[] ToLevel(int n) => new[] { "tap Play", "wait 2", "tap World1", "wait 2", "tap Level" + n, "wait 4" };

	// Drags the ball (the nearest one on the table), in a quarter of a second, to where the target shows; then waits.
	public static void Throw(this Host host, string target, string ball = "Ball", float wait = 2)
	{
		Vector2 from = Host.ScreenPoint(ball).Value, to = Host.ScreenPoint(target).Value;
		host.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} 0.25", ball, to.x - from.x, to.y - from.y),
			"wait " + wait.ToString(CultureInfo.InvariantCulture));
	}

	// A layout's three cans (Can1-3) cleared, a ball at each; then the wait for the level's end.
	public static void ClearLevel(this Host host)
	{
		foreach (string can in new[] { "Can1", "Can2", "Can3" }) host.Throw(can);
		host.Run("wait 8");
	}
}
