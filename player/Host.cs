// The host's side of the player: starts the game as the device does and carries out the player's
// commands (wait, tap, drag, key, answer, show, quit) on the simulated frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
			string rest = string.Join(" ", p.Skip(1));
			switch (p[0])
			{
				case "wait": Engine.Run(Num(p, 1, 1f)); break;
				case "tap": Press(rest, Vector2.zero, 0f); break;
				case "drag": Press(p.Length > 1 ? p[1] : "", new Vector2(Num(p, 2, 0f), Num(p, 3, 0f)), Num(p, 4, 0.3f)); break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(rest, out key)) { Engine.Print("unknown key: " + rest); break; }
					Input.FeedKeyDown(key); Engine.Frame(); Input.FeedKeyUp(key); Engine.Frame();
					break;
				case "answer": if (!EtceteraAndroid.Answer(rest)) Engine.Print("no alert button: " + rest); Engine.Frame(); break;
				case "show": Engine.Print(Show()); break;
				case "quit": quit = true; break;
				default: Engine.Print("unknown command: " + p[0]); break;
			}
		}

		public void Stop() { Engine.Quit(); }

		static float Num(string[] p, int i, float def)
		{
			return p.Length > i ? float.Parse(p[i], CultureInfo.InvariantCulture) : def;
		}

		// Where a world point shows on the screen, through the enabled camera (front first) that renders its layer.
		static Vector3? OnScreen(Vector3 point, int layer)
		{
			foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
			{
				if ((cam.cullingMask & 1 << layer) == 0) continue;
				Vector3 s = cam.WorldToScreenPoint(point);
				if (s.z > 0 && s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height) return s;
			}
			return null;
		}

		// A finger down on the active object NAME's collider centre, moved by (dx, dy) pixels over s seconds,
		// then up; or a click on the GUI button drawn with the text NAME.
		void Press(string name, Vector2 move, float seconds)
		{
			Vector3? at = null;
			foreach (GameObject go in Engine.AllGameObjects)
			{
				Collider c = go.GetComponent<Collider>();
				if (go.name == name && go.activeInHierarchy && c != null && c.enabled && (at = OnScreen(c.bounds.center, go.layer)) != null) break;
			}
			if (at == null)
			{
				if (GUI.Drawn.Exists(d => d.text == name)) { GUI.ClickText(name); Engine.Frame(); }
				else Engine.Print("not on the screen: " + name);
				return;
			}
			Vector2 start = at.Value;
			Input.FeedTouch(0, start, TouchPhase.Began);
			Engine.Frame();
			int steps = Math.Max(1, (int)Math.Round(seconds / Engine.frameDeltaTime));
			if (move != Vector2.zero)
				for (int i = 1; i <= steps; i++) { Input.FeedTouch(0, start + move * ((float)i / steps), TouchPhase.Moved); Engine.Frame(); }
			Input.FeedTouch(0, start + move, TouchPhase.Ended);
			Engine.Frame();
		}

		// What the screen shows: the loaded scenes, the current menu, the texts in view and the GUI drawn.
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.Append("scenes: ").Append(string.Join(", ", Engine.LoadedScenes));
			if (MenuManager.instance && MenuManager.instance.currentMenu) sb.Append("\nmenu: ").Append(MenuManager.instance.currentMenu.name);
			foreach (GameObject go in Engine.AllGameObjects)
			{
				TextMesh t = go.GetComponent<TextMesh>();
				if (t == null || string.IsNullOrEmpty(t.text) || !go.activeInHierarchy || go.renderer && !go.renderer.enabled) continue;
				if (OnScreen(go.transform.position, go.layer) == null) continue;
				string parent = go.transform.parent ? go.transform.parent.name + "/" : "";
				sb.Append("\n  ").Append(parent).Append(go.name).Append(": ").Append(t.text);
			}
			foreach (var d in GUI.Drawn) sb.Append("\n  [").Append(d.kind).Append("] ").Append(d.text);
			return sb.ToString();
		}
	}
}
