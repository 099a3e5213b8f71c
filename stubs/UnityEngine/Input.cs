// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode. The host feeds touches, keys and the
// accelerometer (Feed*/SetAcceleration); BeginFrame applies them at the start of the next frame.
// The first finger is also the mouse (button 0), as on an Android device.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		internal float changed;
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static readonly List<Touch> fingers = new List<Touch>(), fed = new List<Touch>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(),
			fedDown = new HashSet<KeyCode>(), fedUp = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		static bool mouseHeld, mouseDown, mouseUp;

		static Input()
		{
			Engine.ResetHooks += () => {
				fingers.Clear(); fed.Clear(); keys.Clear(); down.Clear(); up.Clear(); fedDown.Clear(); fedUp.Clear();
				current = new Touch[0];
				mouseHeld = mouseDown = mouseUp = false;
				acceleration = new Vector3(0, 0, -1);
			};
		}

		public static Vector3 acceleration { get; private set; } = new Vector3(0, 0, -1);
		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches => (Touch[])current.Clone();
		public static int touchCount => current.Length;
		public static Touch GetTouch(int index) => current[index];
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		// Host side: each call takes effect at the start of the next frame. A finger fed Began stays
		// down (Stationary) until it is fed Moved, Ended or Canceled; feed Began and Ended in different frames.
		public static void FeedTouch(int fingerId, Vector2 position, TouchPhase phase) =>
			fed.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
		public static void FeedKeyDown(KeyCode key) => fedDown.Add(key);
		public static void FeedKeyUp(KeyCode key) => fedUp.Add(key);
		public static void SetAcceleration(Vector3 value) => acceleration = value;

		internal static void BeginFrame()
		{
			float now = Time.realtimeSinceStartup;
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < fingers.Count; i++) {
				Touch t = fingers[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				t.deltaTime = now - t.changed;
				fingers[i] = t;
			}
			foreach (Touch f in fed) {
				Touch t = f;
				int i = fingers.FindIndex(x => x.fingerId == f.fingerId);
				t.changed = now;
				if (i < 0) fingers.Add(t);
				else {
					t.deltaPosition = f.position - fingers[i].position;
					t.deltaTime = now - fingers[i].changed;
					fingers[i] = t;
				}
			}
			fed.Clear();
			current = fingers.ToArray();
			bool held = fingers.Exists(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
			mouseDown = held && !mouseHeld;
			mouseUp = !held && mouseHeld;
			mouseHeld = held;
			if (fingers.Count > 0) mousePosition = fingers[0].position;
			down.Clear();
			up.Clear();
			foreach (KeyCode k in fedDown) if (keys.Add(k)) down.Add(k);
			foreach (KeyCode k in fedUp) if (keys.Remove(k)) up.Add(k);
			fedDown.Clear();
			fedUp.Clear();
		}
	}
}
