// The boot scene (build index 0): the persistent managers the game's code expects at start.
using UnityEngine;

namespace Player
{
	public static class Boot
	{
		public static void Build()
		{
			new GameObject("Boot");
			// GameSettings: 8 worlds of 20 levels and the coming-soon world with 2 (486 stars, 162 speedy);
			// a world opens at 40 stars a world before it, its endless mode at all 60 of its own.
			Kit.Add<GameSettings>(Kit.Obj("GameSettings"), s =>
			{
				s.worlds = new WorldName[9];
				s.levelsNum = new int[9];
				for (int i = 0; i < 9; i++)
				{
					string n = "W" + (i + 1).ToString("d2");
					s.worlds[i] = new WorldName { sceneName = n, levelName = n, fullNameID = "ID_" + n, levelNum = (i + 1).ToString(),
						unlockWorld = 40 * i, unlockPlate = 60, enabled = i < 8 };
					s.levelsNum[i] = i < 8 ? 20 : 2;
				}
				s.androidFreeWorlds = 2;
				s.androidFreeLevel = 1;
				s.commingSoonWorld = 8;
				s.timeBonus = 3000f;
				s.enableTutorials = true;
			});
		}
	}
}
