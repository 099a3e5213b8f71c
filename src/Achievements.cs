/*
 * Keeps persistent achievement counters, loading them from SecurePrefs when enabled and writing
 * them back on disable, on pause and on Save. Each counter's property setter checks the new value
 * against one or more tier thresholds. A reached tier is reported complete at once, and every
 * tier's progress percentage is queued in the achievements list. Save flushes that queue to
 * GameCenterWrapper and clears it, while ForceSendAchievements re-reports every counter plus world
 * star totals and flushes the queue to IDPlayGameServices instead. A reset can be requested
 * through a static flag before the component exists and is then applied on the next OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Queue of progress entries waiting to be sent; reportAchievement keeps at most one entry per
    /// identifier, and the queue is emptied after each send.
    /// </summary>
    private List<Achievement> achievements;

    /// <summary>
    /// Counters behind the properties below, each persisted under "Ach" plus its name, except
    /// local_HitSwitch, which is stored as "AchHitSwitch" but exposed as HitSwitchNo.
    /// </summary>
    private int local_ThrownBall;
    private int local_CansKnocked;
    private int local_ToxicCansKnocked;
    private int local_BombHitNo;
    private int local_PowershotsNo;
    private int local_HitSwitch;
    private int local_SpeedyNo;
    private int local_PlatesDestroyed;
    private int local_ExtraBallsCollected;
    private int local_BallsMissed;
    private int local_PropSolidKnocked;
    private int local_PropDestroyed;
    private int local_ObstaclesHit;
    private int local_NinjaHit;

    /// <summary>
    /// Static so a reset can be requested while no instance exists; it stays set until
    /// ResetAchievements runs, either at once from RequestReset or from the next OnEnable.
    /// </summary>
    public static bool resetRequested = false;

    #region Singleton
    /// <summary>
    /// Set by whichever instance ran Awake last; the queue is also created there, so any report
    /// made before Awake would find a null list.
    /// </summary>
    public static Achievements instance = null;
    private void Awake()
    {
        this.achievements = new List<Achievement>();
        instance = this;
    }
    #endregion

    #region Reset
    void OnEnable()
    {
        // A pending reset takes the place of loading, so the stored counts are never read back
        // over the zeroed ones; the can count, which a reset keeps, is still loaded.
        if (resetRequested == true)
        {
            this.local_CansKnocked = SecurePrefs.GetInt("AchCansKnocked", 0);
            ResetAchievements ();
            return;
        }

        // Missing keys load as 0, so on a first run every counter starts at zero.
        this.local_ThrownBall = SecurePrefs.GetInt("AchThrownBall", 0);
        this.local_CansKnocked = SecurePrefs.GetInt("AchCansKnocked", 0);
        this.local_ToxicCansKnocked = SecurePrefs.GetInt("AchToxicCansKnocked", 0);
        this.local_BombHitNo = SecurePrefs.GetInt("AchBombHitNo", 0);
        this.local_PowershotsNo = SecurePrefs.GetInt("AchPowershotsNo", 0);
        this.local_HitSwitch = SecurePrefs.GetInt("AchHitSwitch", 0);
        this.local_SpeedyNo = SecurePrefs.GetInt("AchSpeedyNo", 0);
        this.local_PlatesDestroyed = SecurePrefs.GetInt("AchPlatesDestroyed", 0);
        this.local_ExtraBallsCollected = SecurePrefs.GetInt("AchExtraBallsCollected", 0);
        this.local_BallsMissed = SecurePrefs.GetInt("AchBallsMissed", 0);
        this.local_PropSolidKnocked = SecurePrefs.GetInt("AchPropSolidKnocked", 0);
        this.local_PropDestroyed = SecurePrefs.GetInt("AchPropDestroyed", 0);
        this.local_ObstaclesHit = SecurePrefs.GetInt("AchObstaclesHit", 0);
        this.local_NinjaHit = SecurePrefs.GetInt("AchNinjaHit", 0);
    }

    void OnDisable()
    {
        // Saving here also flushes the progress queue, since Save ends by sending it.
        Save();
    }

    void OnApplicationPause(bool pause)
    {
        // Saves only when pausing, not when resuming; values set after a resume wait for the next
        // pause, disable or explicit Save.
        if (pause)
        {
            this.Save();
        }
    }

    public static void RequestReset()
    {
        resetRequested = true;

        // With no instance yet, the flag stays pending and OnEnable performs the reset instead.
        if (instance != null)
        {
            instance.ResetAchievements();
        }
    }

    [ContextMenu("ResetAchievements")]
    public void ResetAchievements()
    {
        resetRequested = false;

        // Zeroing goes through the setters, so every tier is re-evaluated at 0 and a 0% entry is
        // queued where none exists; nothing reaches SecurePrefs until Save. CansKnocked is left
        // alone, so the can tiers and the stored can count survive a reset.
        this.ThrownBall = 0;
        this.ToxicCansKnocked = 0;
        this.BombHitNo = 0;
        this.PowershotsNo = 0;
        this.HitSwitchNo = 0;
        this.SpeedyNo = 0;
        this.PlatesDestroyed = 0;
        this.ExtraBallsCollected = 0;
        this.BallsMissed = 0;
        this.PropSolidKnocked = 0;
        this.PropDestroyed = 0;
        this.ObstaclesHit = 0;
        this.NinjaHit = 0;
    }
    #endregion

    #region Achievements
    /// <summary>
    /// Each setter stores the value, then checks it against every tier; e.g. ThrownBall = 1500
    /// reports PS4 (limit 1000) complete and queues PS5 at about 15% of 9999. Setters never persist
    /// on their own.
    /// </summary>
    public int ThrownBall
    {
        get { return this.local_ThrownBall; }
        set
        {
            this.local_ThrownBall = value;
            this.reportAchievement("PS4", value, 1000);
            this.reportAchievement("PS5", value, 9999);
        }
    }
    public int CansKnocked
    {
        get { return this.local_CansKnocked; }
        set { 
            this.local_CansKnocked = value;
            this.reportAchievement("S1", value, 100);
            this.reportAchievement("S2", value, 2500);
            this.reportAchievement("S3", value, 10000);
        }
    }
    public int ToxicCansKnocked
    {
        get { return this.local_ToxicCansKnocked; }
        set {             
            this.local_ToxicCansKnocked = value;
            this.reportAchievement("TX1", value, 20);
            this.reportAchievement("TX2", value, 100);
        }
    }
    public int BombHitNo
    {
        get { return this.local_BombHitNo; }
        set {
            this.local_BombHitNo = value;
            this.reportAchievement("D1", value, 10);
            this.reportAchievement("D2", value, 250);
            this.reportAchievement("D3", value, 1000);
        }
    }
    public int PowershotsNo
    {
        get { return this.local_PowershotsNo; }
        set {
            this.local_PowershotsNo = value;
            this.reportAchievement("PS1", value, 50);
            this.reportAchievement("PS2", value, 500);
        }
    }
    public int HitSwitchNo
    {
        get { return this.local_HitSwitch; }
        set {
            this.local_HitSwitch = value;
            this.reportAchievement("B4", value, 100);
        }
    }
    public int SpeedyNo
    {
        get { return this.local_SpeedyNo; }
        set {
            this.local_SpeedyNo = value;
            this.reportAchievement("SG1", value, 50);
            this.reportAchievement("SG2", value, 100);
        }
    }
    public int PlatesDestroyed
    {
        get { return this.local_PlatesDestroyed; }
        set {
            this.local_PlatesDestroyed = value;
            this.reportAchievement("B6", value, 50);
        }
    }
    public int ExtraBallsCollected
    {
        get { return this.local_ExtraBallsCollected; }
        set {
            this.local_ExtraBallsCollected = value;
            this.reportAchievement("E1", value, 50);
            this.reportAchievement("E2", value, 250);
            this.reportAchievement("E3", value, 1000);
        }
    }
    public int BallsMissed
    {
        get { return this.local_BallsMissed; }
        set {    
            this.local_BallsMissed = value;
            this.reportAchievement("M1", value, 100);
        }
    }
    public int PropSolidKnocked
    {
        get { return this.local_PropSolidKnocked; }
        set {
            this.local_PropSolidKnocked = value;
            this.reportAchievement("B3", value, 50);
        }
    }
    public int PropDestroyed
    {
        get { return this.local_PropDestroyed; }
        set {    
            this.local_PropDestroyed = value;
            this.reportAchievement("B1", value, 50);
            this.reportAchievement("B2", value, 200);
        }
    }
    public int ObstaclesHit
    {
        get { return this.local_ObstaclesHit; }
        set {    
            this.local_ObstaclesHit = value;
            this.reportAchievement("PS3", value, 50);
        }
    }
    public int NinjaHit
    {
        get { return this.local_NinjaHit; }
        set {
            this.local_NinjaHit = value;
            this.reportAchievement("B5", value, 200);
        }
    }
    #endregion

    /// <summary>
    /// Writes every counter and copies the can count to GameSettings.instance.statsCansKnocked
    /// before sending, so the stored counts are in place before queued progress goes out.
    /// </summary>
    public void Save()
    {
        SecurePrefs.SetInt("AchThrownBall", this.local_ThrownBall);
        SecurePrefs.SetInt("AchCansKnocked", this.local_CansKnocked);
        SecurePrefs.SetInt("AchToxicCansKnocked", this.local_ToxicCansKnocked);
        SecurePrefs.SetInt("AchBombHitNo", this.local_BombHitNo);
        SecurePrefs.SetInt("AchPowershotsNo", this.local_PowershotsNo);
        SecurePrefs.SetInt("AchHitSwitch", this.local_HitSwitch);
        SecurePrefs.SetInt("AchSpeedyNo", this.local_SpeedyNo);
        SecurePrefs.SetInt("AchPlatesDestroyed", this.local_PlatesDestroyed);
        SecurePrefs.SetInt("AchExtraBallsCollected", this.local_ExtraBallsCollected);
        SecurePrefs.SetInt("AchBallsMissed", this.local_BallsMissed);
        SecurePrefs.SetInt("AchPropSolidKnocked", this.local_PropSolidKnocked);
        SecurePrefs.SetInt("AchPropDestroyed", this.local_PropDestroyed);
        SecurePrefs.SetInt("AchObstaclesHit", this.local_ObstaclesHit);
        SecurePrefs.SetInt("AchNinjaHit", this.local_NinjaHit);

		GameSettings.instance.statsCansKnocked = this.local_CansKnocked;

        this.SendAchievements();
    }

    public void ForceSendAchievements()
    {
        // Clearing first drops earlier progress, so the queue is rebuilt only from the current
        // counters.
        this.achievements.Clear();

        // Assigning each counter to itself runs its setter, which re-reports completed tiers at
        // once and queues progress for the rest.
        this.ThrownBall = this.local_ThrownBall;
        this.CansKnocked = this.local_CansKnocked;
        this.ToxicCansKnocked = this.local_ToxicCansKnocked;
        this.BombHitNo = this.local_BombHitNo;
        this.PowershotsNo = this.local_PowershotsNo;
        this.HitSwitchNo = this.local_HitSwitch;
        this.SpeedyNo = this.local_SpeedyNo;
        this.PlatesDestroyed = this.local_PlatesDestroyed;
        this.ExtraBallsCollected = this.local_ExtraBallsCollected;
        this.BallsMissed = this.local_BallsMissed;
        this.PropSolidKnocked = this.local_PropSolidKnocked;
        this.PropDestroyed = this.local_PropDestroyed;
        this.ObstaclesHit = this.local_ObstaclesHit;
        this.NinjaHit = this.local_NinjaHit;

        // A world earns FP plus its one-based index (index 0 gives FP1) when its levels' stars,
        // each clamped to 0–3, total at least 60; null worlds are skipped. These go out through
        // the completion call, not the queue.
        for (int i = 0; i < GameSettings.instance.worldSettings.Length; i++)
        {
            WorldSettings ws = GameSettings.instance.worldSettings[i];

            if (ws != null)
            {
                int stars = 0;

                foreach (LevelSettings ls in ws.levelSettings)
                {
                    stars += Mathf.Clamp(ls.stars, 0, 3);
                }

                if (stars >= (20 * 3))
                {
                    this.reportAchievement("FP" + (i + 1));
                }
            }
        }

		// Unlike SendAchievements, this path sends queued percentages to IDPlayGameServices, with
		// the game prefix added.
		foreach (Achievement a in this.achievements)
		{
			IDPlayGameServices.singleton.setAchievement(GameSettings.gameIDPrefix + a.identifier, a.percentComplete);
		}

        this.achievements.Clear();
    }

    #region Reportings
    /// <summary>
    /// Overload for visible achievements, which may add a new queue entry.
    /// </summary>
    public void reportAchievement(string identifier, int val, int limit)
    {
        this.reportAchievement(identifier, val, limit, false);
    }
    /// <summary>
    /// Precondition: limit must be nonzero, since it divides val; the setters pass limits of 10 to
    /// 10000. On reaching the limit, any queued entry is removed and completion is sent at once, so
    /// the entry re-added below starts from this call's percentage. Example: val 30, limit 20 sends
    /// completion, queues 150, then sends 101 percent.
    /// </summary>
    public void reportAchievement(string identifier, int val, int limit, bool hidden)
    {
        if (val >= limit)
        {
            int index = -1;
            for (int i = 0; i < this.achievements.Count; i++)
            {
                if (this.achievements[i].identifier == identifier)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                this.achievements.RemoveAt(index);
            }

            this.reportAchievement(identifier);    
        }

        bool found = false;
        float accomplished = (100.0f * val) / limit;

        for (int i = 0; i < this.achievements.Count; i++)
            {
            Achievement a = this.achievements[i];
            if (a.identifier == identifier)
            {
                // Mathf.Max keeps a queued entry from dropping: an entry at 40 stays at 40 when a
                // later call computes 30.
                this.achievements[i].percentComplete = Mathf.Max(a.percentComplete, accomplished);
                found = true;
            }
        }

        // Hidden achievements only update an entry that already exists; they never create one.
        if (found == false && hidden == false)
        {
            Achievement ach = new Achievement();
            ach.identifier = identifier;
            ach.percentComplete = accomplished;
            this.achievements.Add(ach);
        }

        // A completed tier is also sent immediately at 101 percent, besides its queued entry.
        if (accomplished >= 100.0f)
        {
            this.reportAchievement(identifier, 101.0f);
        }
    }

    /// <summary>
    /// Sends each queued percentage through the private overload and then empties the queue, so an
    /// entry goes out once per flush.
    /// </summary>
    public void SendAchievements()
    {
        foreach (Achievement a in this.achievements)
        {
            this.reportAchievement(a.identifier, a.percentComplete);
        }
        this.achievements.Clear();
    }

    /// <summary>
    /// Completion report without a percentage; GameSettings.gameIDPrefix is prepended to form the
    /// full identifier.
    /// </summary>
    public void reportAchievement(string identifier)
    {
        GameCenterWrapper.instance.reportAchievement(GameSettings.gameIDPrefix + identifier);
    }
    private void reportAchievement(string identifier, float percent)
    {
        GameCenterWrapper.instance.reportAchievement(GameSettings.gameIDPrefix + identifier, percent);
    }
    #endregion
}
