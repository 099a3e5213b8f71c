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
			Engine.RegisterScene("Loading", LoadingScene.Build);
			Engine.RegisterScene("GUI", GuiScene.Build);
			for (int w = 0; w < WorldScene.Worlds; w++)
			{
				Engine.RegisterScene(WorldScene.SceneName(w), WorldScene.Build);
				for (int l = 1; l <= WorldScene.Levels; l++)
				{
					int level = l;
					Engine.RegisterScene(WorldScene.SceneName(w) + "_" + l.ToString("d2"), () => LevelScene.Build(level));
				}
			}
		}
	}
}
