// Stand-in for the Unity engine: GUI (immediate-mode controls; nothing is drawn, what each pass draws is
// recorded in GUI.Drawn) and GUISkin. A control answers a click when the mouse/finger is released inside
// its rect that frame (GUI space: origin top-left), or when the host named its text with ClickText. A
// slider follows the mouse pressed on it, as Unity's does.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		static List<(string kind, Rect rect, string text)> drawing = new List<(string, Rect, string)>();
		static string pendingClick, click;
		static int pendingNth, nth, sliders, hotSlider = -1;

		public static GUISkin skin { get; set; }

		static GUI() { Engine.ResetHooks += () => { Drawn = new List<(string, Rect, string)>(); pendingClick = null; hotSlider = -1; }; }

		// Host side: the controls drawn by the last completed GUI pass, in drawing order.
		public static List<(string kind, Rect rect, string text)> Drawn { get; private set; } = new List<(string, Rect, string)>();

		// Host side: in the next GUI pass, the nth (first by default) Button/Toggle/SelectionGrid cell with this
		// text answers a click.
		public static void ClickText(string text, int n = 1) { pendingClick = text; pendingNth = n; }

		internal static void BeginPass()
		{
			drawing = new List<(string, Rect, string)>();
			click = pendingClick;
			nth = pendingNth;
			pendingClick = null;
			sliders = 0;
			// A new press lets go of the slider held before; the one under it takes the mouse.
			if (Input.GetMouseButtonDown(0)) hotSlider = -1;
		}

		internal static void EndPass()
		{
			Drawn = drawing;
			click = null;
		}

		static bool Clicked(string kind, Rect r, string text)
		{
			drawing.Add((kind, r, text));
			if (click != null) {
				if (text != click || --nth > 0) return false;
				click = null;
				return true;
			}
			if (!Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			float y = Screen.height - m.y;
			return m.x >= r.x && m.x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}

		public static void Label(Rect position, string text) => drawing.Add(("Label", position, text));
		public static void Box(Rect position, string text) => drawing.Add(("Box", position, text));
		public static bool Button(Rect position, string text) => Clicked("Button", position, text);
		public static bool Toggle(Rect position, bool value, string text) => Clicked("Toggle", position, text) != value;

		// Pressed on its track, the thumb (no width here) jumps to the mouse; then, until the release, the value
		// follows the mouse's x, within the range.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			int id = sliders++;
			drawing.Add(("Slider", position, value.ToString()));
			Vector3 m = Input.mousePosition;
			if (Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y))) hotSlider = id;
			if (hotSlider != id || !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) return value;
			float v = leftValue + (m.x - position.x) / position.width * (rightValue - leftValue);
			return Mathf.Clamp(v, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			int shown = selected;
			// The selected cell is drawn pressed: recorded as "Grid*".
			for (int i = 0; i < texts.Length; i++)
				if (Clicked(i == shown ? "Grid*" : "Grid", new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h), texts[i])) selected = i;
			return selected;
		}
	}
}
