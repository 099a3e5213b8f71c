// The start: the host's part of the Unity player. Registers the scenes, loads the boot scene and runs
// frames, reading commands from a file or standard input (see README).
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string file = null, data = "data";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else file = args[i];
			}
			TextReader input = file != null ? new StreamReader(file) : Console.In;
			var host = new Host(data);
			string line;
			while (!host.Quit && (line = input.ReadLine()) != null)
				host.Command(line);
			host.Stop();
			return 0;
		}
	}
}
