/*
 * Runs the level-complete screen. On fade-in it computes the level score, time bonus, ball bonus
 * and star count, and saves any improved results through GameSettings. It then plays a timed
 * sequence: StartSequence slides the panels in, and after statsDelay SwitchState reveals each
 * score row in turn, rescheduling itself every switchStateTime seconds while Update counts the
 * displayed total toward targetScore. The first row also starts UpdateStars, which lights one star
 * per showStarDeltaTime and then checks the speedy and hiscore awards. Menu input stays disabled
 * from OnFadeIn until SwitchState reaches Finish.
 */
using UnityEngine;

public class GuiSuccess : MonoBehaviour
{
	public float communityDelay = 0.45f;
	public float statsDelay = 0.45f;
	public float switchStateTime = 0.3f;
	public float showStarDeltaTime = 0.4f;

    public CustomTextMesh totalScoreText;
    public CustomTextMesh hiscoreText;
    public GameObject perfectIcon;
    public GameObject hiscoreIcon;

    public CustomTextMesh ballsBonusText;
    public CustomTextMesh timeBonusText;
    public CustomTextMesh levelScoreText;
    public CustomTextMesh levelNumberText;

    public GuiStar[] stars;

    public AudioClip[] audioStars;
    public AudioClip audioFinish;
    public AudioClip audioPerfect;
    public AudioClip audioNewHiscore;
    private CustomAudioSource audioClick;

    public Animation slideAnimation;
	public Animation slideNaviAnimation;
    public Animation slideCommunityAnimation;
    public Rigidbody mainPlateBody;

    public float scoreForce;
    public float starsForce;
    public float hiscoreForce;

    private LevelSuccessState levelSuccessState;

    /// <summary>
    /// These three fields hold the counted display value, the goal it climbs to, and the amount it
    /// climbs per switchStateTime seconds; Update and SwitchState share them.
    /// </summary>
    private float totalScore = 0.0f;
    private float targetScore = 0.0f;
    private float addScore = 0.0f;

    private float currentScore = 0.0f;
    private int timeBonus = 0;
    private int ballsBonus = 0;
    private int levelScore = 0;

    private bool showStats = false;

    private int activeStars = 0;
    private int totalStars = 0;

    private int hiscore;

	/// <summary>
	/// Static, so every instance shares it; RecalcScore sets it from CheckUnlocked on each fade-in.
	/// </summary>
	[HideInInspector]
	static public bool unlocked;

    private void Awake()
    {
        showStats = false;
		unlocked = false;

		hiscore = 0;

        audioClick = gameObject.GetComponent<CustomAudioSource>();

        for (int i = 0; i < audioStars.Length; i++)
        {
            AudioManager.LoadSFX(ref audioStars[i]);
        }

        AudioManager.LoadSFX(ref audioFinish);
        AudioManager.LoadSFX(ref audioPerfect);
        AudioManager.LoadSFX(ref audioNewHiscore);
    }

    private void Update()
    {
        // success screen animate numbers
        if (showStats)
        {
            float prevScore = totalScore;
            // Spreads addScore over switchStateTime. At 60 fps with switchStateTime 0.3, each
            // frame adds about 1/18 of addScore, so a row finishes counting in about 0.3 s.
            totalScore += addScore * (Time.deltaTime / switchStateTime);

            // An overshoot snaps to targetScore. Counting only stops in the Finish state, so
            // before that showStats stays on for the next row that SwitchState adds.
            if (totalScore >= targetScore)
            {
                totalScore = targetScore;

                if (levelSuccessState == LevelSuccessState.Finish)
                {
                    showStats = false;
                }
				
				audio.loop = false;
            }
			else if (audio.isPlaying == false && audioClick != null && totalScore > 0.0f)
			{
				audio.loop = true;
				audioClick.Play();
			}
			
			// Rounded up and floored at zero, so a negative score is shown as 0.
			totalScoreText.text = Mathf.Ceil(Mathf.Max(totalScore, 0.0f)).ToString();
        }
		else if (audio.loop)
		{
			audio.loop = false;
		}
    }

