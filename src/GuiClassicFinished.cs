/*
 * Runs the classic-mode results screen. When faded in, it reads the saved best score, saves the
 * new run's score, fills the score-to-beat plate, hides plates that don't apply and starts a timed
 * chain of invoked steps. StartSequence plays the slide animations, then ShowStats sets the state
 * to EndlessScore. Update then counts totalScore up toward targetScore each frame with a looping
 * click sound. When the run score is reached, stars pop and ShowBestScore either starts a second,
 * faster count on the best-score text or ends in Finish. The state field, the three score floats
 * and hiscore are shared by these steps, and OnDisable cancels any pending invoke.
 */
using UnityEngine;


public class GuiClassicFinished : MonoBehaviour 
{
    //Components
    public CustomTextMesh 	totalScoreText;
    public CustomTextMesh 	bestScoreText;
    public CustomTextMesh 	toBeatNameText;
    public CustomTextMesh 	toBeatScoreText;
    /// <summary>
    /// Found in Awake on the name text's object; it may be null, so each use is checked.
    /// </summary>
    private LocalizationTextMesh scoreToBeatNickLocText;
    public GameObject 		hiscoreIcon;
    public GameObject 		bestScoreFx;
    public Renderer 		scoreToBeatAvatar;
	
    //Audio
    public AudioClip 		audioClick;
    public AudioClip 		audioFinish;
    public AudioClip 		audioNewHiscore;
    
    //Slides
    public Animation 		slideAnimation;
    public Animation 		slideNaviAnimation;
    public Animation 		slideChallengeAnimation;
    public Animation 		slideCommunityAnimation;

    //Plates
    public Rigidbody 		mainPlateBody;
    public GameObject[] 	challengePlateWires;
    public GameObject[] 	challengePlateJoints;
    public GameObject 		challengePlateBody;
    /// <summary>
    /// Size of the push NewHiscore_push gives the main plate along world forward.
    /// </summary>
    public float 			hiscoreForce;
    
    //Score update variables
    private ClassicFinishedState classicFinishedState;
    /// <summary>
    /// totalScore is the value being shown, targetScore is where counting stops, and addScore is
    /// the rate in points per second.
    /// </summary>
    private float 			totalScore;
    private float 			targetScore;
    private float 			addScore;
    /// <summary>
    /// Best classic score saved before this run; OnFadeIn reads it before RecalcScore saves the new
    /// one, so it stays the old best for the whole screen.
    /// </summary>
    private int   			hiscore;
        
    private enum ClassicFinishedState
    {
        None,
        EndlessScore,
        BestScore,
        Finish
    }

	[HideInInspector]
	public static bool unlocked;

    /// <summary>
    /// Seconds StartSequence waits before ShowStats starts the counting.
    /// </summary>
    public float 			statsDelay = 0.45f;
	
	void Awake()
    {
        // Reset variables
        classicFinishedState = ClassicFinishedState.None;
        unlocked = false;
        scoreToBeatNickLocText = toBeatNameText.gameObject.GetComponent<LocalizationTextMesh>();
            
        // Disable all children
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;

        hiscore = 0;
        
        // Preload audio
        AudioManager.LoadSFX(ref audioClick);
        AudioManager.LoadSFX(ref audioFinish);
        AudioManager.LoadSFX(ref audioNewHiscore);
    }
	
