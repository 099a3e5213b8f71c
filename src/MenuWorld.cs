using UnityEngine;

public class MenuWorld : MonoBehaviour
{
    public CustomTextMesh score;
    public CustomTextMesh scoreClassic;
    public CustomTextMesh stars;
    public CustomTextMesh starsEndlessUnlock;
    public GuiStar starIcon;
    public GameObject stats;
    public GameObject fxUpdate;
    public CustomTextMesh required;

    public Color lightColor;
    public float lightIntensity;
    public float lightRange;

    public CustomTextMesh scoreToBeatNick;
    public CustomTextMesh scoreToBeatValue;
    public Texture2D scoreToBeatDefaultTexture;
    public Renderer scoreToBeatAvatar;


    public GameObject padlock;

    [HideInInspector]
    public PadlockExplosion padlockDest;
    public Rigidbody padlockBody;
    public Transform padlockDestPivot;
    public PadlockExplosion padlockDestPrefab;
    public GameObject padlockEndless;

    public GameObject plateEndless;
    

    public AudioClip audioClick;
    public AudioClip audioScoreUpdated;
    public AudioClip audioScoreStart;

    float currentStars = 0.0f;
    float currentScoreClassic = 0;
    float currentScoreNormal = 0;
    float deltaStars = 0;
    float deltaScoreClassic = 0;
    float deltaScoreNormal = 0;

    int targetStars = 0;
    int targetScoreClassic = 0;
    int targetScoreNormal = 0;

    bool refreshStats = false;

    int unlockedEndless = 0;
    int unlockedWorld = 0;

    float refreshStatsDelay;

    LocalizationTextMesh scoreToBeatNickLocText;


    public MenuButton[] buttons;
    MenuButton buttonEndless;

    int worldNum;

	void Awake()
    {
        worldNum = buttons[0].intValue;
        foreach(MenuButton b in buttons)
        {
            if(b != null)
            {
                b.intValue = worldNum;

                if(b.buttonType == ButtonType.Classic && b.parentButton == null)
                {
                    buttonEndless = b;
                }
            }
        }

        if(padlockBody)
        {
            padlockStartPosition = padlockBody.transform.position;
            padlockStartRotation = padlockBody.transform.rotation;
        }
        
        AudioManager.LoadSFX(ref audioClick);
        AudioManager.LoadSFX(ref audioScoreUpdated);
        AudioManager.LoadSFX(ref audioScoreStart);

        scoreToBeatNickLocText = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();

        unlockedEndless = PlayerPrefs.GetInt("UnlockEndless");

        GameCenterWrapper.EventUpdateScoreToBeat += EvUpdateScoreToBeat;
	}

    void OnEnable()
    {
        scoreToBeatValue.text = string.Empty;
        scoreToBeatNick.text = string.Empty;
    }

    void OnDisable()
    {
        FinishedScoreAudio();

        if (padlockBody && padlockBody.gameObject.activeSelf && padlockBody)
        {
            padlockBody.transform.position = padlockStartPosition;
            padlockBody.transform.rotation = padlockStartRotation;
        }
    }

    void OnDestroy()
    {
        GameCenterWrapper.EventUpdateScoreToBeat -= EvUpdateScoreToBeat;
    }

