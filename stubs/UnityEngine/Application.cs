// Stand-in for the Unity engine: Application (scene loading through the host's scene registry, paths,
// platform) and AsyncOperation.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { Android = 11 }

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Progress only jumps from 0 to 1; Unity reports values in between while a scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always Android here, not the device's real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Engine.dataPath; } }
		/// <summary>
		/// Same folder as persistentDataPath, unlike Unity, where the cache folder is a separate
		/// one.
		/// </summary>
		public static string temporaryCachePath { get { return Engine.dataPath; } }
		public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static int levelCount { get { return Engine.SceneNames.Count; } }
		public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static int targetFrameRate { get; set; }
		// Device state; the host may set it.
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { Engine.Print("[app] open URL " + url); }
		// Nothing is drawn: the screenshot is a blank 1x1 PNG, written into persistentDataPath.
		public static void CaptureScreenshot(string filename) { System.IO.File.WriteAllBytes(System.IO.Path.Combine(persistentDataPath, filename), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==")); }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLoad(Engine.SceneName(index), false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(Engine.SceneName(index), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.SceneIndex(levelName) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int index) { return Engine.SceneName(index) != null; }

		public static void Quit() { Engine.Print("[app] quit"); Engine.quitRequested = true; }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
