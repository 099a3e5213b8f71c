// The boot scene (build index 0): the persistent managers the game's code expects at start.
using UnityEngine;

namespace Player
{
	public static class Boot
	{
		public static void Build()
		{
			new GameObject("Boot");
		}
	}
}
