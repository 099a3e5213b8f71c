/*
 * Keeps one level's score, star count and speedy flag in memory, backed by secure PlayerPrefs keys
 * made of a prefix and the level name. When GameSettings.useICloud is set, they are also mirrored
 * to cloud storage. LoadScore sets the name that every key uses, reconciles local and cloud copies
 * by keeping the better value on both sides, and records the loaded values as the prev fields.
 */
using UnityEngine;

[System.Serializable]
public class MarketingAvatar
{
    public string playerName;
    public string avatarPath;
    public int score;
}

public class LevelSettings
{
    private string name;

    private int score_local;
    /// <summary>
    /// Each setter stores the value and writes it through at once, plus the cloud copy when
    /// useICloud is set; the prev fields are left unchanged.
    /// </summary>
    public int score
    {
        get
        {
            return score_local;
        }
        set
        {
            score_local = value;
            PlayerPrefsWrapper.SetIntSecure("lvlSc" + name, value);
            if (GameSettings.useICloud)
                PlayerPrefsWrapper.SetIntSecureCloud("lvlSc" + name, value);
        }
    }
    private int stars_local;
    public int stars
    {
        get
        {
            return stars_local;
        }
        set
        {
            stars_local = value;
            PlayerPrefsWrapper.SetIntSecure("lvlSt" + name, value);
            if (GameSettings.useICloud)
                PlayerPrefsWrapper.SetIntSecureCloud("lvlSt" + name, value);
        }
    }
    private bool speedy_local;
    public bool speedy
    {
        get
        {
            return speedy_local;
        }
        set
        {
            speedy_local = value;
            PlayerPrefsWrapper.SetIntSecure("speedy" + name, value ? 1 : 0);
            if (GameSettings.useICloud)
                PlayerPrefsWrapper.SetIntSecureCloud("speedy" + name, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Values as of the last LoadScore or Reset, kept apart from later changes made through the
    /// setters.
    /// </summary>
    public int prevStars;
    public int prevScore;
    public bool prevSpeedy;
    
    public void Reset()
    {
        // Only local keys are zeroed. With useICloud, a later LoadScore finds the higher cloud
        // values and copies them back.
        PlayerPrefsWrapper.SetIntSecure("lvlSc" + name, 0);
        PlayerPrefsWrapper.SetIntSecure("lvlSt" + name, 0);
        PlayerPrefsWrapper.SetIntSecure("speedy" + name, 0);
        prevScore = score_local = 0;
        prevStars = stars_local = 0;
        prevSpeedy = speedy_local = false;
    }

    public int LoadScore(string level_name)
    {
        // The name stored here forms every key the setters and Reset use, so this must run before
        // them.
        name = level_name;
        score_local = PlayerPrefsWrapper.GetIntSecure("lvlSc" + name, 0);
        stars_local = PlayerPrefsWrapper.GetIntSecure("lvlSt" + name, 0);
        speedy_local = PlayerPrefsWrapper.GetIntSecure("speedy" + name, 0) != 0;
        if (GameSettings.useICloud)
        {
            int icloud_score = PlayerPrefsWrapper.GetIntSecureCloud("lvlSc" + name, 0);
            int icloud_stars = PlayerPrefsWrapper.GetIntSecureCloud("lvlSt" + name, 0);
            bool icloud_speedy = PlayerPrefsWrapper.GetIntSecureCloud("speedy" + name, 0) != 0;
            // The higher score wins on both sides: local 1200 and cloud 1500 give 1500 written
            // locally; local 1800 and cloud 1500 write 1800 to the cloud. Stars follow the same
            // rule.
            if (icloud_score > score_local)
            {
                score_local = icloud_score;
                PlayerPrefsWrapper.SetIntSecure("lvlSc" + name, score_local);
            }
            else if (icloud_score < score_local)
                PlayerPrefsWrapper.SetIntSecureCloud("lvlSc" + name, score_local);
            if (icloud_stars > stars_local)
            {
                stars_local = icloud_stars;
                PlayerPrefsWrapper.SetIntSecure("lvlSt" + name, stars_local);
            }
            else if (icloud_stars < stars_local)
                PlayerPrefsWrapper.SetIntSecureCloud("lvlSt" + name, stars_local);
            // A true speedy flag on either side wins and is copied to the side that lacks it.
            if (icloud_speedy && !speedy_local)
            {
                speedy_local = true;
                PlayerPrefsWrapper.SetIntSecure("speedy" + name, 1);
            }
            else if (!icloud_speedy && speedy_local)
                PlayerPrefsWrapper.SetIntSecureCloud("speedy" + name, 1);
        }
        // The prev fields capture the reconciled values, and the reconciled score is returned.
        prevStars = stars;
        prevScore = score;
        prevSpeedy = speedy;
        return score;
    }
}
