/*
 * Fills the main menu's stats panel on each fade-in with star and score totals, the speedy count,
 * whether the challenge button shows, and the leaderboard entry to beat. That entry comes from
 * GameCenterWrapper on fade-in and also later through its static score-to-beat event. Awake
 * subscribes to that event and OnDestroy removes the handler, so results that arrive while the
 * panel is open still refresh the nick, score and avatar.
 */
using UnityEngine;


public class MenuInfo : MonoBehaviour
{

    public CustomTextMesh collectedStars;
    public CustomTextMesh totalScore;
    public MenuButton challengeButton;
    public CustomTextMesh scoreToBeatNick;
    public CustomTextMesh scoreToBeatValue;
    public Texture2D scoreToBeatDefaultTexture;
    public Renderer scoreToBeatAvatar;
    public CustomTextMesh speedyValue;
    public IDNews iDNews;

    private LocalizationTextMesh scoreToBeatNickLocText;

    void Awake()
    {
        scoreToBeatNickLocText = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();

        GameCenterWrapper.EventUpdateScoreToBeat += EvUpdateScoreToBeat;
    }


    void OnDestroy()
    {
        // The event is static, so without this removal it would keep calling into a destroyed
        // component.
        GameCenterWrapper.EventUpdateScoreToBeat -= EvUpdateScoreToBeat;
    }


    void OnFadeIn()
    {
        if (iDNews != null)
        {
            iDNews.DisableIconAnim();
        }

        if (collectedStars)
        {
            // Stats are recalculated first so the star count reflects the latest progress.
            GameSettings.instance.RecalcStats();
            collectedStars.text = GameSettings.instance.totalStars.ToString() + "/486";
        }

        int score = GameSettings.instance.totalScore;
        if (totalScore)
        {
            totalScore.text = score.ToString();
        }

        string category = GameSettings.gameIDPrefix + "ScoreGlobal";

        // Hidden if challenges are unavailable, the button is locked, the score is not positive,
        // or a challenge was already sent for this exact score in this category.
        if (!GameCenterWrapper.instance.isGCChallengeAvailable() || challengeButton.locked || score <= 0
            || GameCenterWrapper.instance.isChallengeSent(score, category))
        {
            challengeButton.gameObject.SetActive(false);
        }
        else
        {
            challengeButton.gameObject.SetActive(true);
        }


        speedyValue.text = GameSettings.instance.GetSpeedyCount().ToString() + "/162";

        // A null result means no entry to beat, so the panel falls back to the localized nick, an
        // empty value and the default avatar.
        HighScore hs = GameCenterWrapper.instance.GetHiscoreToBeat(category, score);

        if (hs != null)
        {
            UpdateToBeatPhoto(hs.playerId);

            scoreToBeatNick.text = hs.alias;
            scoreToBeatValue.text = hs.score.ToString();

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
                // no longer using the forced text
                scoreToBeatNickLocText.SetForced(false);
                scoreToBeatNickLocText.ResetText();
            }

            scoreToBeatValue.text = string.Empty;
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }
    }


    public void UpdateToBeatPhoto(string id)
    {
        Texture2D photo = GameCenterWrapper.instance.GetPlayerPhoto(id);
        if (photo)
        {
            scoreToBeatAvatar.material.mainTexture = photo;
        }
        else
        {
            scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
        }
    }


    private void EvUpdateScoreToBeat(string category)
    {
        // Ignores other leaderboards and updates while inactive; unlike OnFadeIn, a null result
        // leaves the shown entry in place.
        if (gameObject.activeSelf && category == GameSettings.gameIDPrefix + "ScoreGlobal")
        {
            HighScore hs = GameCenterWrapper.instance.GetHiscoreToBeat(GameSettings.gameIDPrefix + "ScoreGlobal", GameSettings.instance.totalScore);
            if (hs != null)
            {
                UpdateToBeatPhoto(hs.playerId);

                scoreToBeatNick.text = hs.alias;
                scoreToBeatValue.text = hs.score.ToString();

                if (scoreToBeatNickLocText != null)
                {
                    scoreToBeatNickLocText.SetForced(true);
                    scoreToBeatNickLocText.UpdateCharacterSize();
                }
            }
        }
    }
}
