// Stand-in for the Unity engine: Time, simulated in fixed frame steps (never the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		static float scaledTime, unscaledTime, frameDelta;
		internal static float fixedTime, levelLoadTime;
		internal static bool inFixed;
		static int frames;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.333f;
		public static float time { get { return inFixed ? fixedTime : scaledTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// This is the last frame's delta unsmoothed; Unity's smoothDeltaTime averages over frames.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
		public static int frameCount { get { return frames; } }

		internal static void Reset()
		{
			scaledTime = unscaledTime = frameDelta = fixedTime = levelLoadTime = 0f;
			inFixed = false; frames = 0; timeScale = 1f; fixedDeltaTime = 0.02f;
		}
		internal static void Advance(float dt)
		{
			frames++;
			unscaledTime += dt;
			frameDelta = dt * timeScale;
			scaledTime += frameDelta;
		}
	}
}