    private void OnFadeIn()
    {
        slideAnimation.gameObject.SetActive(true);

        MenuManager.instance.EnableInput(false);
        ShowCommunity();

        // Read before RecalcScore, which can overwrite the stored level score with the new one.
        // Reading it afterwards would hide the new-hiscore icon and the community button even for
        // a record.
        hiscore = GameSettings.instance.GetLevelScore();
        RecalcScore();

        foreach (GuiStar star in stars)
        {
            star.Toggle(false);
        }

        showStats = false;

        totalScoreText.text = "0";

        perfectIcon.SetActiveRecursively(false);
        hiscoreIcon.SetActiveRecursively(false);
        ballsBonusText.transform.parent.gameObject.SetActiveRecursively(false);
        timeBonusText.transform.parent.gameObject.SetActiveRecursively(false);
        levelScoreText.transform.parent.gameObject.SetActiveRecursively(false);

        // Reset so that the first SwitchState increment lands on the enum value after None.
        levelSuccessState = LevelSuccessState.None;

		if (GameSettings.instance) 
		{
        GameSettings.instance.UnlockLevel();
        GameSettings.instance.Save(GameSettings.instance.GetCurrentWorldScore());

        int world = GameSettings.instance.selectedWorld;
        // The level number is shown one-based: selectedLevel 0 is displayed as 1.
        int level = GameSettings.instance.selectedLevel + 1;

        levelNumberText.text = string.Format(GameSettings.instance.worlds[world].levelNum + "-" + level.ToString());
		}


        // A short delay before the slide-in; StartSequence then waits statsDelay before the first
        // SwitchState.
        Invoke("StartSequence", 0.3f);
    }

    private void ShowCommunity()
    {
        slideCommunityAnimation.transform.parent.gameObject.SetActive(true);
    }


    private void StartSequence()
    {
		if (slideAnimation)
		{
            slideAnimation.Play();
		}

		if (slideNaviAnimation)
		{
			slideNaviAnimation.Play();
		}

        Invoke("ShowStats", statsDelay);
    }

    private void EndSequence()
    {
        levelSuccessState = LevelSuccessState.Finish;

        if (slideAnimation)
        {
            slideAnimation.Play("Slide_Success_out");
        }

        if (slideCommunityAnimation)
        {
            // The community panel's out-animation only plays while its y position is at or below
            // 10.
            if (slideCommunityAnimation.transform.position.y <= 10.0f)
            {
                slideCommunityAnimation.Play("Slide_Community_new_out");
            }
        }
    }

    private void UpdateStars()
    {
        // Invoked again every showStarDeltaTime, lighting one more star per call until activeStars
        // reaches totalStars.
        if (activeStars < totalStars)
        {
            activeStars++;

            // Only three star objects exist. With totalStars 4 the calls show 1, 2, 3 and 3 stars,
            // and the fourth call replays the third star's sound, audioStars[2].
            int visibleStars = Mathf.Clamp(activeStars, 0, 3);

            for (int i = 0; i < visibleStars; i++)
            {
                stars[i].Toggle(true, mainPlateBody, Vector3.forward * starsForce);
            }

            for (int i = visibleStars; i < 3; i++)
            {
                stars[i].Toggle(false);
            }
			
            // play sound
            AudioSource.PlayClipAtPoint(audioStars[visibleStars - 1], Vector3.zero);

            Invoke("UpdateStars", showStarDeltaTime);
        }
        else
        {
            // Reached once all stars are shown, or on the first call when totalStars is 0. The
            // perfect icon appears 0.2 s later when timeBonus reaches the level's speedyScore.
            if (GameStatusSingleplayer.instance && timeBonus >= GameStatusSingleplayer.instance.levelConfig.speedyScore)
            {
                Invoke("SpeedyGonzalesBonus", 0.2f);
            }

            // Checked once, after the last star, so the hiscore icon and sound never repeat. The
            // final score is compared, as the count may not have reached it yet.
            if (levelScore + ballsBonus + timeBonus > hiscore && hiscoreIcon.active == false)
            {
                NewHiscore();
            }
        }
    }

    private void SpeedyGonzalesBonus()
    {
        perfectIcon.SetActiveRecursively(true);
        AudioSource.PlayClipAtPoint(audioPerfect, Vector3.zero);
    }

    private void ShowStats()
    {
        SwitchState();
    }

    private void SwitchStateSound()
    {
        AudioSource.PlayClipAtPoint(audioFinish, Vector3.zero);
    }

