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
				case "tap": if (!Drag(p[1], 0, 0, 0)) { GUI.ClickText(line.Trim().Substring(4).Trim()); Engine.Frame(); } break;
				case "drag": if (!Drag(p[1], Num(p, 2, 0), Num(p, 3, 0), Num(p, 4, 0.3f))) Engine.Print("no " + p[1]); break;
				case "quit": quit = true; break;
				default: Engine.Print("unknown command: " + p[0]); break;
			}
		}

		// A finger on the active object's collider centre, seen through the enabled camera (highest depth) that
		// renders its layer; moved by dx, dy pixels over s seconds, one step a frame, then lifted.
		static bool Drag(string name, float dx, float dy, float s)
		{
			Vector3 p = Vector3.zero;
			if (!OnScreen(name, ref p)) return false;
			Vector2 from = new Vector2(p.x, p.y), by = new Vector2(dx, dy);
			Input.FeedTouch(0, from, TouchPhase.Began);
			Engine.Frame();
			int steps = (int)Math.Round(s / Engine.frameDeltaTime);
			for (int i = 1; i <= steps; i++) { Input.FeedTouch(0, from + by * ((float)i / steps), TouchPhase.Moved); Engine.Frame(); }
			Input.FeedTouch(0, from + by, TouchPhase.Ended);
			Engine.Frame();
			return true;
		}

		// Where the active object NAME (or its clone) shows on screen: its collider's centre seen through the
		// enabled camera (highest depth) that renders its layer; of several, the nearest, as a touch finds it.
		public static bool OnScreen(string name, ref Vector3 at)
		{
			bool found = false;
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (go.name != name && go.name != name + "(Clone)" || !go.activeInHierarchy) continue;
				Camera cam = null;
				foreach (Camera c in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & 1 << go.layer) != 0 && (!cam || c.depth > cam.depth)) cam = c;
				Collider col = go.GetComponent<Collider>();
				Vector3 p = cam ? cam.WorldToScreenPoint(col ? col.bounds.center : go.transform.position) : Vector3.zero;
				if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height && (!found || p.z < at.z)) { at = p; found = true; }
			}
			return found;
		}

		public void Stop() { Engine.Quit(); }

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
			return sb.ToString();
		}
	}
}
