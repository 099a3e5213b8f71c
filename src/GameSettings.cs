/*
 * Keeps one persistent settings object for the whole run. The first instance survives scene loads,
 * loads each world's progress into WorldSettings, and derives the star and score totals and the
 * unlocked worlds from them. Level scores and stars go through the selected world and level, and
 * each score or star setter recomputes the totals so unlock checks and reports see current values.
 * Save posts the totals and flushes both the cloud store and PlayerPrefs. Cloud change notices
 * only raise a flag until MergeICloudData reloads the worlds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent settings and progress: the selected world and level, the worlds and their saved
/// progress (WorldSettings), unlocks, the cans bank and the sound, music and cloud switches.
/// </summary>
public class GameSettings : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake and cleared only when that same object is destroyed, so copies loaded
	/// with later scenes never replace it.
	/// </summary>
	public static GameSettings instance;
	public static bool fullVersion = false;
	public static bool useICloud = false;
	public static float dpi = 160.0f;
	public static float aspectRatio = 1.0f;
	public static float musicVolume = 1.0f;
	public static string menuSceneName = "Menu";
	public static string gameIDPrefix = "CK3_";

	public WorldName[] worlds;
	// Playable levels per world, in the order of worlds.
	public int[] levelsNum;
	public int androidFreeWorlds;
	public int androidFreeLevel;
	public int commingSoonWorld;
	public float timeBonus;
	public bool enableTutorials;
	public bool leftHandedPlayer;
	public bool randomClassicLevels;
	public bool customClassicLevels;

	public WorldSettings[] worldSettings;
	public int selectedWorld;
	public int selectedLevel;
	public int unlockedWorld;
	public int totalStars;
	public int totalScore;
	public int statsCansKnocked;
	public bool iapUnlockAll;
	public bool isNewGame;
	public bool iCloudKeysChanged;

	public int maxWorlds { get { return worlds.Length; } }

	private int cansTotal_local;
	/// <summary>
	/// Writes through to the secure prefs on every set. Load fills the backing field directly, so
	/// reading the bank does not write it back.
	/// </summary>
	public int cansTotal {
		get { return cansTotal_local; }
		set {
			cansTotal_local = value;
			PlayerPrefsWrapper.SetIntSecure("cansTotal", value);
		}
	}
	private int ballsLevel_local;
	public int ballsLevel {
		get { return ballsLevel_local; }
		set {
			ballsLevel_local = value;
			PlayerPrefsWrapper.SetIntSecure("ballsLevel", value);
		}
	}

	void Awake() {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
			// Screen.dpi reports 0 when the platform cannot tell, so 160 is used then.
			dpi = Screen.dpi > 0 ? Screen.dpi : 160.0f;
			// The float cast avoids integer division; a 1920 by 1080 screen gives about 1.78.
			aspectRatio = (float)Screen.width / Screen.height;
			useICloud = iCloudPrefsWrapper.CloudEnabled;
			// The handler is removed in OnDestroy. Duplicates are destroyed before they subscribe,
			// so they never hold a subscription.
			iCloudPrefsWrapper.AndroidCloudSlot.keyValueStoreDidChangeEvent += EvCloudKeysChanged;
			Load();
		} else {
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		// Only the kept instance unsubscribes and clears the static; a destroyed duplicate must
		// not null the live instance.
		if(instance == this) {
			iCloudPrefsWrapper.AndroidCloudSlot.keyValueStoreDidChangeEvent -= EvCloudKeysChanged;
			instance = null;
		}
	}

	void EvCloudKeysChanged(ArrayList keys) {
		// Only marks the change; the reload happens in MergeICloudData, which clears the flag.
		iCloudKeysChanged = true;
	}

	/// <summary>
	/// Reads every world's progress and the bank from the secure prefs; unlocked worlds follow
	/// from the stars (or from an unlock-all).
	/// </summary>
	void Load() {
		// Rebuilt with one entry per world, in the order of worlds, so its indexes match worlds
		// and levelsNum.
		worldSettings = new WorldSettings[worlds.Length];
		for(int i = 0; i < worlds.Length; i++) {
			worldSettings[i] = new WorldSettings();
			worldSettings[i].Init(i);
		}
		iapUnlockAll = PlayerPrefsWrapper.GetIntSecure("iapUnlockAll") != 0;
		cansTotal_local = PlayerPrefsWrapper.GetIntSecure("cansTotal");
		ballsLevel_local = PlayerPrefsWrapper.GetIntSecure("ballsLevel");
		statsCansKnocked = PlayerPrefsWrapper.GetIntSecure("AchCansKnocked");
		// Without unlock-all the count starts at zero and CheckWorldUnlocked raises it from the
		// stars. RecalcStats has to run first because that check reads totalStars.
		unlockedWorld = iapUnlockAll ? worlds.Length : 0;
		RecalcStats();
		CheckWorldUnlocked();
	}

	public static string GetLevelSaveName(string world, int level) {
		// The level is padded to two digits: world "W" and level 3 give "W_03", level 12 gives
		// "W_12", and 123 stays "W_123".
		return world + "_" + level.ToString("d2");
	}

	public static bool IsSoundEnabled() {
		// A missing key counts as on; any stored value other than 1 counts as off.
		return PlayerPrefs.GetInt("EnableSound", 1) == 1;
	}

	// MenuOption saves both switches ("Enable" + its type); IsSoundEnabled reads that.
	public void EnableSound(bool on) {
	}

	public void EnableMusic(bool on) {
		// Music plays from the game's AudioSource in a level and from the menu's elsewhere; the
		// cast gives both branches a common type. If the chosen object or its audio is missing,
		// nothing happens.
		Component music = MenuManager.isGame ? (Component)GameStatusSingleplayer.instance : MenuManager.instance;
		if(music && music.audio) {
			if(on) {
				music.audio.Play();
			} else {
				music.audio.Stop();
			}
		}
	}

	public void EnableICloud(bool on) {
		iCloudPrefsWrapper.CloudEnabled = on;
		useICloud = on;
		if(on) {
			// Only switching on merges; switching off leaves the loaded values as they are.
			MergeICloudData();
		}
	}

	/// <summary>
	/// Reloads every world, which merges local and cloud values (the higher one wins).
	/// </summary>
	public void MergeICloudData() {
		// Cleared here, so the flag means changes arrived since the last merge.
		iCloudKeysChanged = false;
		foreach(WorldSettings ws in worldSettings) {
			ws.Reload();
		}
		RecalcStats();
	}

	/// <summary>
	/// Writes the saved data out and posts the totals: score is the classic score in Classic and
	/// Endless, posted to the selected world's board.
	/// </summary>
	public void Save(int score) {
		// Totals are recomputed first so the global board gets the current totalScore.
		RecalcStats();
		if(GameCenterWrapper.instance) {
			// Classic and Endless also post the passed score. Boards are numbered from 1, so world
			// index 0 posts to board 1. The global board gets totalScore in every mode.
			if(GameStatusSingleplayer.gameMode != GameMode.Normal) {
				GameCenterWrapper.instance.reportScore(score, GameStatusSingleplayer.GetBoardName(selectedWorld + 1));
			}
			GameCenterWrapper.instance.reportScore(totalScore, gameIDPrefix + "ScoreGlobal");
		}
		iCloudPrefsWrapper.Save();
		PlayerPrefs.Save();
	}

	public void ResetSave() {
		foreach(WorldSettings ws in worldSettings) {
			ws.Reset();
		}
		// The unlock-all flag is cleared in the prefs and the bank is zeroed through the setters,
		// which also write the prefs. Load then rebuilds every world and recalculates
		// unlockedWorld from the reset data before the prefs are written to disk.
		PlayerPrefsWrapper.SetIntSecure("iapUnlockAll", 0);
		cansTotal = 0;
		ballsLevel = 0;
		Load();
		PlayerPrefs.Save();
	}

	public void UnlockAll() {
		iapUnlockAll = true;
		PlayerPrefsWrapper.SetIntSecure("iapUnlockAll", 1);
		// Every world counts as open at once; Load restores this from the saved flag.
		unlockedWorld = worlds.Length;
	}

	/// <summary>
	/// Opens the level after the selected one.
	/// </summary>
	public void UnlockLevel() {
		WorldSettings ws = worldSettings[selectedWorld];
		// selectedLevel is 0-based. Finishing level 0 of a 20-level world gives 2; finishing level
		// 19 gives 21, capped to 20. The value never goes down.
		int next = Mathf.Min(selectedLevel + 2, levelsNum[selectedWorld]);
		if(ws.unlockedLevel < next) {
			ws.unlockedLevel = next;
		}
	}

	/// <summary>
	/// Opens every world whose stars required the total reaches. Returns the number (1-based) of
	/// the last world opened now, 0 if none.
	/// </summary>
	public int CheckWorldUnlocked() {
		int unlocked = 0;
		// unlockedWorld is both the count of open worlds and the index of the next one to test.
		// With unlockedWorld 1, 40 stars and requirements of 30 and 60 for worlds 1 and 2, world 1
		// opens (count 2, returns 2) and the loop stops at 60. With unlock-all the count is
		// already worlds.Length and 0 is returned.
		while(unlockedWorld < worlds.Length && totalStars >= GetWorldStarsRequired(unlockedWorld)) {
			unlocked = ++unlockedWorld;
		}
		return unlocked;
	}

	/// <summary>
	/// Opens the endless mode of every world with its plate's stars. Returns the index of the last
	/// world opened now, -1 if none.
	/// </summary>
	public int CheckEndlessUnlocked() {
		int unlocked = -1;
		for(int i = 0; i < worldSettings.Length; i++) {
			// Each world opens once; when several open in one call, the highest index is returned.
			if(!worldSettings[i].unlockedEndless && worldSettings[i].GetStars() >= worlds[i].unlockPlate) {
				worldSettings[i].unlockedEndless = true;
				unlocked = i;
			}
		}
		return unlocked;
	}

	public bool IsEndlessUnlocked(int world) {
		// Unlock-all overrides the per-world flag without setting it.
		return iapUnlockAll || worldSettings[world].unlockedEndless;
	}

	public int GetWorldStarsRequired(int world) {
		return worlds[world].unlockWorld;
	}

	public void RecalcStars() {
		totalStars = 0;
		foreach(WorldSettings ws in worldSettings) {
			// Each world recounts its own stars before they are summed.
			ws.RecalcStars();
			totalStars += ws.GetStars();
		}
	}

	public void RecalcStats() {
		// Stars are recalculated too, so RecalcStats alone keeps both totals current.
		RecalcStars();
		totalScore = 0;
		foreach(WorldSettings ws in worldSettings) {
			ws.RecalcScore();
			totalScore += ws.GetScore();
		}
	}

	public int GetSpeedyCount() {
		int count = 0;
		foreach(WorldSettings ws in worldSettings) {
			foreach(LevelSettings ls in ws.levelSettings) {
				if(ls.speedy) {
					count++;
				}
			}
		}
		return count;
	}

	LevelSettings Level(int level) {
		// Level numbers always index into the selected world, never into a world passed in.
		return worldSettings[selectedWorld].levelSettings[level];
	}

	public int GetLevelScore() { return Level(selectedLevel).score; }
	public int GetLevelScore(int level) { return Level(level).score; }
	public int GetLevelStars() { return Level(selectedLevel).stars; }
	public int GetLevelStars(int level) { return Level(level).stars; }
	public int GetPrevLevelStars(int level) { return Level(level).prevStars; }
	public bool GetLevelSpeedy(int level) { return Level(level).speedy; }
	public bool GetPrevLevelSpeedy(int level) { return Level(level).prevSpeedy; }
	/// <summary>
	/// Copying the current value into prev marks it as seen; until then, Get and GetPrev differ by
	/// whatever changed since.
	/// </summary>
	public void ResetPrevLevelStars(int level) { Level(level).prevStars = Level(level).stars; }
	public void ResetPrevLevelSpeedy(int level) { Level(level).prevSpeedy = Level(level).speedy; }
	public void SetLevelSpeedy() { Level(selectedLevel).speedy = true; }

	/// <summary>
	/// The best score and stars of a level only go up; the Debug setters below set any value.
	/// </summary>
	public void SetLevelScore(int score) {
		// Only a strictly higher score is kept; an equal one is ignored and the totals are not
		// recomputed.
		if(score > GetLevelScore()) {
			DebugSetLevelScore(score);
		}
	}

	public void SetLevelStars(int stars) {
		if(stars > GetLevelStars()) {
			DebugSetLevelStars(stars);
		}
	}

	public void DebugSetLevelScore(int score) {
		// Totals are recomputed right after, so unlock checks see the change.
		Level(selectedLevel).score = score;
		RecalcStats();
	}

	public void DebugSetLevelStars(int stars) {
		Level(selectedLevel).stars = stars;
		RecalcStats();
	}

	public void Debug60Stars(int world) {
		foreach(LevelSettings ls in worldSettings[world].levelSettings) {
			ls.stars = 3;
		}
		RecalcStats();
	}

	public void Debug59Stars(int world) {
		Debug60Stars(world);
		// Set after the full-star pass, so the world ends one star short of all threes.
		worldSettings[world].levelSettings[0].stars = 2;
		RecalcStats();
	}

	public void DebugUnlockEndless() {
		foreach(WorldSettings ws in worldSettings) {
			ws.unlockedEndless = true;
		}
	}

	public int GetScoreClassic() { return worldSettings[selectedWorld].scoreClassic; }
	public void SetScoreClassic(int score) { worldSettings[selectedWorld].scoreClassic = score; }
	public int GetUnlockedLevel() { return worldSettings[selectedWorld].unlockedLevel; }
	public int GetCurrentWorldScore() { return worldSettings[selectedWorld].GetScore(); }
	public int GetCurrentWorldScoreClassic() { return worldSettings[selectedWorld].GetScoreClassic(); }
	public int GetWorldScore(int world) { return worldSettings[world].GetScore(); }
	public int GetWorldScoreClassic(int world) { return worldSettings[world].GetScoreClassic(); }
	public int GetWorldStars(int world) { return worldSettings[world].GetStars(); }
	public int GetPrevWorldScore(int world) { return worldSettings[world].GetPrevScore(); }
	public int GetPrevWorldScoreClassic(int world) { return worldSettings[world].GetPrevScoreClassic(); }
	public int GetPrevWorldStars(int world) { return worldSettings[world].GetPrevStars(); }
	public void ResetPrevWorldScore(int world) { worldSettings[world].ResetPrevScore(); }
	public void ResetPrevWorldScoreClassic(int world) { worldSettings[world].ResetPrevScoreClassic(); }
	public void ResetPrevWorldStars(int world) { worldSettings[world].ResetPrevStars(); }
	public bool IsWorldLaunched(int world) { return worldSettings[world].launchedWorld; }
	public void WorldLaunched(int world) { worldSettings[world].launchedWorld = true; }
	public bool IsEndlessLaunched(int world) { return worldSettings[world].launchedEndless; }
	public void EndlessLaunched(int world) { worldSettings[world].launchedEndless = true; }

	public int GetLevelsNum() { return levelsNum[selectedWorld]; }
	public float GetWorldEndlessTimeLimit() { return worlds[selectedWorld].endlessTimeLimit; }
	public string[] GetCustomClassicLevels() { return worlds[selectedWorld].classicLevels; }
	public string GetSelectedWorldName() { return worlds[selectedWorld].sceneName; }
	public string GetWorldName(int world) { return worlds[world].sceneName; }
	public string GetLevelNamePrefix(int world) { return worlds[world].levelName; }
	/// <summary>
	/// The shown name comes from the localization table, not from the scene name.
	/// </summary>
	public string GetFullName(int world) { return LocalizationManager.singleton.GetText(worlds[world].fullNameID); }

	public int GetActiveWorldsNum() {
		int count = 0;
		foreach(WorldName w in worlds) {
			// Only enabled worlds count here, while maxWorlds counts all of them.
			if(w.enabled) {
				count++;
			}
		}
		return count;
	}
}