    private void SwitchState()
    {
        // Finish is never passed, so further calls stay on Finish. Every other call moves to the
        // next enum value, which means the enum's declared order sets the order of the rows.
        if (levelSuccessState != LevelSuccessState.Finish)
        {
            ++levelSuccessState;
        }

        switch (levelSuccessState)
        {
            case LevelSuccessState.LevelScore:
                {
                    SwitchStateSound();

                    // Without a GameStatusSingleplayer, this row shows a fixed 2000 instead of
                    // levelScore.
                    if (GameStatusSingleplayer.instance)
                    {
                        currentScore = levelScore;
                    }
                    else
                    {
                        currentScore = 2000.0f;
                    }

                    levelScoreText.text = currentScore.ToString();
                    levelScoreText.transform.parent.gameObject.SetActiveRecursively(true);
                    mainPlateBody.AddForceAtPosition(Vector3.forward * scoreForce, levelScoreText.transform.parent.position);

                    addScore = currentScore;
                    // The star reveal starts with the first row and runs alongside the later rows.
                    Invoke("UpdateStars", showStarDeltaTime);
                }
                break;

            case LevelSuccessState.BallsBonus:
                {
                    SwitchStateSound();

                    ballsBonusText.text = ballsBonus.ToString();
                    ballsBonusText.transform.parent.gameObject.SetActiveRecursively(true);
                    mainPlateBody.AddForceAtPosition(Vector3.forward * scoreForce, ballsBonusText.transform.parent.position);

                    currentScore = ballsBonus;
                    // Adds whatever the previous row has not yet counted to the new bonus, so the
                    // count catches up within one switchStateTime. Example: targetScore 1000,
                    // totalScore 900 and ballsBonus 2000 give addScore 2100 and targetScore 3000.
                    addScore = (targetScore - totalScore) + currentScore;
                }
                break;

            case LevelSuccessState.TimeBonus:
                {
                    SwitchStateSound();

                    timeBonusText.text = timeBonus.ToString();
                    timeBonusText.transform.parent.gameObject.SetActiveRecursively(true);
                    mainPlateBody.AddForceAtPosition(Vector3.forward * scoreForce, timeBonusText.transform.parent.position);

                    currentScore = timeBonus;
                    addScore = (targetScore - totalScore) + currentScore;
                }
                break;

            case LevelSuccessState.Finish:
                {
                    // Zero leaves targetScore unchanged; Update clears showStats once the count
                    // reaches the target in this state.
                    currentScore = 0;
                	if (!GameSettings.fullVersion && ReklamyManaga.instance)
                	{
                    	ReklamyManaga.instance.RefreshBanner();
                	}
                    MenuManager.instance.EnableInput(true);
                }
                break;
        }

        // Kept positive so the count only moves up. With levelScore -500, targetScore becomes -500
        // and addScore 500, so the first Update finds 0 >= -500 and snaps straight to the target.
        addScore = Mathf.Abs(addScore);
        targetScore += currentScore;

        // Every state except Finish schedules the next step, so after the first row the rows
        // advance at fixed switchStateTime intervals.
        if (levelSuccessState != LevelSuccessState.Finish)
        {
            showStats = true;
            Invoke("SwitchState", switchStateTime);
        }
    }

    private void NewHiscore()
    {
        AudioSource.PlayClipAtPoint(audioNewHiscore, Vector3.zero);
        hiscoreIcon.SetActiveRecursively(true);
    }

    private void NewHiscore_push()
    {
        // Pushes the main plate at the level score row with hiscoreForce.
        mainPlateBody.AddForceAtPosition(Vector3.forward * hiscoreForce, levelScoreText.transform.parent.position);
    }

    #region Score