    void OnFadeIn()
    {
        int newWorldNum = worldNum - 1;

        if(newWorldNum < 0)
        {
            this.enabled = false;
            return;
        }

        refreshStats = false;

        int missingStars = GameSettings.instance.GetWorldStarsRequired(newWorldNum) - GameSettings.instance.totalStars;
        int unlocked = GameSettings.instance.unlockedWorld;
#if UNITY_ANDROID
        if(!GameSettings.fullVersion)
        {
            unlocked = Mathf.Min(unlocked, GameSettings.instance.androidFreeWorlds);
        }
#endif


        if (missingStars <= 0 || GameSettings.instance.iapUnlockAll || unlocked > newWorldNum)
            LockButtons(false);
        else
            LockButtons(true);

        if (!GameSettings.instance.IsEndlessUnlocked(newWorldNum))
        {
            if (padlockEndless)
            {
                buttonEndless.gameObject.SetActive(false);
                padlockEndless.SetActive(true);
            }
        }
        else if(buttonEndless)
        {
            buttonEndless.gameObject.SetActive(true);
            if (padlockEndless)
                padlockEndless.SetActive(false);
        }

        if(unlockedEndless > 0 && unlockedEndless == worldNum)
        {
            plateEndless.SetActive(false);
        }

        currentScoreClassic = GameSettings.instance.GetPrevWorldScoreClassic(newWorldNum);
        scoreClassic.SetText(Mathf.RoundToInt(currentScoreClassic).ToString());
        targetScoreClassic = GameSettings.instance.GetWorldScoreClassic(newWorldNum);
        GameSettings.instance.ResetPrevWorldScoreClassic(newWorldNum);

        currentScoreNormal = GameSettings.instance.GetPrevWorldScore(newWorldNum);
        score.SetText(Mathf.RoundToInt(currentScoreNormal).ToString());
        targetScoreNormal = GameSettings.instance.GetWorldScore(newWorldNum);
        GameSettings.instance.ResetPrevWorldScore(newWorldNum);

        currentStars = GameSettings.instance.GetPrevWorldStars(newWorldNum);
        stars.SetText(Mathf.RoundToInt(currentStars).ToString() + "/60");
        starsEndlessUnlock.SetText(Mathf.RoundToInt(currentStars).ToString() + "/60");
        targetStars = GameSettings.instance.GetWorldStars(newWorldNum);
        GameSettings.instance.ResetPrevWorldStars(newWorldNum);

        deltaStars = targetStars - currentStars;
        deltaScoreClassic = targetScoreClassic - currentScoreClassic;
        deltaScoreNormal = targetScoreNormal - currentScoreNormal;

        string boardId = GameStatusSingleplayer.GetBoardName(worldNum);
        HighScore score_to_beat = GameCenterWrapper.instance.GetHiscoreToBeat(boardId, targetScoreClassic);
        if (score_to_beat != null)
        {
            UpdateToBeatPhoto(score_to_beat.playerId);
            scoreToBeatNick.text = score_to_beat.alias;
            scoreToBeatValue.text = score_to_beat.score.ToString();
            if (scoreToBeatNickLocText != null)
            {
                scoreToBeatNickLocText.SetForced(true);
                scoreToBeatNickLocText.UpdateCharacterSize();
            }
        }
        else
        {
            if (scoreToBeatNickLocText != null)
            {
                scoreToBeatNickLocText.SetForced(false);
                scoreToBeatNickLocText.ResetText();
            }
            scoreToBeatValue.text = string.Empty;
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }


        if(targetScoreClassic <= currentScoreClassic)
        {
            targetScoreClassic = -1;
        }

        if (targetScoreNormal <= currentScoreNormal)
        {
            targetScoreNormal = -1;
        }

        if (targetStars <= currentStars)
        {
            targetStars = -1;
        }

        if (buttons[0].locked)
        {
            required.text = missingStars.ToString();
        }
        else
        {
            if(required && required.transform.parent.gameObject.active)
                required.transform.parent.gameObject.SetActive(false);
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (Camera.main)
        {
            Vector3 cameraPos = Camera.main.transform.parent.position;
            cameraPos.z = 0;

            Vector3 pos = transform.position;
            pos.y = 0;
            pos.z = 0;

            float dist = (cameraPos - pos).sqrMagnitude;
            if (dist <= 0.1f)
            {
                if (!refreshStats)
                {
                    refreshStats = true;
                    refreshStatsDelay = 0.3f;

                    if (targetStars > currentStars || targetScoreNormal > currentScoreNormal || targetScoreClassic > currentScoreClassic)
                    {
                        MenuManager.instance.EnableInput(false);
                    }

                    if (unlockedEndless > 0 && !plateEndless.activeSelf)
                    {
                        Invoke("EndlessFade", 0.5f);
                        Invoke("AnimEndless", 1.2f);
                    }
                }
            }
			
			if(dist <= 15.0f && MenuManager.instance.IsInputEnabled())
			{
                if (MenuManager.instance.currentMenu && MenuManager.instance.currentMenu.slider && MenuManager.instance.currentMenu.slider.acticated)
                {
					GameSettings.instance.selectedWorld = buttons[0].intValue - 1;// world data game scene number
				}
			}
        }

        if(refreshStatsDelay > 0.0f)
        {
            refreshStatsDelay -= Time.deltaTime;
        }

        if(refreshStats && refreshStatsDelay <= 0.0f)
        {
            if (targetScoreNormal > 0 || targetScoreClassic > 0 || targetStars > 0)
            {
                if (targetScoreNormal > 0 && currentScoreNormal >= targetScoreNormal - 0.9f)
                {
                    currentScoreNormal = targetScoreNormal;
                    targetScoreNormal = -1;
                    FinishedScoreAudio();

                    // Score updated
                    GameObject fxGreen = null;
                    fxGreen = (GameObject)Instantiate(fxUpdate, score.GetCenterPosition(), Quaternion.identity);
                    if(fxGreen)
                        fxGreen.transform.parent = score.transform;
                }

                if (targetScoreClassic > 0 && currentScoreClassic >= targetScoreClassic - 0.9f)
                {
                    currentScoreClassic = targetScoreClassic;
                    targetScoreClassic = -1;
                    FinishedScoreAudio();

                    // Score updated
                    GameObject fxGreen = null;
                    fxGreen = (GameObject)Instantiate(fxUpdate, scoreClassic.GetCenterPosition(), Quaternion.identity);
                    if (fxGreen)
                        fxGreen.transform.parent = scoreClassic.transform;
                }

                if (targetStars > 0 && currentStars >= targetStars - 0.9f)
                {
                    currentStars = targetStars;
                    targetStars = -1;

                    GameObject g = (GameObject)Instantiate(fxUpdate, stars.GetCenterPosition(), Quaternion.identity);
                    if (g)
                    {
                        g.transform.parent = starIcon.transform;
                    }

                    if (starsEndlessUnlock.gameObject.activeInHierarchy)
                    {
                        g = (GameObject)Instantiate(fxUpdate, starsEndlessUnlock.GetCenterPosition(), Quaternion.identity);
                        if (g)
                        {
                            g.transform.parent = starsEndlessUnlock.transform;
                        }
                    }

                    if (starIcon)
                    {
                        starIcon.Toggle(false);
                        starIcon.Toggle(true);
                    }
                }

                if (targetScoreClassic > 0)
                {
                    currentScoreClassic += deltaScoreClassic * Time.deltaTime * 1.0f;
                    currentScoreClassic = Mathf.Min(currentScoreClassic, targetScoreClassic);

                    UpdateScoreAudio();
                }
                scoreClassic.SetText(Mathf.RoundToInt(currentScoreClassic).ToString());


                if (targetScoreNormal > 0)
                {
                    currentScoreNormal += deltaScoreNormal * Time.deltaTime * 1.0f;
                    currentScoreNormal = Mathf.Min(currentScoreNormal, targetScoreNormal);

                    UpdateScoreAudio();

                }


                if (targetStars > 0)
                {
                    currentStars += deltaStars * Time.deltaTime * 0.8f;
                    currentStars = Mathf.Min(currentStars, targetStars);
                }

                score.SetText(Mathf.RoundToInt(currentScoreNormal).ToString());

                stars.SetText(Mathf.RoundToInt(currentStars).ToString() + "/60");
                starsEndlessUnlock.SetText(Mathf.RoundToInt(currentStars).ToString() + "/60");

                if (targetStars <= 0 && targetScoreNormal <= 0 && targetScoreClassic <= 0)
                {
                    MenuManager.instance.EnableInput(true);
                    refreshStats = false;
                }
            }
        }
	}

    void UpdateScoreAudio()
    {
        if (!this.audio.isPlaying)
        {
            this.audio.clip = audioClick;
            this.audio.loop = true;
            this.audio.pitch = 1.0f;
            this.audio.Play();

            if (GameSettings.IsSoundEnabled())
                this.audio.PlayOneShot(audioScoreStart);
        }
    }

    void FinishedScoreAudio()
    {
        if (this.audio.loop)
        {
            this.audio.clip = null;
            this.audio.loop = false;

            AudioSource.PlayClipAtPoint(audioScoreUpdated, this.transform.position);
        }
    }

    public void Unlock()
    {
        padlock.SetActive(false);
        CreatePadlockDestroyed();
        padlockDest.gameObject.SetActive(true);
        padlockDest.Explode();            
    }

    void LockButtons(bool locked)
    {
        foreach (MenuButton b in buttons)
        {
            if (b != null)
            {
                // Leaderboards back button can't be disabled
                if(b.buttonType != ButtonType.Leaderboards && b.buttonType != ButtonType.UnlockAll)
                {
                    b.Lock(locked);
                    b.locked = locked;
                }
            }
        }
        if (locked)
        {
            padlock.SetActive(true);
        }
        else
        {
            padlock.SetActive(false);
        }
    }

    void EnableColliders(bool enable)
    {
        foreach (MenuButton b in buttons)
        {
            if (b != null)
            {
                b.collider.enabled = enable;
            }
        }
    }

    void AnimEndless()
    {
        plateEndless.SetActive(true);
        plateEndless.animation.Play();

        PlayerPrefs.SetInt("UnlockEndless", 0);
        unlockedEndless = 0;
    }

    void EndlessFade()
    {
        MenuManager.instance.UnlockEndless();
    }

    public void UpdateToBeatPhoto(string id)
    {
        Texture2D playerPhoto = GameCenterWrapper.instance.GetPlayerPhoto(id);

        if (playerPhoto)
        {
            scoreToBeatAvatar.material.mainTexture = playerPhoto;
        }
        else
        {
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }
    }

    void EvUpdateScoreToBeat(string category)
    {
        if (this.gameObject.activeSelf)
        {
            string boardId = GameStatusSingleplayer.GetBoardName(worldNum);
            if (category == boardId)
            {
                int value = GameSettings.instance.GetWorldScoreClassic(worldNum - 1);
                HighScore scoreToBeat = GameCenterWrapper.instance.GetHiscoreToBeat(boardId, value);
                if (scoreToBeat != null)
                {
                    UpdateToBeatPhoto(scoreToBeat.playerId);
                    scoreToBeatNick.text = scoreToBeat.alias;
                    scoreToBeatValue.text = scoreToBeat.score.ToString();
                    if (scoreToBeatNickLocText != null)
                    {
                        scoreToBeatNickLocText.SetForced(true);
                        scoreToBeatNickLocText.UpdateCharacterSize();
                    }
                }
            }
        }
    }


    public void CreatePadlockDestroyed()
    {
        if(!padlockDest)
        {
            padlockDest = (PadlockExplosion)Instantiate(padlockDestPrefab, padlockDestPivot.transform.position, padlockDestPivot.transform.rotation);
            padlockDest.transform.parent = padlockDestPivot.parent;
            padlockDest.transform.localScale = padlockDestPivot.localScale;
        }
    }

    Vector3 padlockStartPosition;
    Quaternion padlockStartRotation;



} // class
