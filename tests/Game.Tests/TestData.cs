using System.IO;
using Player;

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
	public static Host Start(params string[] commands)
	{
		var host = new Host(NewFolder());
		host.Command("wait 3");
		foreach (string c in commands) host.Command(c);
		return host;
	}
}
