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
				case "quit": quit = true; break;
				default: Engine.Print("unknown command: " + p[0]); break;
			}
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