    void Update()
    {
        // Set only when the run score finishes counting; ShowBestScore is then called after this
        // frame's text has been written.
        bool playStars = false;

        // The count is frame-rate independent: for a run of 2000, addScore is 500, so the count
        // takes about four seconds.
        if(classicFinishedState == ClassicFinishedState.EndlessScore ||
           classicFinishedState == ClassicFinishedState.BestScore)
        {
            // Update score
            totalScore += addScore * Time.deltaTime;
                                
            // Clamp to complete if we are on target
            ClassicFinishedState oldClassicState = classicFinishedState;
            // oldClassicState is saved above because the BestScore branch switches to Finish, and
            // the text update below must still write the final count to the right text.
            if(totalScore >= targetScore)
            {
                // Clamp to target score
                totalScore = targetScore;

                // Play the finish sound
                AudioSource.PlayClipAtPoint(audioFinish, Vector3.zero);

                // Pop stars from the score
                Vector3 offset =  totalScoreText.transform.forward * 0.5f;
                // Reaching the target while counting the run score leaves the state unchanged
                // here; ShowBestScore at the end of Update picks the next state.
                if(classicFinishedState == ClassicFinishedState.EndlessScore)
                {
                    // Create the fx
                    GameObject fx = (GameObject)Instantiate(bestScoreFx, totalScoreText.GetCenterPosition() - offset, Quaternion.identity);
                    
                    // Stick the fx to the text
                    if(fx) { fx.transform.parent = totalScoreText.transform; }
                    
                    // We have played the stars fx
                    playStars = true;
                }
                // Full score and we are on the best score going to pop its stars
                else if(classicFinishedState == ClassicFinishedState.BestScore)
                {
                    // Create the fx
                    GameObject fx = (GameObject)Instantiate(bestScoreFx, bestScoreText.GetCenterPosition() - offset, Quaternion.identity);
                    
                    // Stick the fx to the text
                    if(fx) { fx.transform.parent = bestScoreText.transform; }
                    
                    // We no longer need the best score to be calculated
                    classicFinishedState = ClassicFinishedState.Finish;
                }
                // Lets the current click play out instead of looping again.
                audio.loop = false;
            }
            else 
            {
                // The click is started only when the source is idle, so it is not restarted every
                // frame.
                if(audio.isPlaying == false)
                {
                    audio.clip = audioClick;
                    audio.loop = true;
                    audio.pitch = 1.0f;
                    audio.Play();
                }
            }
            
            // Update the score
            if(oldClassicState == ClassicFinishedState.EndlessScore)
            {
                // With a score of 0 the text keeps the "0" set in OnFadeIn; the value shown is
                // rounded to the nearest integer.
                if(totalScore > 0)
                {
                    totalScoreText.text = Mathf.RoundToInt(totalScore).ToString();
                }
            }
            // Update the best score
            else if(oldClassicState == ClassicFinishedState.BestScore)
            {
                if(totalScore > 0)
                {
                    bestScoreText.text = Mathf.RoundToInt(totalScore).ToString();
                }
            }
        }
        // When score is updated, stop the sound fx
        else if(audio.loop)
        {
            audio.loop = false;
        }

		if(playStars)
		{
            ShowBestScore();
		}
    }

    void OnDisable()
    {
        // Drops pending NewHiscore, StartSequence and ShowStats calls so none fire while the
        // screen is off.
        CancelInvoke();
    }
    
