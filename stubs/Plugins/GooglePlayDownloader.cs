// Stand-in for the Google Play expansion-file (OBB) downloader: the device is Android, the expansion folder is
// `obb` in the data folder, and the licence server that a download needs always refuses.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string Package = "com.example.game";
	const int Version = 1;

	public static bool RunningOnAndroid() { return true; }

	public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }

	// The main expansion file's name; an install from the store lays it in GetExpansionFilePath().
	public static string MainOBBFileName() { return "main." + Version + "." + Package + ".obb"; }

	static string Present(string path) { return File.Exists(path) ? path : null; }

	public static string GetMainOBBPath(string expansionFilePath) { return Present(Path.Combine(expansionFilePath, MainOBBFileName())); }

	public static string GetPatchOBBPath(string expansionFilePath) { return Present(Path.Combine(expansionFilePath, "patch." + Version + "." + Package + ".obb")); }

	public static void FetchOBB()
	{
		Engine.Print("[obb] licence check: refused by the licence server; nothing downloaded");
	}
}
