/*
 * Holds one world's saved progress and its totals over 20 levels. Init maps the world index to a
 * save key, builds the level entries and calls Reload. Reload reads each level's score and the
 * world's secure prefs into backing fields. When cloud sync is on, it merges each value with the
 * cloud copy, keeping the larger number or any true flag, and writes the winner to the side that
 * lacks it. Property setters write each change through to local prefs and, when enabled, the
 * cloud. The score and star totals stay stale until RecalcScore or RecalcStars runs.
 */
using UnityEngine;
using System;

public class WorldSettings {
	string worldNum;
	string worldNumFormatted;
	
	/// <summary>
	/// Maps world index to save-key number, skipping 5; for example index 5 gives key "6" and
	/// formatted "06". Any index of 11 or more throws.
	/// </summary>
	private static int[] levelSaveIdx = new int[]{0,1,2,3,4,6,7,8,9,10,11};
	/// <summary>
	/// Each persisted property below follows one pattern: the getter reads the backing field, and
	/// the setter updates it, then writes the secure pref and its cloud copy.
	/// </summary>
	public int scoreClassic {
		get { return scoreClassic_local; }
		set {
			scoreClassic_local = value;
			PlayerPrefsWrapper.SetIntSecure("lvlCSc"+worldNum, value);
			if(GameSettings.useICloud) {
				PlayerPrefsWrapper.SetIntSecureCloud("lvlCSc"+worldNum, value);
			}
		}
	}
	public int unlockedLevel {
		get { return unlockedLevel_local; }
		set {
			unlockedLevel_local = value;
			PlayerPrefsWrapper.SetIntSecure("unlockedLevel"+worldNum, value);
			if(GameSettings.useICloud) {
				PlayerPrefsWrapper.SetIntSecureCloud("unlockedLevel"+worldNum, value);
			}
		}
	}
	public bool unlockedEndless {
		get { return unlockedEndless_local; }
		set {
			unlockedEndless_local = value;
			PlayerPrefsWrapper.SetIntSecure("unlockedEndless"+worldNum, value?1:0);
			if(GameSettings.useICloud) {
				PlayerPrefsWrapper.SetIntSecureCloud("unlockedEndless"+worldNum, value?1:0);
			}
		}
	}
	public bool launchedEndless {
		get { return launchedEndless_local; }
		set {
			launchedEndless_local = value;
			PlayerPrefsWrapper.SetIntSecure("launchedEndless"+worldNum, value?1:0);
			if(GameSettings.useICloud) {
				PlayerPrefsWrapper.SetIntSecureCloud("launchedEndless"+worldNum, value?1:0);
			}
		}
	}
	public bool launchedWorld {
		get { return launchedWorld_local; }
		set {
			launchedWorld_local = value;
			PlayerPrefsWrapper.SetIntSecure("launchedWorld"+worldNum, value?1:0);
			if(GameSettings.useICloud) {
				PlayerPrefsWrapper.SetIntSecureCloud("launchedWorld"+worldNum, value?1:0);
			}
		}
	}
	
	/// <summary>
	/// Backing fields let Reload load and merge values without the setters writing back on every
	/// assignment.
	/// </summary>
	private int unlockedLevel_local;
	private bool unlockedEndless_local;
	private int scoreClassic_local;
	private bool launchedEndless_local;
	private bool launchedWorld_local;
	
	/// <summary>
	/// Snapshot totals; comparing them with the current totals shows what changed since the last
	/// ResetPrev call.
	/// </summary>
	private int prevStars;
	private int prevScore;
	private int prevScoreClassic;
	
	public LevelSettings[] levelSettings;
	
	private int score;
	private int stars;

	public void Init(int world_num) {
		worldNum = levelSaveIdx[world_num].ToString();
		worldNumFormatted = String.Format("{0:00}",levelSaveIdx[world_num]);
		
		// The level count is fixed at 20; every loop in this class assumes it.
		levelSettings = new LevelSettings[20];
		for(int i=0; i<20; i++) {
			levelSettings[i] = new LevelSettings();
		}
		Reload();
	}
	