	void OnFadeIn()
	{
        // Stops any counting left from an earlier showing until ShowStats restarts it.
        classicFinishedState = ClassicFinishedState.None;
        
        // Enable gui
        gameObject.SetActiveRecursively(true);
        if(GameSettings.instance)
        {
            // Read before RecalcScore below saves this run, so hiscore is the previous best; a run
            // above it shows the new-hiscore icon two seconds later.
            hiscore = GameSettings.instance.GetScoreClassic();
            if(hiscore < GameStatusSingleplayer.instance.GetScore())
                Invoke("NewHiscore", 2);

            bestScoreText.SetText(hiscore.ToString());
        }

        // Recalc the score
		RecalcScore();
        // RecalcScore leaves totalScore at 0, and the counter text starts from the same value.
        totalScoreText.text = "0";

        // Hide new hiscore fx
        hiscoreIcon.SetActiveRecursively(false);

        // Score to beat
        int world = GameSettings.instance.selectedWorld;
        string boardName = GameStatusSingleplayer.GetBoardName(world + 1);
        // Looks up the score to beat using the higher of this run's score and the saved best; on
        // null the plate is hidden below.
        HighScore toBeat = GameCenterWrapper.instance.GetHiscoreToBeat(boardName, Mathf.Max(GameStatusSingleplayer.instance.GetScore(), GameSettings.instance.GetScoreClassic()));
        if(toBeat != null)
        {
            UpdateToBeatPhoto(toBeat.playerId);
            toBeatNameText.text = toBeat.alias;
            toBeatScoreText.text = toBeat.score.ToString();
            if(scoreToBeatNickLocText != null)
            {
                scoreToBeatNickLocText.SetForced(true);
                scoreToBeatNickLocText.UpdateCharacterSize();
            }
        }
        else
        {
            if(scoreToBeatNickLocText != null)
            {
                scoreToBeatNickLocText.SetForced(false);
                scoreToBeatNickLocText.ResetText();
            }
            // Hides the objects holding the score text and the avatar.
            toBeatScoreText.transform.parent.gameObject.SetActive(false);
            scoreToBeatAvatar.transform.parent.gameObject.SetActive(false);
        }

        // Hide the challenge plate when no challenge can be sent
        int bestScore = (int)Mathf.Max(targetScore, hiscore);
        if(!GameCenterWrapper.instance.isGCChallengeAvailable() ||
           GameCenterWrapper.instance.isChallengeSent(bestScore, boardName) ||
           bestScore <= 0)
        {
            slideChallengeAnimation.gameObject.SetActive(false);
            foreach(GameObject wire in challengePlateWires)
            {
                wire.SetActive(false);
            }
        }
        
         // Play animations
        Invoke("StartSequence", 0.3f);
	}
	
    /// <summary>
    /// Each slide is played only if assigned; counting starts statsDelay seconds after this runs,
    /// which is itself 0.3 seconds after OnFadeIn.
    /// </summary>
    private void StartSequence()
    {
        // Show interface
        if(slideAnimation)
        {
            slideAnimation.Play();
        }
        if(slideNaviAnimation)
        {
            slideNaviAnimation.Play();
        }
        if(slideChallengeAnimation)
        {
            slideChallengeAnimation.Play();
        }
        
        // Show stats
        Invoke("ShowStats", statsDelay);
    }
    
    /// <summary>
    /// Plays the out clips by name; the community slide plays its out clip only while its world y
    /// is at most 10.
    /// </summary>
    private void EndSequence()
    {
        if(slideAnimation)slideAnimation.Play("Slide_Success_out");
        if(slideCommunityAnimation)
        {
            if(slideCommunityAnimation.transform.position.y <= 10.0f)
                slideCommunityAnimation.Play("Slide_Community_new_out");
        }
    }
    
    /// <summary>
    /// Invoked two seconds after OnFadeIn when this run beat the saved best; plays the sound and
    /// shows the icon.
    /// </summary>
    private void NewHiscore()
    {
        AudioSource.PlayClipAtPoint(audioNewHiscore, Vector3.zero);        
        hiscoreIcon.SetActiveRecursively(true);
    }

    private void NewHiscore_push()
    {
        // The force is applied at the icon's parent position rather than the plate's center, so it
        // can also turn the plate.
        mainPlateBody.AddForceAtPosition(Vector3.forward * hiscoreForce, hiscoreIcon.transform.parent.position);
    }

    private void ShowStats()
    {
        // Starts the count in Update; on the free version the ad banner is refreshed too.
        classicFinishedState = ClassicFinishedState.EndlessScore;
        // Refresh banner
        if(GameSettings.fullVersion == false)
        {
            if(ReklamyManaga.instance)
                ReklamyManaga.instance.RefreshBanner();
        }
    }
    
	/// <summary>
	/// Called once, when the run score finishes counting. If the run beat the old best, the
	/// best-score text counts again from 0 to this run's score at twenty times the rate, so 500
	/// points per second becomes 10000. Otherwise counting ends.
	/// </summary>
	private void ShowBestScore()
	{
        if(hiscore < targetScore)
        {
            // Reset the score
            totalScore          = 0;
            if(GameStatusSingleplayer.instance)
            {
                targetScore         = GameStatusSingleplayer.instance.GetScore();
            }
            else
            {
                targetScore         = 1000;
            }
            addScore           *= 20.0f;
            classicFinishedState= ClassicFinishedState.BestScore;
			GameStatusSingleplayer.instance.PlaySuccessStars();
        }
        else
        {
            classicFinishedState= ClassicFinishedState.Finish;
        }
	}
    
