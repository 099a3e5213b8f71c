// The scenes the game loads, built in code (the engine's scene files are not written): the registry
// in build order, index 0 being the boot scene.
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Boot", Boot.Build);
			Engine.RegisterScene(GameSettings.menuSceneName, Menu.Build);
		}
	}
}
