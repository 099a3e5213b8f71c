using System.IO;

public static class TestData
{
	// A fresh data folder: a new player's device.
	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}
}