	public void Reload() {
		// Tracks the highest level with a positive saved score, so unlockedLevel can never fall
		// below it.
		int maxLevel = 0;
		for (int lev = 0; lev < 20; lev++) {
			//load
			string saveName = GameSettings.GetLevelSaveName(worldNumFormatted, lev + 1);
			if (levelSettings[lev].LoadScore(saveName) > 0) {
				maxLevel = lev + 1;
			}
		}
		// If levels 1 to 5 have scores but the pref says 3, unlockedLevel becomes 5.
		unlockedLevel_local = Mathf.Max(PlayerPrefsWrapper.GetIntSecure("unlockedLevel"+worldNum, 1), maxLevel);
		unlockedEndless_local = PlayerPrefsWrapper.GetIntSecure("unlockedEndless"+worldNum, 0) != 0;
		scoreClassic_local = PlayerPrefsWrapper.GetIntSecure("lvlCSc"+worldNum, 0);
		launchedEndless_local = PlayerPrefsWrapper.GetIntSecure("launchedEndless"+worldNum, 0) != 0;
		launchedWorld_local = PlayerPrefsWrapper.GetIntSecure("launchedWorld"+worldNum, 0) != 0;
		
		if(GameSettings.useICloud) {
			int unlockedLevel = PlayerPrefsWrapper.GetIntSecureCloud("unlockedLevel"+worldNum, 1);
			bool unlockedEndless = (PlayerPrefsWrapper.GetIntSecureCloud("unlockedEndless"+worldNum, 0) != 0);
			int scoreClassic = PlayerPrefsWrapper.GetIntSecureCloud("lvlCSc"+worldNum, 0);
			bool launchedEndless = (PlayerPrefsWrapper.GetIntSecureCloud("launchedEndless"+worldNum, 0) != 0);
			bool launchedWorld = (PlayerPrefsWrapper.GetIntSecureCloud("launchedWorld"+worldNum, 0) != 0);			
			
			// Numbers merge by maximum: the larger side overwrites the smaller, and equal values
			// cause no write.
			if(unlockedLevel > unlockedLevel_local) {
				unlockedLevel_local = unlockedLevel;
				PlayerPrefsWrapper.SetIntSecure("unlockedLevel"+worldNum, unlockedLevel_local);
			} else if(unlockedLevel < unlockedLevel_local) {
				PlayerPrefsWrapper.SetIntSecureCloud("unlockedLevel"+worldNum, unlockedLevel_local);
			}
			
			// Flags merge by logical OR, so Reload never turns a set flag back off; only Reset
			// does that.
			if(unlockedEndless && !unlockedEndless_local) {
				unlockedEndless_local = true;
				PlayerPrefsWrapper.SetIntSecure("unlockedEndless"+worldNum, 1);
			} else if(!unlockedEndless && unlockedEndless_local) {
				PlayerPrefsWrapper.SetIntSecureCloud("unlockedEndless"+worldNum, 1);
			}
			
			if(scoreClassic > scoreClassic_local) {
				scoreClassic_local = scoreClassic;
				PlayerPrefsWrapper.SetIntSecure("lvlCSc"+worldNum, scoreClassic_local);
			} else if(scoreClassic < scoreClassic_local) {
				PlayerPrefsWrapper.SetIntSecureCloud("lvlCSc"+worldNum, scoreClassic_local);
			}
			
			if(launchedEndless && !launchedEndless_local) {
				launchedEndless_local = true;
				PlayerPrefsWrapper.SetIntSecure("launchedEndless"+worldNum, 1);
			} else if(!launchedEndless && launchedEndless_local) {
				PlayerPrefsWrapper.SetIntSecureCloud("launchedEndless"+worldNum, 1);
			}

			if(launchedWorld && !launchedWorld_local) {
				launchedWorld_local = true;
				PlayerPrefsWrapper.SetIntSecure("launchedWorld"+worldNum, 1);
			} else if(!launchedWorld && launchedWorld_local) {
				PlayerPrefsWrapper.SetIntSecureCloud("launchedWorld"+worldNum, 1);
			}
		}
		// Outside the cloud block, scoreClassic means the property, not the cloud local, so the
		// snapshot takes the merged value.
		prevScoreClassic = scoreClassic;
		prevScore = score;
		prevStars = stars;
	}
	
	/// <summary>
	/// Sums current and previous scores over all levels into the world totals.
	/// </summary>
	public void RecalcScore() {
		int score = 0;
		int prevScore = 0;
		foreach (LevelSettings levelSetting in levelSettings) {
			score += levelSetting.score;
			prevScore += levelSetting.prevScore;
		}
		this.prevScore = prevScore;
		this.score = score;
	}

	public void RecalcStars() {
		int stars = 0;
		int prevStars = 0;
		foreach (LevelSettings levelSetting in levelSettings) {
			// Each level adds 0 to 3 stars, so the world total ranges from 0 to 60.
			stars += Mathf.Clamp(levelSetting.stars, 0, 3);
			prevStars += Mathf.Clamp(levelSetting.prevStars, 0, 3);
		}
		this.stars = stars;
		this.prevStars = prevStars;
	}
	
	public int GetScore() {
		return score;
	}
	
	public int GetScoreClassic()
	{
		return scoreClassic;
	}

	public int GetStars() {
		return stars;
	}

	public int GetPrevScore() {
		return prevScore;
	}
	
	public int GetPrevScoreClassic()
	{
		return prevScoreClassic;
	}

	public int GetPrevStars() {
		return prevStars;
	}
	
	/// <summary>
	/// Assigning through the properties persists the cleared unlock, launch and classic values to
	/// local prefs and the cloud.
	/// </summary>
	public void Reset() {
		score = prevScore = 0;
		// Chained assignment sets prevScoreClassic first, then sets scoreClassic to 0 through its
		// setter, which saves it.
		scoreClassic = prevScoreClassic = 0;
		stars = prevStars = 0;
		
		unlockedLevel = 1;
		unlockedEndless = false;
		launchedEndless = false;
		launchedWorld = false;
		
		for (int i = 0; i < 20; i++) {
			levelSettings[i].Reset();
		}
	}
	
	/// <summary>
	/// Moves the baseline to the current totals at world level and for each level, so later diffs
	/// count from now.
	/// </summary>
	public void ResetPrevScore() {
		prevScore = score;
		for (int i = 0; i < 20; i++) {
			levelSettings[i].prevScore = levelSettings[i].score;
		}
	}
	
	public void ResetPrevScoreClassic()
	{
		prevScoreClassic = scoreClassic;
	}

	public void ResetPrevStars() {
		prevStars = stars;
		for (int i = 0; i < 20; i++) {
			levelSettings[i].prevStars = levelSettings[i].stars;
		}
	}
	
	/// <summary>
	/// Only per-level speedy flags have a baseline; the world keeps no speedy total.
	/// </summary>
	public void ResetPrevSpeedy() {
		for (int i = 0; i < 20; i++) {
			levelSettings[i].prevSpeedy = levelSettings[i].speedy;
		}
	}
}
