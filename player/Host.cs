// The host's side of the player: starts the game as the device does and carries out the player's
// commands (wait, show, quit) on the simulated frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Player
{
	public class Host
	{
		public bool Quit { get { return quit || Engine.quitRequested; } }
		bool quit;

		public Host(string dataFolder)
		{
			Engine.Reset(dataFolder);
			// As an install from the store does: the main expansion file in the expansion folder.
			string obb = GooglePlayDownloader.GetExpansionFilePath();
			System.IO.Directory.CreateDirectory(obb);
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(obb, GooglePlayDownloader.MainOBBFileName()), new byte[0]);
			Scenes.Register();
			Engine.LoadLevel(0);
		}

		public void Command(string line)
		{
			string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0 || p[0].StartsWith("#")) return;
			Engine.Print("> " + line.Trim());
			switch (p[0])
			{
				case "wait": Engine.Run(Num(p, 1, 1f)); break;
				case "show": Engine.Print(Show()); break;
				case "tap": Tap(Arg(p)); break;
				case "drag": Drag(string.Join(" ", p, 1, p.Length - 4), Num(p, p.Length - 3, 0f), Num(p, p.Length - 2, 0f), Num(p, p.Length - 1, 0.2f)); break;
				case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), p[1])); break;
				case "answer": if (!EtceteraAndroid.Answer(Arg(p))) Engine.Print("no alert with the button " + Arg(p)); break;
				case "tilt": Input.SetAcceleration(new Vector3(Num(p, 1, 0f), Num(p, 2, 0f), Num(p, 3, -1f))); break;
				case "pinch": Pinch(Num(p, 1, 0f), Num(p, 2, 0.5f)); break;
				case "look": Engine.Print(Look(Arg(p))); break;
				case "quit": quit = true; break;
				default: Engine.Print("unknown command: " + p[0]); break;
			}
		}

		public void Stop() { Engine.Quit(); }

		static string Arg(string[] p) { return string.Join(" ", p, 1, p.Length - 1); }

		// The screen point of an active object: its collider's centre seen through the enabled camera
		// (highest depth first) that renders its layer.
		public static Vector2? ScreenPoint(string name)
		{
			GameObject go = Touched(name);
			Vector3? at = go == null ? null : Seen(go);
			return at == null ? (Vector2?)null : new Vector2(at.Value.x, at.Value.y);
		}

		// The active object NAME (or its clone, or the object at the path NAME) that a touch reaches first:
		// of several, one seen with a collider, then the nearest.
		static GameObject Touched(string name)
		{
			GameObject touched = null;
			Vector3? at = null;
			bool withCollider = false;
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (go.name != name && go.name != name + "(Clone)" || !go.activeInHierarchy) continue;
				Vector3? s = Seen(go);
				if (s != null && (at == null || go.collider != null && !withCollider || (go.collider != null) == withCollider && s.Value.z < at.Value.z))
				{
					at = s;
					touched = go;
					withCollider = go.collider != null;
				}
			}
			return touched ?? GameObject.Find(name);
		}

		static Vector3? Seen(GameObject target)
		{
			Vector3 centre = target.collider != null ? target.collider.bounds.center : target.transform.position;
			Camera cam = null;
			foreach (Camera c in Camera.allCameras)
				if ((c.cullingMask & (1 << target.layer)) != 0 && (cam == null || c.depth > cam.depth)) cam = c;
			return cam == null ? (Vector3?)null : cam.WorldToScreenPoint(centre);
		}

		void Tap(string name)
		{
			// GUI controls are drawn over the scene: one showing NAME takes the tap, the next frame shows its outcome.
			int g = GUI.Drawn.FindIndex(d => d.text.Trim() == name), n = 1, space = name.LastIndexOf(' ');
			// `TEXT N`, where no control shows the whole NAME: the Nth button, toggle or grid cell showing TEXT.
			if (g < 0 && space > 0 && int.TryParse(name.Substring(space + 1), out n) && n > 0)
			{
				string text = name.Substring(0, space);
				var pressable = GUI.Drawn.FindAll(d => d.text.Trim() == text && (d.kind == "Button" || d.kind == "Toggle" || d.kind.StartsWith("Grid")));
				if (pressable.Count >= n) { GUI.ClickText(pressable[n - 1].text, n); Engine.Frame(); Engine.Frame(); return; }
			}
			if (g >= 0) { GUI.ClickText(GUI.Drawn[g].text); Engine.Frame(); Engine.Frame(); return; }
			Vector2? at = ScreenPoint(name);
			if (at == null) { Engine.Print("nothing to tap: " + name); return; }
			Input.FeedTouch(0, at.Value, TouchPhase.Began);
			Engine.Frame();
			Input.FeedTouch(0, at.Value, TouchPhase.Ended);
			Engine.Frame();
		}

		// A GUI slider, named `Slider` or `Slider N` (the Nth drawn): the middle of its track on the screen.
		static Vector2? SliderPoint(string name)
		{
			int n = 1;
			var sliders = GUI.Drawn.FindAll(d => d.kind == "Slider");
			if (name != "Slider" && !(name.StartsWith("Slider ") && int.TryParse(name.Substring(7), out n)) || n < 1 || n > sliders.Count) return null;
			Rect r = sliders[n - 1].rect;
			return new Vector2(r.x + r.width / 2, Screen.height - (r.y + r.height / 2));
		}

		void Drag(string name, float dx, float dy, float seconds)
		{
			Vector2? at = SliderPoint(name) ?? ScreenPoint(name);
			if (at == null) { Engine.Print("nothing to drag: " + name); return; }
			Input.FeedTouch(0, at.Value, TouchPhase.Began);
			Engine.Frame();
			int steps = Math.Max(1, (int)Math.Round(seconds / Engine.frameDeltaTime));
			for (int i = 1; i <= steps; i++)
			{
				Input.FeedTouch(0, at.Value + new Vector2(dx, dy) * ((float)i / steps), TouchPhase.Moved);
				Engine.Frame();
			}
			Input.FeedTouch(0, at.Value + new Vector2(dx, dy), TouchPhase.Ended);
			Engine.Frame();
		}

		void Key(KeyCode key)
		{
			Input.FeedKeyDown(key);
			Engine.Frame();
			Input.FeedKeyUp(key);
			Engine.Frame();
		}

		static float Num(string[] p, int i, float def)
		{
			return p.Length > i ? float.Parse(p[i], CultureInfo.InvariantCulture) : def;
		}

		// What the screen shows: the loaded scenes and the active objects.
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.Append("scenes: ").Append(string.Join(", ", Engine.LoadedScenes)).Append('\n');
			var roots = new List<string>();
			foreach (GameObject go in Engine.AllGameObjects)
				if (go.transform.parent == null && go.activeInHierarchy) roots.Add(go.name);
			sb.Append("objects: ").Append(string.Join(", ", roots));
			if (MenuManager.instance != null && MenuManager.instance.currentMenu != null)
				sb.Append("\nmenu: ").Append(MenuManager.instance.currentMenu.name);
			var sounds = new List<string>();
			foreach (GameObject go in Engine.AllGameObjects)
				if (go.audio != null && go.audio.isPlaying) sounds.Add(go.name);
			if (sounds.Count > 0) sb.Append("\nsounds: ").Append(string.Join(", ", sounds));
			foreach (GameObject go in Engine.AllGameObjects)
			{
				TextMesh text = go.GetComponent<TextMesh>();
				if (text == null || string.IsNullOrEmpty(text.text) || !go.activeInHierarchy || (go.renderer != null && !go.renderer.enabled)) continue;
				sb.Append("\n  ").Append(go.name).Append(": ").Append(text.text.Replace("\n", " / "));
			}
			foreach (var d in GUI.Drawn) sb.Append("\n  [").Append(d.kind).Append("] ").Append(d.text);
			return sb.ToString();
		}

		// Two fingers about the screen's centre, side by side 400 pixels apart, move apart by D pixels
		// (together where D is negative) over S seconds, then lift.
		void Pinch(float d, float seconds)
		{
			Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			int steps = Math.Max(1, (int)Math.Round(seconds / Engine.frameDeltaTime));
			for (int i = 0; i <= steps + 1; i++)
			{
				Vector2 half = new Vector2((400 + d * Math.Min(i, steps) / steps) / 2, 0);
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
				Input.FeedTouch(0, centre - half, phase);
				Input.FeedTouch(1, centre + half, phase);
				Engine.Frame();
			}
		}

		// An object's place and what it shows: its world position and rotation, whether it is active, its
		// renderer and texture, its collider.
		public static string Look(string name)
		{
			GameObject go = Touched(name);
			foreach (GameObject g in Engine.AllGameObjects)
				if (go == null && g.name == name) go = g;
			if (go == null) return "no object " + name;
			Func<Vector3, string> v = a => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", a.x, a.y, a.z);
			var sb = new StringBuilder(name).Append(go.activeInHierarchy ? ": active" : ": inactive");
			sb.Append(", position ").Append(v(go.transform.position)).Append(", rotation ").Append(v(go.transform.rotation.eulerAngles));
			Vector3? seen = go.activeInHierarchy ? Seen(go) : null;
			if (seen != null && seen.Value.z > 0) sb.Append(string.Format(CultureInfo.InvariantCulture, ", on the screen at ({0:0}, {1:0})", seen.Value.x, seen.Value.y));
			if (go.renderer != null)
			{
				Texture t = go.renderer.sharedMaterial.mainTexture;
				sb.Append(go.renderer.enabled ? ", renderer on" : ", renderer off");
				if (t != null) sb.Append(", texture ").Append(t.name).Append(' ').Append(t.width).Append('x').Append(t.height);
			}
			if (go.collider != null) sb.Append(go.collider.enabled ? ", collider on" : ", collider off");
			return sb.ToString();
		}
	}
}
