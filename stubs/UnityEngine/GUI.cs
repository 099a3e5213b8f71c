// Stand-in for the Unity engine: GUI (immediate-mode controls; nothing is drawn, what each pass draws is
// recorded in GUI.Drawn) and GUISkin. A control answers a click when the mouse/finger is released inside
// its rect that frame (GUI space: origin top-left), or when the host named its text with ClickText.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		static List<(string kind, Rect rect, string text)> drawing = new List<(string, Rect, string)>();
		static string pendingClick, click;

		public static GUISkin skin { get; set; }

		static GUI() { Engine.ResetHooks += () => { Drawn = new List<(string, Rect, string)>(); pendingClick = null; }; }

		// Host side: the controls drawn by the last completed GUI pass, in drawing order.
		public static List<(string kind, Rect rect, string text)> Drawn { get; private set; } = new List<(string, Rect, string)>();

		// Host side: in the next GUI pass, the first Button/Toggle/SelectionGrid cell with this text answers a click.
		public static void ClickText(string text) => pendingClick = text;

		internal static void BeginPass()
		{
			drawing = new List<(string, Rect, string)>();
			click = pendingClick;
			pendingClick = null;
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
				if (text != click) return false;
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

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			drawing.Add(("Slider", position, value.ToString()));
			return value;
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
