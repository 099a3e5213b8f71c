/*
 * Runs one single-player session as a scene-wide singleton. It holds the ball count, the count of
 * standing required cans, the score and multiplier, the pause state and the time scale, and it
 * decides when a level ends. Dynamic objects report in through RegisterObject and
 * UnregisterObject. When the last required can falls, the balls' scores pop and CheckComplete is
 * scheduled; it sets isComplete and a timeout, and Update then invokes LevelComplete or
 * LevelFailed. Classic and Endless score by the multiplier-weighted can total cansClassic, while
 * other modes use scoreTarget from AddScore. Each level runs LevelStart, then play, then
 * RestartLevel, which resets state through Cleanup and asks LevelSpawner to load the next level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameStatusSingleplayer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other scripts reach the running session through it,
	/// so it is null between scenes.
	/// </summary>
	public static GameStatusSingleplayer instance = null;

	public CustomTextMesh scoreText;
	public CustomTextMesh scoreTextGlow;
	private float scoreCurrent;
	/// <summary>
	/// Displayed can total, eased toward cansClassic every frame in Update so the on-screen number
	/// counts up instead of jumping.
	/// </summary>
	private float cansCurrent;

	/// <summary>
	/// Score summed by AddScore; GetScore returns it only outside Classic and Endless.
	/// </summary>
	private int scoreTarget;

	/// <summary>
	/// Multiplier applied to each can knocked in Classic and Endless. SetMultiplier only writes
	/// newScoreMultiplier, and RestartLevel(false) copies that value here, so a change earned on
	/// one level takes effect from the next.
	/// </summary>
	[HideInInspector]
	public int scoreMultiplier;

	[HideInInspector]
	public int newScoreMultiplier;

	[HideInInspector]
	public int powershots;

	/// <summary>
	/// Seconds CheckComplete gives the scene to settle before Update may judge a level with cans
	/// still standing.
	/// </summary>
	public float successCheckTimeOut = 3.0f;

	/// <summary>
	/// Number of registered required cans still standing; reaching zero ends the level.
	/// </summary>
	private int cansNo;
	/// <summary>
	/// Running can total for Classic and Endless; each qualifying can adds the current
	/// scoreMultiplier, not 1.
	/// </summary>
	[HideInInspector]
	public int cansClassic;

	/// <summary>
	/// Balls left to throw. It starts at 5 in Classic without ENDless and at 3 otherwise, and it is
	/// decremented per throw by RemoveBall.
	/// </summary>
	private int balls;
	/// <summary>
	/// Upgrade level the current balls were built with. The value -1 makes Update's comparison with
	/// GameSettings fail, so UpgradeBalls runs on the first frame after a reset.
	/// </summary>
	private int ballsLevel;
	/// <summary>
	/// Throws this level; BonusBall subtracts one, and CheckComplete grants a strike only while
	/// this is at most 1.
	/// </summary>
	private int ballsThrown;
	private int obstaclesHit;
	/// <summary>
	/// Required cans counted by the latest unpaused Update scan; PlayFailedSfx reads it to pick the
	/// failure sound.
	/// </summary>
	private int cans;
	private int levelCansKnocked;
	/// <summary>
	/// Realtime stamp taken at LevelStart and again by each LevelEnd, so LevelEnd measures only the
	/// time since the previous mark.
	/// </summary>
	private double realStartTime;
	/// <summary>
	/// Set by CheckComplete; Update counts timeOut down only while this is true.
	/// </summary>
	private bool isComplete;
	private bool isStrike;
	/// <summary>
	/// Latches once Update has scheduled an outcome, so LevelComplete or LevelFailed is invoked
	/// only once per level. It also stops ToxicPenaltyEndless from taking balls.
	/// </summary>
	private bool showStats;
	private bool toxicFail;
	/// <summary>
	/// Set by any toxic can; CheckComplete refuses a strike while it is true, and RestartLevel
	/// clears it.
	/// </summary>
	private bool toxicKnocked;
	/// <summary>
	/// Ensures the new-record banner is shown once per run; it resets only on a full restart.
	/// </summary>
	private bool newRecordDisplayed;
	private bool isEditorPaused;
	private Plane rightPlane;
	private Plane leftPlane;

	/// <summary>
	/// Current pause state; change it through Pause so objects, particles and timing follow.
	/// </summary>
	[HideInInspector]
	public bool paused;
	/// <summary>
	/// Guards FreezeObjects and UnfreezeObjects so each acts only on a real state change.
	/// </summary>
	private bool freezed;
	private float pausedTimeScale;
	private float pauseStartTime;
	/// <summary>
	/// Seconds spent paused since the level start; GameTime subtracts it. Pause sets it by adding
	/// the span between pauseStartTime and the resume.
	/// </summary>
	private float pauseTime;
	/// <summary>
	/// Time.time at LevelStart and again at Cleanup; base for GameTime.
	/// </summary>
	[HideInInspector]
	public float gameStartTime;
	/// <summary>
	/// Stays -1 until the last required can falls, then holds GameTime at that moment. Only the
	/// first fall is recorded.
	/// </summary>
	private float gameEndTime;

	/// <summary>
	/// Results written by CheckUnlocked; -1 means nothing newly unlocked.
	/// </summary>
	[NonSerialized]
	public int unlockedWorld;
	[NonSerialized]
	public int unlockedEndless;
	[NonSerialized]
	public bool unlockedComingSoon;

	[NonSerialized]
	public bool unlockedBuyFull;

	[NonSerialized]
	public int endlessLoop;
	/// <summary>
	/// Seconds left in the loop limit. It counts down each unpaused frame in Classic and is
	/// refilled from GameSettings by ResetEndlessLoop and by a full restart.
	/// </summary>
	[NonSerialized]
	public float endlessLoopTimer;
	/// <summary>
	/// Cleared on a full restart and whenever a level starts with the multiplier below 9.
	/// </summary>
	[NonSerialized]
	public int endlessMaxMultiplierLevels;

	/// <summary>
	/// Seconds left before Update may decide an unfinished level; CheckComplete loads it with
	/// successCheckTimeOut.
	/// </summary>
	private float timeOut;
	/// <summary>
	/// Name of LevelComplete or LevelFailed when its invoke found the game paused. Pause(false)
	/// replays it 0.5 s after resuming; the method reads Length on it, so it must stay non-null.
	/// </summary>
	private string invokeAfterPause;

	/// <summary>
	/// Set when an outcome screen is reached; it blocks UnregisterObject and any unpause until
	/// Cleanup clears it.
	/// </summary>
	[HideInInspector]
	public bool isFinished;
	/// <summary>
	/// Tracks whether the finer physics step is active, so Time.fixedDeltaTime is written only when
	/// the state switches.
	/// </summary>
	private bool intenseUpdate;

	public static bool isRestarting;
	/// <summary>
	/// True from Awake or RestartLevel until LevelStart; UnregisterObject ignores removals during
	/// loading so cleanup doesn't count as play.
	/// </summary>
	public static bool isLoading;
	public static bool isBooletTime;

	public MenuObject guiSuccess;
	public MenuObject guiFailed;
	public MenuObject guiTutorial;
	public MenuObject guiClassic;

	public SpawnPoint ballSpawnPoint;

	public GameObject shootPlane;

	public GameObject shootCamera;

	public Transform startPlatform;

	public GameObject frontBarrier;

	public GameObject upBarrier;

	// DEBUG
	public GameObject debugHitPoint;

	[HideInInspector]
	public Ball selectedBall;

	/// <summary>
	/// World positions captured by SaveBallsPositions; SaveBallsLocalPositions turns them into
	/// camera offsets.
	/// </summary>
	public Vector3[] startBallPositions;

	/// <summary>
	/// Spawn slots used by CreateBalls; its length is the default number of balls placed at the
	/// start.
	/// </summary>
	public Vector3[] startBallLocalPositions;

	public Vector3 ballSpawnForceDir;

	/// <summary>
	/// Parent for spawned balls, created in Awake.
	/// </summary>
	[HideInInspector]
	public Transform ballsDir;

	public bool ballsCameraParent;

	public float ballSpawnForce;

	public CameraFX cameraFX;

	public GameObject defaultScorePopup;

	public GameObject fxPowershotStart;
	public GameObject fxPowershotHit;
	public GameObject fxPowershotEndlessHit;

	public GameObject[] fxStrike;

	public GameObject gameSettingsPrefab;

	public GameObject ballDemo;

	/// <summary>
	/// Indexed by GameSettings.ballsLevel clamped into range, so an out-of-range level uses the
	/// first or last entry.
	/// </summary>
	public ShopItem[] ballUpgrades;

	public ShopItem[] ballPowerups;

	/// <summary>
	/// Templates kept inactive; ShowPlates spawns active copies of them for each level.
	/// </summary>
	public GameObject[] plates;

	/// <summary>
	/// Background particles found under "BKG" in Awake; Pause toggles them and ShowBkgParticles may
	/// deactivate them.
	/// </summary>
	private ParticleEmitter[] particleEmitters;
	private ParticleSystem[] particleSystems;
	/// <summary>
	/// Particles of the current "/Level" object, gathered in LevelStart including inactive
	/// children.
	/// </summary>
	private ParticleEmitter[] levelParticleEmitters;
	private ParticleSystem[] levelParticleSystems;

	[HideInInspector]
	public LevelConfig levelConfig;

	/// <summary>
	/// Unscaled seconds between unpaused frames; it is 0 on paused frames and on the first frame
	/// after a resume.
	/// </summary>
	public static float realtimeDelta;
	/// <summary>
	/// The value -1 marks an application suspension so Update produces a zero delta instead of the
	/// whole gap.
	/// </summary>
	private double prevRealtime;
	public GameObject tutorialThrowArrow;	
	public GameObject tutorialShopArrow;	
	/// <summary>
	/// Countdown until the tutorial throw arrow appears. Infinity waits for LevelStart and -1
	/// disables it.
	/// </summary>
	private float arrowTimer;
	
	/// <summary>
	/// Live registered objects. Removed ones move to unregisteredObjects so freezing still reaches
	/// knocked-over pieces.
	/// </summary>
	private List<DynamicObject> objects;
	private List<DynamicObject> unregisteredObjects;
	/// <summary>
	/// Bullet times currently slowing the game; Update sets Time.timeScale to the lowest scale
	/// among them.
	/// </summary>
	private List<BulletTime> activeBulletTimes;

	public GameObject ballHitFx;
	public GameObject canFloorHitFx;
	public GameObject toxicFailFx;
	public GameObject cameraRainFx;

	public AudioFader rainFader;

	public float floorHeight;

	/// <summary>
	/// Scene flag kept apart from gameMode. It starts with 3 balls instead of 5, reopens the round
	/// when a ball is added, and always ends through LevelFailed.
	/// </summary>
	public bool ENDless;

	public AnimationCurve flightTimeScale;
	public AnimationCurve throwForceMult;
	public AnimationCurve defaultBulletTime;

	public CustomAudioSourceData canCollisionAudio;
	public CustomAudioSourceData canHitAudio;
	public CustomAudioSourceData ballHitAudio;
	public CustomAudioSourceData ballHitMetalAudio;
	public CustomAudioSourceData ballThrowAudio;

	public AudioClip bulletTimeOnClip;
	public AudioClip bulletTimeOffClip;

	private AudioSource audienceAudioSource;

	public CustomAudioSourceData audienceStartGameAudio;
	public AudioClip audienceStartGameBase;

	public CustomAudioSourceData audienceSuccessAudio;
	public AudioClip audienceSuccessBase;

	public CustomAudioSourceData audienceSuccessLastCanAudio;
	public AudioClip audienceSuccessLastCanBase;

	public CustomAudioSourceData audienceThrowFailedAudio;
	public AudioClip audienceThrowFailedBase;

	public CustomAudioSourceData audienceFailedAudio;
	public AudioClip audienceFailedBase;

	public CustomAudioSourceData audienceFailedMissedAudio;
	public AudioClip audienceFailedMissedBase;

	/// <summary>
	/// Static, so the mode survives scene reloads and is read before any instance exists.
	/// </summary>
	public static GameMode gameMode;
	public static int endlessLevel;

	/// <summary>
	/// Resets every static and per-session field for a fresh scene, builds the ball holder, and
	/// prepares the audio sources. It reads GameSettings.instance directly, so GameSettings must
	/// exist before this runs.
	/// </summary>
	private void Awake()
	{
		if(audio)
		{
			// Music is on unless the "EnableMusic" preference is stored as something other than 1.
			if(PlayerPrefs.GetInt("EnableMusic", 1) == 1)
			{
				var csa = GetComponent<CustomAudioSource>();
				if(audio.clip)
				{
					audio.Play();
				}
				else if(csa)
				{
					csa.Play();
				}
				audio.Play();
			}
			else
			{
				audio.Stop();
			}
		}

		// Touch ids currently held by balls; a new list per scene drops ids from the previous
		// scene.
		Ball.fingers = new List<int>();

		endlessLevel = 0;

		MenuManager.freezedIngameGui = false;

		isLoading = true;

		toxicFail = false;
		toxicKnocked = false;

		unlockedWorld = -1;
		unlockedEndless = -1;
		unlockedComingSoon = false;
		unlockedBuyFull = false;

		powershots = 0;

		endlessLoop = 0;
		endlessMaxMultiplierLevels = 0;

		// Removes balls left over in the scene so that only CreateBalls places the starting set.
		GameObject[] go = GameObject.FindGameObjectsWithTag("ball");
		foreach(GameObject o in go)
		{
			Destroy(o);
		}

        GameObject bkg = GameObject.Find("BKG");
        if(bkg)
        {
			particleEmitters = bkg.GetComponentsInChildren<ParticleEmitter>();
			particleSystems = bkg.GetComponentsInChildren<ParticleSystem>();
        }

        Time.timeScale = 1.0f;

        if(gameMode == GameMode.Classic && !ENDless)
        {
            balls = 5;
        }
        else
        {
            balls = 3;
        }

		// The holder is first zeroed under the main camera so it takes the camera's pose. Clearing
		// the parent keeps that world pose, so a detached holder still starts at the camera but no
		// longer follows it.
		GameObject ballsDir_go = new GameObject("balls");
		ballsDir = ballsDir_go.transform;
		ballsDir.parent = Camera.main.transform;
		ballsDir.localPosition = Vector3.zero;
		ballsDir.localScale = Vector3.one;
		ballsDir.localRotation = Quaternion.identity;
		if(!ballsCameraParent)
		{
			ballsDir.parent = null;
		}

		instance = this;
		showStats = false;
		isFinished = false;

		isBooletTime = false;

		newRecordDisplayed = false;

		cansNo = 0;
        levelCansKnocked = 0;
        cansClassic = 0;

		scoreCurrent = scoreTarget = 0;
		cansCurrent = 0;
		newScoreMultiplier = scoreMultiplier = 1;
		ballsLevel = -1;
		ballsThrown = 0;
		obstaclesHit = 0;
		timeOut = 0;
		objects = new List<DynamicObject>();
		unregisteredObjects = new List<DynamicObject>();
		activeBulletTimes = new List<BulletTime>();
		invokeAfterPause = string.Empty;
		pauseTime = 0;
		pauseStartTime = 0;
		prevRealtime = Time.realtimeSinceStartup;
		realtimeDelta = 0.0f;

		endlessLoopTimer = GameSettings.instance.GetWorldEndlessTimeLimit();

		// Templates stay hidden; only the copies made by ShowPlates are visible.
		foreach(var plate in plates)
		{
			plate.SetActive(false);
		}

		canCollisionAudio.Init(null);
		canHitAudio.Init(null);
		ballHitAudio.Init(null);
		ballHitMetalAudio.Init(null);
		ballThrowAudio.Init(null);

		// A second source plays the audience add-on layers, so they can overlap the base clips
		// played on this object's own source.
		GameObject audienceGO = new GameObject("audience_addon");
		audienceGO.transform.parent = transform;
		audienceAudioSource = audienceGO.AddComponent<AudioSource>();
		audienceAudioSource.audio.playOnAwake = false;

		audienceStartGameAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceStartGameBase);

		audienceSuccessAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceSuccessBase);

		audienceSuccessLastCanAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceSuccessLastCanBase);

		audienceThrowFailedAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceThrowFailedBase);

		audienceFailedAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceFailedBase);

		audienceFailedMissedAudio.Init(audienceAudioSource.audio);
		AudioManager.LoadSFX(ref audienceFailedMissedBase);

		AudioManager.LoadSFX(ref bulletTimeOnClip);
		AudioManager.LoadSFX(ref bulletTimeOffClip);
	}

	/// <summary>
	/// When the game starts in Normal mode on world 0, level 0, arrowTimer is set to Infinity,
	/// which stays positive after any finite subtraction. The arrow therefore waits until
	/// LevelStart sets the timer to 4 seconds.
	/// </summary>
	void Start()
	{
		gameEndTime = -1;
		if(GameSettings.instance)
		{
			cansCurrent = 0;
		}

		ShowPlates();
		ShowBkgParticles();

		if(gameMode == GameMode.Normal && GameSettings.instance.selectedLevel == 0 && GameSettings.instance.selectedWorld == 0)
		{
			arrowTimer = Mathf.Infinity;
			var arr = (GameObject)Instantiate(tutorialThrowArrow);
			arr.SetActive(false);
		}
		else
		{
			arrowTimer = -1;
		}
	}

	/// <summary>
	/// Cancels pending CheckComplete or outcome invokes so none runs on a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
		instance = null;
	}

	public Vector3 FixScoresPosition(Vector3 point)
	{
		return point;
	}

	public void TargetHit(int hit)
	{
	}

	/// <summary>
	/// The registered flag makes repeat calls harmless. Each required can raises cansNo and reopens
	/// the level by clearing isComplete and timeOut.
	/// </summary>
	public void RegisterObject(DynamicObject go)
	{
		if(!go.registered)
		{
			objects.Add(go);
			go.registered = true;

			if(go.type == DynamicObjectType.Can)
			{
				var pc = (Puszka)go;
				if(pc.isRequired)
				{
					cansNo ++;
					isComplete = false;
					timeOut = 0;
				}
			} 

			// A ball that registers when no required cans remain pops its score after 1 s and
			// extends the timeout by 1 s. In Endless it instead reopens the round.
			if(go.type == DynamicObjectType.Ball && cansNo <= 0)
			{
				Ball b = (Ball)go;
				b.PopupScore(1);
				timeOut += 1;

				if(gameMode == GameMode.Endless)
				{
					isComplete = false;
					timeOut = 0;
				}
			}
		}
	}

	/// <summary>
	/// Handles an object leaving play. It updates achievement counters, moves the object to
	/// unregisteredObjects, scores cans, and when the last required can goes it pops every
	/// registered ball's score and schedules CheckComplete. Calls made while loading, after the
	/// finish, or without a MenuManager are ignored.
	/// </summary>
	public void UnregisterObject(DynamicObject go)
	{
		if(isLoading || isFinished || !MenuManager.instance)
		{
			return;
		}

		if(go.registered)
		{
			if(go.type == DynamicObjectType.Can)
			{
				Achievements.instance.CansKnocked ++;
                
                levelCansKnocked ++;
			}
			else if(go.type == DynamicObjectType.Ball)
			{
				Ball b = (Ball)go;
				if(b.missed)
				{
					Achievements.instance.BallsMissed ++;
				}
			}
			else if(go.type == DynamicObjectType.Toxic)
			{
				// A toxic object that is removed while isLaunched is false costs the player a
				// ball.
				if(!go.isLaunched)
				{
					ToxicPenaltyEndless();
				}
			}
			else if(go.gameObject.CompareTag("plate"))
			{
				Achievements.instance.PlatesDestroyed ++;
			}
			else if(go.gameObject.CompareTag("propSolid"))
			{
				Achievements.instance.PropSolidKnocked ++;
			}

			// Cleared before the can scoring below, so a second call for the same object does
			// nothing.
			go.registered = false;
			unregisteredObjects.Add(go);
			objects.Remove(go);

			if(go.type == DynamicObjectType.Can)
			{
				if(!go.isLaunched)
				{
					// Only cans whose isLaunched is false score. For example, with scoreMultiplier
					// 3, four such cans add 12 to cansClassic.
					GameSettings.instance.cansTotal ++;
					if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
					{
						cansClassic += scoreMultiplier;
						int sc = GameSettings.instance.GetScoreClassic();
						// The first time cansClassic passes the stored best, the record banner
						// appears. The score-to-beat shown is the larger of the two, on the board
						// for world selectedWorld + 1.
						if(MenuManager.instance && !newRecordDisplayed && cansClassic > sc)
						{
							newRecordDisplayed = true;
							MenuManager.instance.ShowNewRecord(true);
						}
						int cw = GameSettings.instance.selectedWorld;
						string boardName = GetBoardName(cw + 1);
						MenuManager.instance.UpdateScoreToBeat(boardName, Mathf.Max(cansClassic, sc));
					}
				}

				Puszka c = (Puszka)go;
				if(c.isRequired)
				{
					cansNo --;
					// Example: with three balls still registered, their scores pop at 0.15 s, 0.40
					// s and 0.65 s, and CheckComplete follows 1 s after the last can.
					if(cansNo <= 0)
					{
						if(gameEndTime <= 0)
						{
							gameEndTime = GameTime();
						}

						float delay = 0.15f;
						foreach(DynamicObject obj in objects)
						{
							if(obj.type == DynamicObjectType.Ball)
							{
								Ball b = (Ball)obj;
								if(b)
								{
									b.PopupScore(delay);
									delay += 0.25f;
								}
							}
						}

						Invoke("CheckComplete", 1.0f);
					}
				}
			} 
		}
	}

	/// <summary>
	/// Looks up the DynamicObject component and forwards to the typed overload.
	/// </summary>
	public void RegisterObject(GameObject go)
	{
		DynamicObject obj = (DynamicObject)go.GetComponent(typeof(DynamicObject));
		RegisterObject(obj);
	}

	public void UnregisterObject(GameObject go)
	{
		DynamicObject obj = (DynamicObject)go.GetComponent(typeof(DynamicObject));
		UnregisterObject(obj);
	}

	public void AddScore(int val)
	{
		scoreTarget += val;
	}

	public int GetScore()
	{
		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
			return cansClassic;
		else
			return scoreTarget;
	}

	/// <summary>
	/// Counts the toxic can and sets toxicKnocked, even in modes where no ball is taken.
	/// </summary>
	public void ToxicPenaltyEndless()
	{
		Achievements.instance.ToxicCansKnocked ++;
		// zapobieganie błędnej ocenie rzutu jako unikalny + dystans
		toxicKnocked = true;

		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			// In Classic and Endless, before the outcome is decided, the first ball resting on the
			// platform is removed with the fail effect. A resting ball is one that is not
			// kinematic, not thrown and not already toxic-failed. The loop stops after that ball,
			// so at most one is taken.
			if(!showStats)
			{
				// zabij pierwszą kulę (która nie leci)
				bool ballRemoved = false;
				foreach(DynamicObject obj in objects)
				{
					if(obj.type == DynamicObjectType.Ball)
					{
						Ball b = (Ball)obj;
						if(!b.isKinematic && !b.thrown && !b.toxicFail)
						{
							LevelSpawner.instance.SpawnObject(toxicFailFx, b.transform.position, Quaternion.identity);
							b.RemoveToxic();
							b.Unregister();
							ballRemoved = true;
							break;
						}
					}
				}

				// If no resting ball exists, the penalty comes out of the remaining count through
				// RemoveBall.
				if(!ballRemoved)
				{
					RemoveBall();
				}
			}
		}
	}

	/// <summary>
	/// Caps the pending multiplier at 9, so a strike at 9 stays at 9. The new value waits in
	/// newScoreMultiplier until RestartLevel(false) applies it.
	/// </summary>
	private void SetMultiplier(int multiplier)
	{
		newScoreMultiplier = Mathf.Min(multiplier, 9);
		if(MenuManager.instance)
		{
			MenuManager.instance.SetMultiplier(newScoreMultiplier);
		}
	}

	/// <summary>
	/// The slow-down sound plays only while the time scale is still 0.3 or above, so stacking a
	/// second bullet time on an already slowed game does not replay it.
	/// </summary>
	public void LaunchBulletTime(BulletTime bullet)
	{
		if(Time.timeScale >= 0.3f)
		{
			AudioSource.PlayClipAtPoint(bulletTimeOnClip, Vector3.zero);
		}
		isBooletTime = true;
		activeBulletTimes.Add(bullet);
	}

	public void RemoveBulletTime(BulletTime bullet)
	{
		activeBulletTimes.Remove(bullet);
	}

	/// <summary>
	/// Runs every frame. It releases ended touches, updates the score text, swaps the balls when
	/// the upgrade level changes, drives bullet-time scaling and real-time bookkeeping, adjusts the
	/// physics step and decides the level outcome once CheckComplete has fired.
	/// </summary>
	void Update()
	{
        foreach(Touch t in Input.touches)
		{
			if(t.phase == TouchPhase.Canceled || t.phase == TouchPhase.Ended)
			{
				if(Ball.fingers.Contains(t.fingerId))
				{
					Ball.fingers.Remove(t.fingerId);
				}
			}
		}

		if(scoreText && GameSettings.instance)
		{
			if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
			{
				// Closes 15% of the gap per frame. Easing from 0 toward 10 shows 2, then 3, then
				// 4, and so on as values round.
				cansCurrent = Mathf.Lerp(cansCurrent, cansClassic, 0.15f);
				scoreText.text = Mathf.RoundToInt(cansCurrent).ToString();
				scoreTextGlow.text = Mathf.RoundToInt(cansCurrent).ToString();
			}

			if(GameSettings.instance.ballsLevel != ballsLevel)
			{
				UpgradeBalls();
			}
		}

		var minBulletTimeScale = 1.0f;
		if(!paused)
		{
			foreach(var bullet in activeBulletTimes)
			{
				if(bullet != null)
				{
					minBulletTimeScale = Mathf.Min(bullet.GetTimeScale(), minBulletTimeScale);
				}
			}

		
			// The release sound plays when the single remaining bullet time is speeding back up
			// past the current scale and has reached at least 0.3.
			if(isBooletTime && minBulletTimeScale > Time.timeScale && minBulletTimeScale >= 0.3f && activeBulletTimes.Count == 1)
			{
				AudioSource.PlayClipAtPoint(bulletTimeOffClip, Vector3.zero);
				isBooletTime = false;
			}

			if(gameMode == GameMode.Classic)
			{
				endlessLoopTimer -= Time.deltaTime;
			}

            // A prevRealtime of -1 is left by OnApplicationPause, and this frame then counts as
            // zero elapsed time.
            double realtime_since_start = Time.realtimeSinceStartup;
            if(prevRealtime >= 0.0)
            {
                realtimeDelta = (float)(realtime_since_start - prevRealtime);
            }
            else
            {
                realtimeDelta = 0.0f;
            }
            prevRealtime = realtime_since_start;

			if(arrowTimer > 0)
			{
				// Counts down in scaled real time. After each appearance the arrow comes back 3 s
				// later until PlayCanHitSfx clears tutorialThrowArrow.
				arrowTimer -= realtimeDelta * Time.timeScale;
				if(arrowTimer <= 0 && tutorialThrowArrow)
				{
					var a = LevelSpawner.instance.SpawnObject(tutorialThrowArrow);
					a.SetActive(true);
					a.animation.Play();
					arrowTimer += 3.0f;
				}
			}
			

			// Squared speeds are compared. The 800 limit means a ball faster than about 28.3 units
			// per second switches to the finer physics step.
			float maxMag = 0.0f;
			float maxAngularMag = 0.0f;
			bool hasFastBall = false;
			int currentCans = 0;
			foreach(var o in objects)
			{
				if(o)
				{
					if(o.type == DynamicObjectType.Can)
					{
						Puszka c = (Puszka)o;
						if(c.isRequired)
						{
							maxMag = Mathf.Max(maxMag, o.rigidbody.velocity.sqrMagnitude);
							maxAngularMag = Mathf.Max(maxAngularMag, o.rigidbody.angularVelocity.sqrMagnitude);
							currentCans++;
						}
					}
					else if(o.type == DynamicObjectType.Ball)
					{
						if(o.rigidbody.velocity.sqrMagnitude > 800.0f)
						{
							hasFastBall = true;
						}
					}
				}
			}
			cans = currentCans;
			if(hasFastBall)
			{
				if(!intenseUpdate)
				{
					Time.fixedDeltaTime = QualityManager.selected.detailedFixedDeltaTime;
				}
				intenseUpdate = true;
			}
			else
			{
				if(intenseUpdate)
				{
					Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;
				}
				intenseUpdate = false;
			}

			// An outcome is decided at once when all required cans are down. Otherwise it waits
			// until timeOut expires and every required can has both squared speeds below 0.0001,
			// that is, below 0.01.
			if(isComplete && !showStats)
			{
				timeOut -= Time.deltaTime;

				if(cansNo <= 0 || (timeOut <= 0 && maxMag < 0.0001f && maxAngularMag < 0.0001f))
				{
					showStats = true;
					// Success needs every required can down, a ball count not below zero, and
					// ENDless off. Every other case, including every ENDless ending, goes to
					// LevelFailed, and either outcome waits one second.
					if(cansNo <= 0 && balls >= 0 && !ENDless)
					{
						PlayCompleteSfx();
						Invoke("LevelComplete", 1);
					}
					else
					{
						PlayFailedSfx();
						Invoke("LevelFailed", 1);
					}
				}
			}
		}
		else
		{
			// While paused, prevRealtime keeps moving so the first unpaused frame does not receive
			// the whole paused span as its delta.
			prevRealtime = Time.realtimeSinceStartup;
			realtimeDelta = 0.0f;
		}


		// The time scale follows the slowest active bullet time (1 without one) unless an interstitial is visible.
		if(ReklamyManaga.instance)
		{
			if(!ReklamyManaga.instance.isInterstitialVisible)
			{
				Time.timeScale = minBulletTimeScale;
			}
		}
		else
		{
			Time.timeScale = minBulletTimeScale;
		}
	}

	/// <summary>
	/// On resume the real-time base restarts at the current time. On suspend it is marked -1 so
	/// that a frame run before the resume measures nothing.
	/// </summary>
	void OnApplicationPause(bool is_paused)
	{
		if(!is_paused)
		{
			prevRealtime = Time.realtimeSinceStartup;
			realtimeDelta = 0.0f;
		}
		else
		{
			prevRealtime = -1.0;
			realtimeDelta = 0.0f;
		}
	}

	/// <summary>
	/// Refunds a throw. Normal mode always spawns a ball; other modes spawn one only while balls
	/// plus the spawn queue total 3 or fewer, and otherwise only raise the count.
	/// </summary>
	public void BonusBall()
	{
		ballsThrown --;

		if(gameMode == GameMode.Normal)
		{
			AddBall ("Ball");
		}
		else if(balls + ballSpawnPoint.GetQueueSize() <= 3)
		{
			AddBall ("Ball");
		}
		else
		{
			balls ++;
		}
	}

	/// <summary>
	/// In ENDless, or while required cans still stand, a pending CheckComplete is cancelled and the
	/// level reopens, so the new ball gets its chance.
	/// </summary>
	public void AddBall(string ball_name)
	{
		balls ++;
		if(ENDless)
		{
			isComplete = false;
			timeOut = 0;
			if(IsInvoking ("CheckComplete"))
			{
				CancelInvoke("CheckComplete");
			}
		}
		if(cansNo > 0)
		{
			isComplete = false;
			timeOut = 0;
			if(IsInvoking ("CheckComplete"))
			{
				CancelInvoke("CheckComplete");
			}
		}
		if(ballSpawnPoint)
		{
			ballSpawnPoint.Spawn("Ball");
		}
	}

	public int GetBalls()
	{
		return balls;
	}

	public List<DynamicObject> GetRegisteredObjects()
	{
		return objects;
	}

	/// <summary>
	/// Counts registered balls that have not been thrown.
	/// </summary>
	public int GetBallsOnPlatform()
	{
		int res = 0;
		for(int i = 0; i < objects.Count; i ++)
		{
			DynamicObject obj = objects[i];
			if(obj)
			{
				Ball b = obj.gameObject.GetComponent<Ball>();
				if(b)
				{
					if(!b.IsThrown())
					{
						res ++;
					}
				}
			}
		}

		return res;
	}

	public void ObstacleHit()
	{
		obstaclesHit ++;
		// Fires only on exactly the third hit of the level; obstaclesHit resets in Cleanup.
		if(obstaclesHit == 3)
		{
			Achievements.instance.reportAchievement("G7");
		}
	}

	/// <summary>
	/// Called per throw. In Classic and Endless the platform is refilled while 3 or more remain: 5
	/// to 4 spawns, 4 to 3 spawns, and 3 to 2 does not. When none are left, CheckComplete is
	/// scheduled 1.5 s later unless the level is already complete.
	/// </summary>
	public void RemoveBall()
	{
		balls --;
		ballsThrown ++;

        Achievements.instance.ThrownBall ++;

		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			if(balls >= 3)
			{
				ballSpawnPoint.Spawn("Ball");
			}
		}

		if(balls <= 0 && !isComplete)
		{
			Invoke("CheckComplete", 1.5f);
		}
	}

	public GameObject GetCurrentBallPrefab()
	{
		return ballUpgrades[Mathf.Clamp(GameSettings.instance.ballsLevel, 0, ballUpgrades.Length - 1)].prefab;
	}

	/// <summary>
	/// Places the starting balls at the camera-relative slots, mirrored on x for left-handed
	/// players, and gives each a spawn push. In Classic and Endless, if fewer balls remain than
	/// there are slots, only that many are placed.
	/// </summary>
	public void CreateBalls()
	{
		GameObject go = GetCurrentBallPrefab();
		ballsLevel = Mathf.Clamp(GameSettings.instance.ballsLevel, 0, ballUpgrades.Length - 1);

		int start_balls = startBallLocalPositions.Length;
		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			if(balls < startBallLocalPositions.Length)
			{
				// jeżeli mamy na start mniej balli niż podstawowa liczba balli to pokazuje tylko tą ilość
				start_balls = balls;
			}
		}

		for(int i = 0; i < start_balls; i ++)
		{
			Vector3 p = startBallLocalPositions[i];
			
			if(GameSettings.instance.leftHandedPlayer)
			{
				p.x *= -1;
			}

			// The spawn uses the offset as a world position, so the ball is moved again by
			// localPosition once it is under ballsDir.
			GameObject Ball_go = LevelSpawner.instance.SpawnObject(go, p, Quaternion.identity);
			Ball_go.transform.parent = ballsDir;
			Ball_go.transform.localPosition = p;
			Ball ball = Ball_go.GetComponent<Ball>();
			if(ball)
			{
				ball.level = ballsLevel;
				if(ball.rigidbody)
				{
					ball.rigidbody.AddForce(ballSpawnForceDir.normalized * ballSpawnForce, ForceMode.Force);
				}
			}
		}
	}

	/// <summary>
	/// Replaces every registered ball with the prefab for the current upgrade level, keeping its
	/// parent, pose, motion and kinematic state. Collisions on the old ball are switched off before
	/// its copy appears in the same place, and the old ball is then destroyed.
	/// </summary>
	public void UpgradeBalls()
	{
		GameObject go = GetCurrentBallPrefab();
		ballsLevel = Mathf.Clamp(GameSettings.instance.ballsLevel, 0, ballUpgrades.Length - 1);
		for(int i = 0; i < objects.Count; i ++)
		{
			DynamicObject obj = objects[i];
			if(obj)
			{
				Ball ball = obj.gameObject.GetComponent<Ball>();
				if(ball)
				{
					ball.rigidbody.detectCollisions = false;
					GameObject new_ball = LevelSpawner.instance.SpawnObject(ballUpgrades[ballsLevel].prefab, ball.transform.position, ball.transform.rotation);
					Ball new_ball_component = new_ball.GetComponent<Ball>();
					if(new_ball_component)
					{
						new_ball_component.level = ballsLevel;
					}
					new_ball.transform.parent = ball.transform.parent;
					new_ball.rigidbody.position = ball.transform.position;
					new_ball.rigidbody.rotation = ball.transform.rotation;
					if(!ball.rigidbody.isKinematic)
					{
						new_ball.rigidbody.angularVelocity = ball.rigidbody.angularVelocity;
						new_ball.rigidbody.velocity = ball.rigidbody.velocity;
					}
					new_ball.rigidbody.isKinematic = ball.rigidbody.isKinematic;

					new_ball_component.isKinematic = ball.isKinematic;
					new_ball_component.angularVelocity = ball.angularVelocity;
					new_ball_component.velocity = ball.velocity;

					Destroy(ball.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Swaps one ball for a powerup prefab. The index is clamped into ballPowerups and level is set
	/// to 4. Motion is taken from the Ball component's stored velocity fields rather than from its
	/// rigidbody.
	/// </summary>
	public void UpgradeBall(Ball ball, int powerup_idx)
	{
		int upgrade = Mathf.Clamp(powerup_idx, 0, ballPowerups.Length - 1);

		if(ball)
		{
			ball.rigidbody.detectCollisions = false;
			GameObject new_ball = LevelSpawner.instance.SpawnObject(ballPowerups[upgrade].prefab, ball.transform.position, ball.transform.rotation);
			Ball new_ball_component = new_ball.GetComponent<Ball>();
			if(new_ball_component)
			{
				new_ball_component.level = 4;
			}
			new_ball.transform.parent = ball.transform.parent;
			new_ball.rigidbody.position = ball.transform.position;
			new_ball.rigidbody.rotation = ball.transform.rotation;
			new_ball.rigidbody.isKinematic = ball.isKinematic;

			new_ball.rigidbody.angularVelocity = ball.angularVelocity;
			new_ball.rigidbody.velocity = ball.velocity;
			
			Destroy(ball.gameObject);
		}
	}

	/// <summary>
	/// Runs after the last can falls or the last ball is used. In Classic, clearing every required
	/// can with at most one throw and no toxic can is a strike, which spawns a random strike effect
	/// and raises the pending multiplier by one; anything else resets it to 1. isStrike keeps this
	/// to once per level. Example: multiplier 2, cleared with the first ball, gives 3 from the next
	/// level.
	/// </summary>
	private void CheckComplete()
	{
		if(!isStrike)
		{
			if(cansNo <= 0 && gameMode == GameMode.Classic)
			{
				if(ballsThrown <= 1 && !toxicKnocked)
				{
					isStrike = true;
					if(LevelSpawner.instance)
					{
						LevelSpawner.instance.SpawnObject(fxStrike[UnityEngine.Random.Range(0, fxStrike.Length)]);
					}
					SetMultiplier(scoreMultiplier + 1);
				}
				else
				{
					SetMultiplier(1);
				}
			}
			else
			{
				SetMultiplier(1);
			}
		}

		isComplete = true; 
		timeOut = successCheckTimeOut;
	}

	/// <summary>
	/// In Classic and Endless this refreshes the banner when not the full version and plays a crowd
	/// cheer; a non-strike success plays a random base clip at 0.7 to 1 volume with no add-on
	/// layer. In other modes it plays nothing and reports "TB1" when balls still equals 3.
	/// </summary>
	private void PlayCompleteSfx()
	{
		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			if(!GameSettings.fullVersion && ReklamyManaga.instance)
			{
				ReklamyManaga.instance.RefreshBanner();
			}

			if(GameSettings.IsSoundEnabled())
			{
				if(isStrike)
				{
					if(UnityEngine.Random.Range(0.0f, 1.0f) >= 0.5f)
					{
						PlayAudience(audienceSuccessLastCanBase, audienceSuccessLastCanAudio);
					}
					else
					{
						PlayAudience(audienceSuccessBase, audienceSuccessAudio);
					}
				}
				else
				{
					AudioClip clip = null;
					if(UnityEngine.Random.Range(0.0f, 1.0f) >= 0.5f)
					{
						clip = audienceSuccessLastCanBase;
					}
					else
					{
						clip = audienceSuccessBase;
					}
					
					float vol = UnityEngine.Random.Range(0.7f, 1.0f);
					audio.PlayOneShot(clip, vol);
				}
			}
		}
		else
		{
			if(balls == 3)
			{
				Achievements.instance.reportAchievement("TB1");
			}
		}
	}

	/// <summary>
	/// When paused, the call is stored in invokeAfterPause and replayed after the resume. Classic
	/// wraps endlessLevel after 20 levels, going 19 to 20 and then back to 0.
	/// </summary>
	private void LevelComplete()
	{
		if(!paused)
		{
			if(gameMode != GameMode.Classic && gameMode != GameMode.Endless)
			{
				Pause(true);
				CameraControl.instance.StartBlur(1.0f);
			}

			isFinished = true;

			if(gameMode == GameMode.Endless)
			{
				MenuManager.instance.SkipLevel();
			}
			else if(gameMode == GameMode.Classic)
			{
				endlessLevel ++;
				if(endlessLevel >= 20)
					endlessLevel = 0;
				MenuManager.instance.SkipLevel();
			}
			else
			{
				MenuManager.instance.SwitchToMenu(guiSuccess);
			}
		}
		else
		{
			invokeAfterPause = "LevelComplete";
		}
	}

	private void PlayFailedSfx()
	{
		// Exactly one required can left standing picks the near-miss sound; none knocked all level
		// picks the missed sound.
		if(cans == 1)
		{
			PlayAudience(audienceThrowFailedBase, audienceThrowFailedAudio);
			Achievements.instance.reportAchievement("G4");
		}
		else
		{
			if(levelCansKnocked <= 0)
			{
				PlayAudience(audienceFailedMissedBase, audienceFailedMissedAudio);
			}
			else
			{
				PlayAudience(audienceFailedBase, audienceFailedAudio);
			}
		}
	}

	private void LevelFailed()
	{
		if(!paused)
		{
			Pause(true);
			CameraControl.instance.StartBlur(1.0f);

			isFinished = true;

			string lvl_name = "Level_" + (GameSettings.instance.selectedWorld+1).ToString() + "_" + (GameSettings.instance.selectedLevel+1).ToString("d2");

			if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
			{
				MenuManager.instance.SwitchToMenu(guiClassic);
			}
			else
			{
				MenuManager.instance.SwitchToMenu(guiFailed);
			}
		}
		else
		{
			invokeAfterPause = "LevelFailed";
		}
	}

	/// <summary>
	/// Starts play once the level is spawned. Clearing isLoading makes UnregisterObject begin
	/// counting. In Normal mode the tutorial or the buy-full offer may pause the game, and balls
	/// are created only if nothing paused it. If the game was already paused on entry, only the
	/// flag is cleared, without going through Pause, and no balls are created here.
	/// </summary>
	public void LevelStart()
	{
		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			MenuManager.instance.guiCamera.camera.depth = 15;
		}
		else if(gameMode == GameMode.Normal && GameSettings.instance.selectedLevel == 0 && GameSettings.instance.selectedWorld == 0)
		{
			arrowTimer = 4;
		}

		if(LightManager.instance)
		{
			LightManager.instance.Play();
		}
		
		if(GameSettings.instance.isNewGame)
		{
			GameSettings.instance.isNewGame = false;
			PlayAudience(audienceStartGameBase, audienceStartGameAudio);
		}

		GameObject level_go = GameObject.Find("/Level");
		if(level_go)
		{
			levelParticleEmitters = level_go.GetComponentsInChildren<ParticleEmitter>(true);
			levelParticleSystems = level_go.GetComponentsInChildren<ParticleSystem>(true);
		}

		realStartTime = Time.realtimeSinceStartup;
		gameStartTime = Time.time;

		isRestarting = false;
		isLoading = false;

		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			CreateBalls();

			MenuManager.instance.SwitchToMenu(MenuManager.instance.mainMenu);
		}
		else
		{
			if(!IsPaused())
			{
				if(GameSettings.instance.enableTutorials && levelConfig.showTurorial)
				{
					GuiTutorial tut = guiTutorial.gameObject.GetComponent<GuiTutorial>();
					if(tut.SelectTutorial(levelConfig.tutorialTextureName))
					{
						Pause(true);
						MenuManager.instance.SwitchToMenu(guiTutorial);
					}
				}

				// Example: with androidFreeWorlds 2 and androidFreeLevel 3, any world index of 1
				// or more shows the offer on every level except index 2.
				if(!GameSettings.fullVersion && GameSettings.instance.selectedWorld >= GameSettings.instance.androidFreeWorlds - 1 && GameSettings.instance.selectedLevel != GameSettings.instance.androidFreeLevel - 1)
				{
					Pause(true);
					unlockedBuyFull = true;
					MenuManager.instance.ShowBuyFull();
				}

				if(!IsPaused())
				{
					CreateBalls();

					if(MenuManager.instance.currentMenu != MenuManager.instance.mainMenu)
					{
						MenuManager.instance.SwitchToMenu(MenuManager.instance.mainMenu);
					}
				}
			}
			else
			{
				paused = false;
			}
		}
	}

	/// <summary>
	/// Adds to a stored total the part of the latest session, capped at 60 s, that fell between
	/// 02:00 and 05:00 local time. Both ends of the interval are clamped into that window. Example:
	/// 50 s ending at 02:00:30 means end 7230 and start 7180, which clamps to 7200, so 30 s are
	/// added.
	/// </summary>
	public void LevelEnd()
	{
		float time_since_start = Mathf.Clamp((float)(Time.realtimeSinceStartup - realStartTime), 0, 60);
		float end_time = System.DateTime.Now.Hour*3600 + System.DateTime.Now.Minute*60 + System.DateTime.Now.Second;
		realStartTime = Time.realtimeSinceStartup;

		const float hour_start = 2.0f;
		const float hour_end = 5.0f;

		float start_time = Mathf.Clamp(end_time - time_since_start, hour_start*3600.0f, hour_end*3600.0f);
		end_time = Mathf.Clamp(end_time, hour_start*3600.0f, hour_end*3600.0f);

		time_since_start = end_time - start_time;
		if(time_since_start > 0)
		{
			float acc_time = SecurePrefs.GetFloat("AchNightShow", 0);
			// The total only grows until it reaches one hour; the call that crosses it reports
			// "NM1".
			if(acc_time < 1.0f * 60.0f * 60.0f)
			{
				acc_time += time_since_start;
				print ("TOTAL TIME: " + acc_time);
				SecurePrefs.SetFloat("AchNightShow", acc_time);
				if(acc_time >= 1.0f * 60.0f * 60.0f)
				{
					Achievements.instance.reportAchievement("NM1");
				}
			}
		}
	}

	public void ResetEndlessLoop()
	{
		endlessLoopTimer = GameSettings.instance.GetWorldEndlessTimeLimit();
    }

	/// <summary>
	/// With restart true in Classic or Endless this is a full reset: a better score is saved, the
	/// menu is destroyed, and multiplier, loop state, balls and cansClassic return to their start
	/// values. With restart false the run advances: the pending multiplier is applied and one ball
	/// is added. Every path then clears the level and loads the next.
	/// </summary>
	public void RestartLevel(bool restart)
	{
		if(gameMode == GameMode.Classic || gameMode == GameMode.Endless)
		{
			if(restart)
			{
                endlessLevel = 0;
                
                GameSettings.instance.isNewGame = true;

				if(cansClassic > GameSettings.instance.GetScoreClassic())
				{
					GameSettings.instance.SetScoreClassic(cansClassic);
					GameSettings.instance.Save(cansClassic);
				}
				newRecordDisplayed = false;

				DestroyImmediate(MenuManager.instance.gameObject);
				scoreMultiplier = newScoreMultiplier = 1;
				endlessLoop = 0;
				endlessLoopTimer = GameSettings.instance.GetWorldEndlessTimeLimit();
				endlessMaxMultiplierLevels = 0;
				// Przywrócenie ilości startujących balli
				balls = ENDless ? 3 : 5;
				cansClassic = 0;
			}
			else
			{
				scoreMultiplier = newScoreMultiplier;
				if(scoreMultiplier == 9)
				{
					Achievements.instance.reportAchievement("EM1");
				}
				
				if(scoreMultiplier < 9 )
				{
					endlessMaxMultiplierLevels = 0;
				}

				balls ++;
			}
		}
		else
		{
			DestroyImmediate(MenuManager.instance.gameObject);
		}

		isLoading = true;
		toxicKnocked = false;

		isRestarting = restart;
		LevelSpawner.instance.CleanupLevel();

		// Destroy is deferred to the end of the frame, so walking the holder's children while
		// destroying them does not change the loop.
		foreach(Transform ball in ballsDir)
		{
			if(ball.gameObject)
			{
				Destroy(ball.gameObject);
			}
		}
		ballSpawnPoint.Clear();
		// Cleanup clears isFinished before Pause(false) runs; in the other order the finished flag
		// would block the unpause.
		Cleanup();
		CameraControl.instance.DisableBlur();
		ShowPlates();
		ShowBkgParticles();
		Pause(false);
		powershots = 0;
		pauseStartTime = 0.0f;
		pauseTime = 0.0f;

		if(!GameSettings.fullVersion && ReklamyManaga.instance)
		{
			ReklamyManaga.instance.ShowInterstitialForLevels();
		}

		// Runs last, after every reset, so objects from the new level register into the cleared
		// lists.
		LevelSpawner.instance.LoadLevel();
	}

	/// <summary>
	/// Freezes both live and removed objects so knocked-over pieces stop too.
	/// </summary>
	public void FreezeObjects()
	{
		if(!freezed)
		{
			freezed = true;
			foreach(DynamicObject obj in objects)
			{
				if(obj)
				{
					obj.Freeze();
				}
			}
			foreach(DynamicObject obj in unregisteredObjects)
			{
				if(obj)
				{
					obj.Freeze();
				}
			}
		}
	}

	public void UnfreezeObjects()
	{
		if(freezed)
		{
			freezed = false;
			foreach(DynamicObject obj in objects)
			{
				if(obj)
				{
					obj.Unfreeze();
				}
			}
			foreach(DynamicObject obj in unregisteredObjects)
			{
				if(obj)
				{
					obj.Unfreeze();
				}
			}
		}
	}
	
	public void Pause(bool pause)
	{
        Pause(pause, false);
	}

	/// <summary>
	/// Acts only when the state changes, and never unpauses a finished level. Pausing stamps
	/// pauseStartTime, and resuming adds the elapsed span to pauseTime; paused from 10 s to 14 s
	/// adds 4. Background particles are touched only when the quality level enables them. With
	/// freeze_only set, the blur and the deferred outcome are skipped.
	/// </summary>
	public void Pause(bool pause, bool freeze_only)
	{
		if(pause == false && isFinished)
		{
			return;
		}


		if(paused != pause)
		{
			paused = pause;
			LevelSpawner.instance.PauseParticles(paused);

			if(paused)
			{
				pauseStartTime = Time.time;
				FreezeObjects();

                if(QualityManager.selected.backgroundParticles)
                {
                    if(particleEmitters != null)
                    {
				        foreach(var emitter in particleEmitters)
				        {
					        if(emitter)
					        {
						        emitter.enabled = false;
					        }
				        }
                    }

                    if(particleSystems != null)
                    {
				        foreach(var ps in particleSystems)
				        {
					        if(ps)
					        {
						        ps.Pause();
					        }
				        }
                    }

                    if(levelParticleEmitters != null)
                    {
				        foreach(var emitter in levelParticleEmitters)
				        {
					        if(emitter)
					        {
						        emitter.enabled = false;
					        }
				        }
                    }
                    
                    if(levelParticleSystems != null)
                    {
				        foreach(var ps in levelParticleSystems)
				        {
					        if(ps)
					        {
						        ps.Pause();
					        }
				        }
				    }
                }

                if(!freeze_only)
                {
				    CameraControl.instance.StartBlur(2.5f);
                }
			}
			else
			{
				pauseTime += (Time.time - pauseStartTime);
				UnfreezeObjects();

                if(QualityManager.selected.backgroundParticles)
                {
                    if(particleEmitters != null)
                    {
				        foreach(var emitter in particleEmitters)
				        {
					        if(emitter)
					        {
						        emitter.enabled = true;
					        }
				        }
                    }

                    if(particleSystems != null)
                    {
				        foreach(var ps in particleSystems)
				        {
					        if(ps)
					        {
						        ps.Play();
					        }
				        }
                    }

                    if(levelParticleEmitters != null)
                    {
				        foreach(var emitter in levelParticleEmitters)
				        {
					        if(emitter)
					        {
						        emitter.enabled = true;
					        }
				        }
                    }

                    if(levelParticleSystems != null)
                    {
				        foreach(var ps in levelParticleSystems)
				        {
					        if(ps)
					        {
						        ps.Play();
					        }
				        }
                    }
				}

                if(!freeze_only)
                {
				    if(invokeAfterPause.Length > 0)
				    {
					    Invoke(invokeAfterPause, 0.5f);
					    invokeAfterPause = string.Empty;
				    }
                }
			}
		}
	}

	public float PauseTime()
	{
		return pauseTime;
	}

	/// <summary>
	/// Seconds of unpaused play. Example: started at 5 s, now at 20 s with 4 s paused, gives 11.
	/// </summary>
	public float GameTime()
	{
		return Time.time - gameStartTime - pauseTime;
	}

	public float GameEndTime()
	{
		return gameEndTime;
	}

	public bool IsPaused()
	{
		return paused;
	}

	public void PlayCanCollisionSfx(AudioSource audio_source)
	{
		if(audio_source)
		{
			canCollisionAudio.PlayRandom(audio_source);
		}
	}

	public void PlayCanDestroySfx(Vector3 position)
	{
		canCollisionAudio.PlayClipAtPoint(position);
	}

	/// <summary>
	/// The first can hit ends the tutorial arrow for good by dropping the prefab reference.
	/// </summary>
	public void PlayCanHitSfx(Vector3 position)
	{
		if(tutorialThrowArrow)
		{
			arrowTimer = -1;
			tutorialThrowArrow = null;
		}

		canHitAudio.PlayClipAtPoint(position);
	}

	public void PlayBallCollisionSfx(Vector3 position)
	{
		ballHitAudio.PlayClipAtPoint(position);
		LevelSpawner.instance.SpawnObject(ballHitFx, position, Quaternion.identity);
	}

	public void PlayBallThrowSfx(Vector3 position)
	{
		ballThrowAudio.PlayClipAtPoint(position);
	}

	public void PlayThrowFailed()
	{
		PlayAudience(audienceThrowFailedBase, audienceThrowFailedAudio);
	}

	public void PlaySuccess()
	{
		PlayAudience(audienceSuccessBase, audienceSuccessAudio);
	}

	public void PlaySuccessStars()
	{
		PlayAudience(audienceSuccessLastCanBase, audienceSuccessLastCanAudio);
	}

	/// <summary>
	/// Plays nothing while sound is disabled. The base clip plays on the main source at a random
	/// 0.7 to 1 volume times the listener volume, and the add-on layer plays on the audience
	/// source.
	/// </summary>
	public void PlayAudience(AudioClip audio_base, CustomAudioSourceData audio_addon)
	{
		if(GameSettings.IsSoundEnabled())
		{
			if(audio_base)
			{
				float vol = UnityEngine.Random.Range(0.7f, 1.0f) * AudioListener.volume;
				audio.PlayOneShot(audio_base, vol);
			}

			if(audio_addon != null)
			{
				audio_addon.PlayRandom(audienceAudioSource.audio);
			}
		}
	}

	/// <summary>
	/// Records what the current world and level unlock and stores it in PlayerPrefs, with the
	/// endless index saved as index + 1. The result is true when a new world, the coming-soon
	/// screen or the buy-full screen applies; an endless unlock alone does not make it true.
	/// </summary>
	public bool CheckUnlocked()
	{
		unlockedWorld = GameSettings.instance.CheckWorldUnlocked();
		unlockedEndless = GameSettings.instance.CheckEndlessUnlocked();
		unlockedComingSoon = GameSettings.instance.selectedWorld >= GameSettings.instance.commingSoonWorld && GameSettings.instance.selectedLevel > 0;
		unlockedBuyFull = !GameSettings.fullVersion && GameSettings.instance.selectedWorld >= GameSettings.instance.androidFreeWorlds - 1;

		if(unlockedWorld > 0)
		{
			PlayerPrefs.SetInt("UnlockWorld", unlockedWorld);
		}
		if(unlockedEndless >= 0)
		{
			PlayerPrefs.SetInt("UnlockEndless", unlockedEndless + 1);
		}

		return unlockedWorld > 0 || unlockedComingSoon || unlockedBuyFull;
	}

	/// <summary>
	/// Spawns an active copy of each template at the template's pose, and only when the quality
	/// level enables plates.
	/// </summary>
	private void ShowPlates()
	{
		if(QualityManager.selected.backgroundPlates)
		{
			foreach(GameObject plate in plates)
			{
				if(plate)
				{
					var go = LevelSpawner.instance.SpawnObject(plate, plate.transform.position, plate.transform.rotation);
					go.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// When the quality level disables background particles, their objects are deactivated, so
	/// Pause never needs to touch them.
	/// </summary>
	private void ShowBkgParticles()
	{
		if(!QualityManager.selected.backgroundParticles)
        {
            if(particleEmitters != null)
            {
		        foreach(var emitter in particleEmitters)
		        {
			        if(emitter)
			        {
				        emitter.gameObject.SetActive(false);
			        }
		        }
            }

            if(particleSystems != null)
            {
		        foreach(var ps in particleSystems)
		        {
			        if(ps)
			        {
				        ps.gameObject.SetActive(false);
			        }
		        }
            }

            if(levelParticleEmitters != null)
            {
		        foreach(var emitter in levelParticleEmitters)
		        {
			        if(emitter)
			        {
				        emitter.gameObject.SetActive(false);
			        }
		        }
            }
            
            if(levelParticleSystems != null)
            {
		        foreach(var ps in levelParticleSystems)
		        {
			        if(ps)
			        {
				        ps.gameObject.SetActive(false);
			        }
		        }
		    }
        }
	}

	/// <summary>
	/// Resets per-level state. Objects marked neverUnregister stay in the live list and all others
	/// are dropped. The time scale returns to 1 unless an interstitial is showing.
	/// </summary>
	public void Cleanup()
	{
		List<DynamicObject> never_unreg = new List<DynamicObject>();
        foreach(DynamicObject go in objects)
        {
            if(go.neverUnregister)
            {
                never_unreg.Add(go);
            }
        }
		objects.Clear();
        objects = never_unreg;
		unregisteredObjects.Clear();
		activeBulletTimes.Clear();

		Ball.fingers.Clear();
		if(ReklamyManaga.instance)
		{
			if(!ReklamyManaga.instance.isInterstitialVisible)
			{
				Time.timeScale = 1.0f;
			}
		}
		else
		{
			Time.timeScale = 1.0f;
		}
		// Runs after RestartLevel has adjusted balls, so in every mode except Classic the count
		// goes back to 3 and only Classic carries its ball count from level to level.
		if(gameMode != GameMode.Classic)
		{
			balls = 3;
		}

		showStats = false;
		isFinished = false;
		isComplete = false;
		isStrike = false;
		isBooletTime = false;
		scoreCurrent = scoreTarget = 0;
		intenseUpdate = false;
		Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;
		ballsLevel = -1;
		ballsThrown = 0;
		obstaclesHit = 0;
		timeOut = 0;
		gameStartTime = Time.time;
		gameEndTime = -1;
		invokeAfterPause = string.Empty;
		prevRealtime = Time.realtimeSinceStartup;
		realtimeDelta = 0.0f;

		scoreCurrent = 0.0f;
		scoreTarget = 0;
		cansNo = 0;
		levelCansKnocked = 0;
		powershots = 0;

		// Cancels pending CheckComplete and outcome invokes left over from the level just ended.
		CancelInvoke();
	}

	private void SaveBallsPositions()
	{
		GameObject[] go = GameObject.FindGameObjectsWithTag("ball");
		startBallPositions = new Vector3[go.Length];
		for(int i = 0; i < go.Length; i ++)
		{
			startBallPositions[i] = go[i].transform.position;
		}
	}

	/// <summary>
	/// Stores each saved position as an offset from the main camera's position; the camera's
	/// rotation is not applied.
	/// </summary>
	[ContextMenu("Save Balls Local Positions")]
	private void SaveBallsLocalPositions()
	{
		startBallLocalPositions = new Vector3[startBallPositions.Length];
		for(int i = 0; i < startBallPositions.Length; i ++)
		{
			startBallLocalPositions[i] = startBallPositions[i] - Camera.main.transform.position;
		}
	}

	/// <summary>
	/// Example: world 1 gives the prefix followed by "ScoreClassic1".
	/// </summary>
	public static string GetBoardName(int worldNumber)
	{
		return GameSettings.gameIDPrefix + "ScoreClassic" + worldNumber.ToString();
	}
}
