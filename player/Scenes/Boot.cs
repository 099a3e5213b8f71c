// The boot scene (build index 0): the persistent managers the game's code expects at start, the
// loader, the splash (Preloader) and the expansion-file check (DownloadObb) that launches the menu.
using System.Collections.Generic;
using UnityEngine;
using static Player.Kit;
using L = LocalizationManager.ELanguageID;

namespace Player
{
	public static class Boot
	{
		public static void Build()
		{
			// GameSettings: 8 worlds of 20 levels and the coming-soon world with 2 (486 stars, 162 speedy);
			// a world opens at 40 stars a world before it, its endless mode at all 60 of its own.
			Kit.Add<GameSettings>(Kit.Obj("GameSettings"), s =>
			{
				s.worlds = new WorldName[WorldScene.Worlds];
				s.levelsNum = new int[WorldScene.Worlds];
				for (int i = 0; i < WorldScene.Worlds; i++)
				{
					string n = WorldScene.SceneName(i);
					s.worlds[i] = new WorldName { sceneName = n, levelName = n, fullNameID = "ID_" + n, levelNum = (i + 1).ToString(),
						unlockWorld = 40 * i, unlockPlate = 60, enabled = i < 8 };
					s.levelsNum[i] = i < 8 ? 20 : 2;
					// The custom classic list (the console's Custom Classic): the world's level scenes.
					s.worlds[i].classicLevels = new string[s.levelsNum[i]];
					for (int l = 0; l < s.levelsNum[i]; l++) s.worlds[i].classicLevels[l] = n + "_" + (l + 1).ToString("d2");
				}
				s.androidFreeWorlds = 2;
				s.androidFreeLevel = 1;
				s.commingSoonWorld = 8;
				s.timeBonus = 3000f;
				s.enableTutorials = true;
			});
			var managers = Obj("Managers");
			// Services of the Android build, made by ManagersLoader.
			var android = Prefab("AndroidServices");
			Add<IDPlayGameServices>(android);
			Add<IDGoogleIABEventListener>(android);
			Add<ReklamyManaga>(android);
			Add<ManagersLoader>(managers, m => { m.platformSpecificAndroid = new[] { android }; m.platformSpecificDir = managers; });
			Add<LocalizationManager>(Obj("LocalizationManager", managers), Localization);
			Add<AudioManager>(Obj("AudioManager", managers));
			Add<Achievements>(Obj("Achievements", managers));
			Add<GameCenterWrapper>(Obj("GameCenterWrapper", managers));
			Add<DebugConsole>(Obj("DebugConsole", managers));
			Add<Loader>(Obj("Loader"));
			Add<Preloader>(Obj("Preloader"));
			Add<DownloadObb>(Obj("DownloadObb"));
		}

		// English and Polish, with the text table of src/Resources/Localization.txt: one row a line, the
		// columns (ID, notes, then one a language in ELanguageID order) split by tabs; the first row names them.
		static void Localization(LocalizationManager l)
		{
			l.m_SupportedLanguagesAndroid = new[] { L.ENGLISH, L.POLISH };
			l._LanguagesData = new LocalizationManager.LanguageData[3];
			for (int i = 0; i < 3; i++) l._LanguagesData[i] = new LocalizationManager.LanguageData { _LanguageID = (L)i, _defaultFont = true, _CharactersList = "" };
			var rows = new List<LocalizationManager.Row>();
			foreach (string line in ((TextAsset)Resources.Load("Localization", typeof(TextAsset))).text.Split('\n'))
				if (line.Trim().Length > 0) rows.Add(new LocalizationManager.Row { _Columns = line.TrimEnd('\r').Split('\t') });
			l._Text = rows.ToArray();
			// The localized pictures: a texture a language, by the language's number (none for NOTES).
			l._TextureText = new[] { new LocalizationManager.TextureRow { _TextID = "ID_T_LOGO", _Columns = new Texture[] { null, new Texture2D(1, 1) { name = "Logo_EN" }, new Texture2D(1, 1) { name = "Logo_PL" } } } };
		}
	}
}
