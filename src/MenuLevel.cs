/*
 * Drives one level button in the level-select menu. On fade-in it sets the lock state and at once
 * shows the stars and speedy sticker earned earlier. It schedules those earned since the last
 * visit to pop in with a sound. SwitchScore flips the panel with a rotation animated in Update,
 * swapping stars and score once the rotation reaches the halfway point. The static delay is shared
 * by every instance, so reveals across all buttons are staggered rather than simultaneous.
 */
using UnityEngine;


public class MenuLevel : MonoBehaviour
{
    public GuiStar[] stars;
    public CustomTextMesh score;
    public GameObject levelName;
    public GameObject speedySticker;
    public LocalizationTextMesh worldNameText;
    public LocalizationTextMesh worldNumText;
    public GameObject[] worldNumStickers;
    public AudioClip collectedStarAudio;
    public AudioClip collectedSpeedyAudio;

    [HideInInspector]
    public int levelNum;


    private bool showStars;
    private bool switchMode; // show star or score on the flip
    private float angle; // flip angle
    private int starsNum;
    private int prevStarsNum;
    /// <summary>
    /// Shared by all level buttons and only increased here; each scheduled reveal adds 0.05 to 0.13
    /// seconds, so later reveals on any button start later.
    /// </summary>
    public static float delay;
    private MenuButton button;


    void Awake()
    {
        button = (MenuButton)gameObject.GetComponent(typeof(MenuButton));
        levelNum = button.intValue;

        DisableAllStars();

        showStars = true;
        switchMode = false;

        foreach (GameObject obj in worldNumStickers)
        {
            obj.SetActive(false);
        }

        AudioManager.LoadSFX(ref collectedStarAudio);
        AudioManager.LoadSFX(ref collectedSpeedyAudio);
    }


    void OnDisable()
    {
        if (audio)
        {
            audio.enabled = false;
        }

        speedySticker.animation.Rewind();
        speedySticker.animation.Stop();

        // Cancels pending star and speedy reveals so they do not fire while the button is hidden.
        CancelInvoke();
    }


    void Update()
    {
        if (angle > 0f)
        {
            // The flip runs at 800 degrees per second, so a 180 degree flip lasts about 0.23
            // seconds.
            angle -= Time.deltaTime * 800;
            if (angle <= 0f) angle = 0f;

            Quaternion r;
            // At or below 90 degrees the panel is past edge-on, so the content swap is applied and
            // the rotation runs from -90 back to 0; above 90, 180 gives -360, facing forward, and
            // 100 gives -280, near edge-on.
            if (angle <= 90f)
            {
                if (switchMode)
                {
                    ShowStars(showStars);
                }
                r = Quaternion.Euler(-angle, 180, 0);
            }
            else
            {
                r = Quaternion.Euler(-angle - 180f, 180, 0);
            }
            score.transform.parent.localRotation = r; // include particle system

        }
    }