    /// <summary>
    /// Sets totalScore to 0 and targetScore to the run score, or to 1000 without a game status. The
    /// rate is a quarter of the target but at least 100, so a score of 200 counts at 100 per second
    /// for two seconds. A higher score is stored as the new classic best, stars are recounted and
    /// the best is saved.
    /// </summary>
    private void RecalcScore()
    {
        // Calculate score
        totalScore          = 0;
        if(GameStatusSingleplayer.instance)
        {
            targetScore         = GameStatusSingleplayer.instance.GetScore();
        }
        else
        {
            targetScore         = 1000;
        }
        int score4text      = (int)targetScore;

        // Speed up the counting
        addScore            = targetScore / 4;
        addScore = Mathf.Max(addScore,100);

        // Update new stars count
        if(GameSettings.instance)
        {
            if(score4text > GameSettings.instance.GetScoreClassic())
            {
                GameSettings.instance.SetScoreClassic(score4text);
            }
            GameSettings.instance.RecalcStars();
        }

        // Hide community if we have not enough points
        if(targetScore <= hiscore && slideCommunityAnimation)
        {
            // hiscore is still the old best here, so the community plate stays only when this run
            // beat it.
            slideCommunityAnimation.gameObject.SetActive(false);
        }
    
        // Save changes
        GameSettings.instance.Save(GameSettings.instance.GetScoreClassic());
	}
	
	/// <summary>
	/// Lets the challenge plate fall. It removes the plate's spring, moves the joint objects under
	/// the plate so they go with it and clears drag. It then adds a random spin of up to 3 plus an
	/// impulse of 10 along the camera's view. It can also be run from the inspector's context menu.
	/// </summary>
	[ContextMenu("Detach")]
	public void Detach()
    {		
        // Remove the plate's spring
        SpringJoint spring = challengePlateBody.GetComponent<SpringJoint>();
        Destroy(spring);

        foreach(GameObject joint in challengePlateJoints)
        {
            joint.transform.parent = challengePlateBody.transform;
        }
        
        // Remove drag
        challengePlateBody.rigidbody.drag = 0;

        // Apply random rotation and forward force
        Vector3 circle      = Random.insideUnitCircle;
        // Rotating 90 degrees about x maps the circle point (x, y) to (x, 0, y), so the spin axis
        // lies in the horizontal plane.
        Vector3 torque      = Quaternion.Euler(90.0f, 0, 0) * circle * 3.0f;
        Vector3 force       = Camera.main.transform.forward * 10.0f;
        challengePlateBody.rigidbody.AddTorque(torque, ForceMode.Impulse);
        challengePlateBody.rigidbody.AddForce(force, ForceMode.Impulse);
    }

    public void UpdateToBeatPhoto(string id)
    {
        // Copies the avatar the menu already holds for this player; the photo, once loaded, replaces
        // it, and the default texture is used only for another player.
        if(id == MenuManager.instance.scoreToBeatPlayerId)
        {
            scoreToBeatAvatar.material.mainTexture = MenuManager.instance.scoreToBeatAvatar.material.mainTexture;
        }

        Texture2D photo = null;
        // An empty id skips the photo lookup.
        if(id != string.Empty)
        {
            photo = GameCenterWrapper.instance.GetPlayerPhoto(id);
        }

        if(photo)
        {
            scoreToBeatAvatar.material.mainTexture = photo;
        }
        else if(id != MenuManager.instance.scoreToBeatPlayerId)
        {
            scoreToBeatAvatar.material.mainTexture = MenuManager.instance.scoreToBeatDefaultTexture;
        }
    }
}