    private void RecalcScore()
    {
        string keyGlobal = "Level_" + (GameSettings.instance.selectedWorld + 1) + "_" + (GameSettings.instance.selectedLevel + 1).ToString("d2");

        totalScore = 0;
        int loadedScore = 0;

        // Without a GameStatusSingleplayer the screen uses fixed values: levelScore 1000,
        // ballsBonus 3000 and totalStars 4.
        if (GameStatusSingleplayer.instance)
        {
            levelScore = GameStatusSingleplayer.instance.GetScore();
        }
        else
        {
            levelScore = 1000;
        }
        loadedScore = levelScore;

        // Shrinks the level score text for values beyond four digits, of either sign.
        if (levelScore > 9999)
        {
            levelScoreText.transform.localScale = Vector3.one * 0.85f;
        }
        else if (levelScore < -9999)
        {
            levelScoreText.transform.localScale = Vector3.one * 0.8f;
        }

        float limit = 30.0f;
        if (GameStatusSingleplayer.instance)
        {
            limit = GameStatusSingleplayer.instance.levelConfig.timeLimit;
        }

        float modifier = 0.0f;
        if (GameSettings.instance && limit > 0.0f)
        {
            // modifier is bonus points per second left. It stays zero when GameSettings is missing
            // or the limit is not positive, which makes the time bonus zero.
            modifier = GameSettings.instance.timeBonus / limit;
        }

        activeStars = 0;

        if (GameStatusSingleplayer.instance)
        {
            // Seconds left, clamped to 0..limit, times modifier. Example: limit 30,
            // GameSettings.timeBonus 3000 and GameEndTime 12 give 18 * 100 = 1800.
            timeBonus = (int)(Mathf.Clamp(limit - GameStatusSingleplayer.instance.GameEndTime(), 0, limit) * modifier);
        }

        loadedScore += timeBonus;

        // Saves the speedy flag using the same speedyScore test that UpdateStars later uses to
        // show the perfect icon.
        if (GameStatusSingleplayer.instance && timeBonus >= GameStatusSingleplayer.instance.levelConfig.speedyScore)
        {
            GameSettings.instance.SetLevelSpeedy();
        }

        if (GameStatusSingleplayer.instance)
        {
            // 1000 points per remaining ball.
            ballsBonus = GameStatusSingleplayer.instance.GetBalls() * 1000;
        }
        else
        {
            ballsBonus = 3000;
        }
        loadedScore += ballsBonus;

        if (loadedScore <= 0)
        {
            Achievements.instance.reportAchievement("G3");
        }

        if (GameStatusSingleplayer.instance && GameStatusSingleplayer.instance.levelConfig)
        {
            // Stars come from the combined score, bonuses included, not from levelScore alone.
            totalStars = GameStatusSingleplayer.instance.levelConfig.CheckStars(loadedScore);
        }
        else
        {
            totalStars = 4;
        }

        // Three or more stars select the star variant of the success sound; a combined score of
        // zero or below plays no success sound.
        if (loadedScore > 0 && GameStatusSingleplayer.instance)
        {
            if (totalStars >= 3)
            {
                GameStatusSingleplayer.instance.PlaySuccessStars();
            }
            else
            {
                GameStatusSingleplayer.instance.PlaySuccess();
            }
        }

        if (loadedScore <= hiscore)
        {
            // hide button when new hiscore wasn't made
            if (slideCommunityAnimation)
            {
                slideCommunityAnimation.gameObject.SetActive(false);
            }
        }

        // Shows the better of the stored hiscore and this result.
        hiscoreText.text = Mathf.RoundToInt(Mathf.Max(hiscore, loadedScore)).ToString();

		if (GameSettings.instance) 
		{
	        // The stored score and stars are each only raised, never lowered. They are compared
	        // separately, so a run can raise one without the other.
	        if (loadedScore > GameSettings.instance.GetLevelScore ())
			{
	            GameSettings.instance.SetLevelScore(loadedScore);
			}

	        if (totalStars > GameSettings.instance.GetLevelStars())
			{
	            GameSettings.instance.SetLevelStars(totalStars);
			}

	        GameSettings.instance.RecalcStars();

			unlocked = GameStatusSingleplayer.instance && GameStatusSingleplayer.instance.CheckUnlocked();

	        int maxWorlds = GameSettings.instance.maxWorlds;

	        int worldStars = 0;

	        // Checks every world, not just the selected one, and reports FP plus the one-based
	        // world number for each world with at least 60 stars, on every completion.
	        for (int i = 0; i < maxWorlds; ++i)
	        {
	            worldStars = GameSettings.instance.worldSettings[i].GetStars();

	            if (worldStars >= 60)
	            {
	                Achievements.instance.reportAchievement("FP" + (i + 1));
	            }
	        }
		}
    }

    #endregion
}