    void OnFadeIn()
    {

        // handle lock/unlock case
        int lvlIdx = button.intValue - 1;
        int unlockedLevelIdx = GameSettings.instance.GetUnlockedLevel();
        // Locked when the level number exceeds the highest unlocked level, unless everything was
        // unlocked by purchase.
        bool locked = (unlockedLevelIdx < button.intValue) && !GameSettings.instance.iapUnlockAll;

        if (GameSettings.instance.selectedWorld == GameSettings.instance.commingSoonWorld && 
            button.intValue > 2)
        { // always lock comming soon's 3rd, 4th and 5th levels
            locked = true;
        }
        // In the non-full version, worlds from index androidFreeWorlds - 1 onward open only the
        // level with index androidFreeLevel - 1, overriding both rules above.
        if (!GameSettings.fullVersion && GameSettings.instance.selectedWorld >= GameSettings.instance.androidFreeWorlds - 1)
        {
            if (lvlIdx != GameSettings.instance.androidFreeLevel - 1)
            {
                locked = true;
            }
            else
            {
                locked = false;
            }
        }

        if (locked)
        {
            button.Lock(true);
            levelName.renderer.enabled = false;
        }
        else
        {
            button.Lock(false);
            levelName.renderer.enabled = true;
        }


        if (!GameSettings.fullVersion && GameSettings.instance.selectedWorld >= GameSettings.instance.androidFreeWorlds - 1)
        {
            // Here the visual lock from Lock stays but the flag is cleared, so ShowStars and
            // SwitchScore treat the button as unlocked.
            button.locked = false;
        }

        starsNum = GameSettings.instance.GetLevelStars(lvlIdx);
        prevStarsNum = GameSettings.instance.GetPrevLevelStars(lvlIdx);
        // Previous counts are reset after reading so the same stars are not animated again on the
        // next fade-in.
        GameSettings.instance.ResetPrevLevelStars(lvlIdx);

        bool speedyEarned = GameSettings.instance.GetLevelSpeedy(lvlIdx);
        bool prevSpeedyEarned = GameSettings.instance.GetPrevLevelSpeedy(lvlIdx);
        GameSettings.instance.ResetPrevLevelSpeedy(lvlIdx);


        DisableAllStars();

        // show previously earned stars
        for (int i = 0; i < prevStarsNum; ++i)
        {
            stars[i].Toggle(true);
        }


        // show newly earned stars
        if (prevStarsNum != starsNum)
        {
            // Example: 1 star before and 3 now shows star 1 at once, then ShowNewStar2 at delay d
            // and ShowNewStar3 about 0.05 to 0.13 seconds later.
            for (int i = prevStarsNum; i < starsNum; ++i)
            {
                if (i == 0)
                {
                    Invoke("ShowNewStar1", delay);
                }
                else if (i == 1)
                {
                    Invoke("ShowNewStar2", delay);
                }
                else if (i == 2)
                {
                    Invoke("ShowNewStar3", delay);
                }

                delay += Random.Range(0.05f, 0.13f);
            }
        }

        if (!prevSpeedyEarned && speedyEarned)
        {
            speedySticker.renderer.enabled = false; // Invoke() show it
            Invoke("ShowSpeedy", delay);
            delay += Random.Range(0.05f, 0.13f);
        }
        else
        {
            speedySticker.renderer.enabled = prevSpeedyEarned;
        }


        // final score info
        int levelScore = GameSettings.instance.GetLevelScore(button.intValue - 1);
        // A level without stars shows 0 whatever score is stored.
        if (starsNum > 0)
        {
            score.text = levelScore.ToString();
        }
        else
        {
            score.text = "0";
        }


        ShowStars(showStars);

        if ((GameSettings.instance.selectedWorld) < worldNumStickers.Length)
        {
            worldNumStickers[GameSettings.instance.selectedWorld].SetActive(true);
        }
    }


    void OnFadeOut()
    {
        DisableAllStars();

        foreach (GameObject obj in worldNumStickers)
        {
            obj.SetActive(false);
        }
    }


    void ShowNewStar1()
    {
        PlayAudio();
        stars[0].Toggle(true);
    }


    void ShowNewStar2()
    {
        PlayAudio();
        stars[1].Toggle(true);
    }


    void ShowNewStar3()
    {
        PlayAudio();
        stars[2].Toggle(true);
    }


    void ShowSpeedy()
    {
        speedySticker.renderer.enabled = true;

        if (audio)
        {
            if (!audio.enabled)
            {
                audio.enabled = true;
                audio.clip = null;
            }
            if (GameSettings.IsSoundEnabled())
            {
                audio.PlayOneShot(collectedSpeedyAudio);
            }
        }
        speedySticker.animation.Play();
    }


    void PlayAudio()
    {
        // Plays only while the source is disabled; enabling it here blocks further star sounds
        // until OnDisable disables it again.
        if (audio && !audio.enabled)
        {
            audio.enabled = true;
            audio.clip = collectedStarAudio;
            audio.Play();
        }
    }

    
    void DisableAllStars()
    {
        // The stars array must hold at least three entries.
        for (int i = 0; i < 3; ++i)
        {
            stars[i].Toggle(false);
        }
    }


    void SwitchScore()
    {
        CancelInvoke();
        DisableAllStars();

        for (int i = 0; i < starsNum; ++i)
        {
            stars[i].Toggle(true);
        }

        // A locked button toggles the mode without animation; an unlocked one flips only when no
        // flip is running, starting between 100 and 259 degrees.
        if (button.locked)
        {
            showStars = !showStars;
        }
        else if (angle <= 0f)
        {
            showStars = !showStars;
            angle = 180 + Random.Range(-80, 80);
            switchMode = true;
        }
    }



    private void ShowStars(bool show)
    {
        // A locked button hides stars, score and the speedy sticker; otherwise exactly one of
        // stars or score is shown.
        bool toggleStar = (show && !button.locked);
        bool toggleScoreText = (!show && !button.locked);
        for (int i = 0; i < 3; ++i)
        {
            stars[i].gameObject.SetActive(toggleStar);
        }
        score.renderer.enabled = toggleScoreText;
        speedySticker.SetActive(!button.locked);
    }
}
