/*
 * Bridges the game to the Android play-services wrappers as a singleton that persists across
 * scenes: it posts scores, reports and merges achievements, caches leaderboard rows per category
 * and fetches player avatars. Awake subscribes to the score, sign-in and player-info events and
 * restores the stored player ID, highscores and achievements from PlayerPrefs through GetObject
 * and SetObject; OnDestroy unsubscribes and saves them. A sign-in schedules playerAuthenticated,
 * which posts local scores, merges achievements and requests leaderboard rows for
 * loadScoresSucceededAndroid. Player info flows through EvLoadPlayerCompleted, LoadAvatar and
 * DownloadAvatar, and all these paths share the friends map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// One leaderboard row; SetObject serializes arrays of these per category, so the public fields
/// form the stored XML layout.
/// </summary>
[System.Serializable]
public class HighScore
{
    public string playerId;
    public string alias;
    public int score;
}

public class Avatatar
{
    public string url;
    public Material material;
    public Texture2D defaultTexture;
}

/// <summary>
/// Per-player record kept in the friends map; avatarUrl holds the remote address and avatarPath
/// usually a local file, though EvLoadPlayerCompleted writes a URL there for players already known.
/// </summary>
[System.Serializable]
public class GCFriend
{
    public string id;
    public string alias;
    public string avatarPath;
    public Texture2D avatar;
    public string avatarUrl;

    /// <summary>
    /// The parameterless constructor leaves avatarPath and avatar null.
    /// </summary>
    public GCFriend()
    {
        id = string.Empty;
        alias = string.Empty;
        avatarUrl = string.Empty;
    }

    public GCFriend(string strID, string strAlias, string strUrl)
    {
        id = strID;
        alias = strAlias;
        avatarUrl = strUrl;
    }
}
    
public class GameCenterWrapper : MonoBehaviour
{
    public class GCAvatar
    {
        public bool refreshed;
        public Texture2D texture;
    }
    
	public static event System.Action<string> EventLoadUserAvatarSuccess;
	public static event System.Action<string> EventUpdateScoreToBeat;
	
    public static GameCenterWrapper instance; 
    private string loadedHiscoresName;

    // Player ID
    private string playerID;
	/// <summary>
	/// Keyed by player ID; entries come from sign-in, player info, leaderboard loads and
	/// profilePhotoLoaded, and DownloadAvatar and GetPlayerPhoto only act on IDs present here.
	/// </summary>
	private Dictionary<string, GCFriend> m_vFriends = new Dictionary<string, GCFriend>();
	/// <summary>
	/// Textures decoded from saved files by GetPlayerPhoto; an ID present here makes LoadAvatar
	/// skip the download, and ReleaseAvatars empties it.
	/// </summary>
	private Dictionary<string, Texture2D> m_vPlayersAvatars = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Achievement IDs treated as done locally, stored in PlayerPrefs under
	/// "AchievementsCompleted".
	/// </summary>
	private List<string> achievementsCompleted = new List<string>();
    // Highscores for all categories and players 
    private Dictionary<string, HighScore[]> highScores;

	public float systemVersion;
	
    private bool bannersEnabled;

    /// <summary>
    /// Reused object that GetHiscoreToBeat returns when the caller's own score is the one to show.
    /// </summary>
    private HighScore playerHighscore;

    private string m_strAvatarsPath;
	private bool achievementsMerged;
    private List<string> gpgAchievements; //android
	private bool forceReloadAvatars = false;

	void Awake()
       {                

           // These three handlers are removed again in OnDestroy; because the object survives
           // scene loads, the subscriptions last until it is destroyed.
           IDPlayGameServices.ScoresLoadedEvent += loadScoresSucceededAndroid;
		   GPGManager.authenticationSucceededEvent += authenticationSucceededAndroid;
		GPGManager.loadPlayerCompletedEvent += EvLoadPlayerCompleted;
         
		
		// Downloaded avatars are written here as <playerID>.jpg. A failure to create the folder is
		// only logged, and later writes then fail inside their own try blocks.
		m_strAvatarsPath = Application.persistentDataPath + "/Avatars";
        try {
            if (!Directory.Exists(m_strAvatarsPath)) 
                Directory.CreateDirectory(m_strAvatarsPath);
        } catch (System.Exception e) {
            Debug.LogWarning("Nie udalo sie utworzyc katalogu " + m_strAvatarsPath +"\n" + e.Message);
        }
		
        bannersEnabled = false;
        // The static instance points at the most recently awoken wrapper.
        instance = this;
        DontDestroyOnLoad(this);
        
        // The stored ID lets playerAuthenticated tell when a different account has signed in.
        playerID = PlayerPrefsWrapper.GetStringSecure("GC_PlayerID", string.Empty);

        playerHighscore = new HighScore();
        
		// merge achievement data has never been done
        achievementsMerged = false;
		
        // Time to daily reload avatars
		System.DateTime curDate = System.DateTime.Now;
		// Joins a four-digit year, three-digit day of year and two-digit hour into one number, so
		// later hours compare greater; the nine digits fit in an int.
		string strNow = curDate.Year.ToString("d4") + curDate.DayOfYear.ToString("d3") + curDate.Hour.ToString("d2");
		int now = 0;
		if (int.TryParse(strNow, out now))
		{
			int oldTime = PlayerPrefsWrapper.GetIntSecure("AvatarsUpdateTime", 0);
			// The hour part never reaches 24, so a reload is due once the day or year part has
			// grown. A stamp ending 04513 (day 45, hour 13) is passed by one ending 04600 (day 46,
			// hour 0). A missing stamp reads as 0 and always triggers it.
			if (now >= oldTime + 24)
			{
				forceReloadAvatars = true;					
				PlayerPrefsWrapper.SetIntSecure("AvatarsUpdateTime", now);
			}
		}
        // LoadHiscores creates the dictionary and reads each category; SetupHighscores then adds
        // only categories still missing, and achievements load last.
        LoadHiscores();
        SetupHighscores();
		
        LoadAchievements();       
   }

	void OnEnable() {
		
	}


       
       void OnDestroy() {
        IDPlayGameServices.ScoresLoadedEvent -= loadScoresSucceededAndroid;
		GPGManager.authenticationSucceededEvent -= authenticationSucceededAndroid;
		GPGManager.loadPlayerCompletedEvent -= EvLoadPlayerCompleted;
		
		// SaveAll writes highscores and achievements to PlayerPrefs as the object goes away.
		SaveAll();
       }

    public bool isAvailableAndAuthenticated()
    {
        return IDPlayGameServices.isAuthenticated;
    }
    
    public bool isGCChallengeAvailable()
    {
        return false;
    }
    
    public bool checkInternetConnection()
    {
        // When offline, a localized toast is shown and false returned; any other reachability
        // counts as connected.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_002"), true);
            return false;
        }
        return true;
    }
    
    public bool checkGCLogged()
    {
        bool result = false;
		
        // If not signed in, a re-init is started but false is still returned, since the result
        // reflects the state at the moment of the call.
        if (IDPlayGameServices.isAuthenticated)
			result = true;
        else
			IDPlayGameServices.singleton.Reinit();
        return result;
    }
    
    private int getBoardNumber(string boardName)
    {
        // Maps the twelve leaderboard names to 0 through 11; any unrecognised name also gives 0,
        // the same as CK3_ScoreGlobal.
        int boardNumber = 0;
        if (boardName.Equals("CK3_ScoreGlobal")) boardNumber = 0;
        else if (boardName.Equals("CK3_CansKnocked")) boardNumber = 1;
        else if (boardName.Equals("CK3_ScoreClassic1")) boardNumber = 2;
        else if (boardName.Equals("CK3_ScoreClassic2")) boardNumber = 3;
        else if (boardName.Equals("CK3_ScoreClassic3")) boardNumber = 4;
        else if (boardName.Equals("CK3_ScoreClassic4")) boardNumber = 5;
        else if (boardName.Equals("CK3_ScoreClassic5")) boardNumber = 6;
        else if (boardName.Equals("CK3_ScoreClassic6")) boardNumber = 7;
        else if (boardName.Equals("CK3_ScoreClassic7")) boardNumber = 8;
        else if (boardName.Equals("CK3_ScoreClassic8")) boardNumber = 9;
        else if (boardName.Equals("CK3_ScoreClassic9")) boardNumber = 10;
        else if (boardName.Equals("CK3_ScoreClassic10")) boardNumber = 11;
        return boardNumber;
    }
    
    public void reportScore(int score, string boardName)
    {
        // Zero and negative scores are never posted, and nothing is sent while the services
        // singleton is absent.
        if (score > 0 && IDPlayGameServices.singleton != null)
           IDPlayGameServices.singleton.postScore(score, boardName);
    }

    private bool IsAchievementCompleted(string name)
    {
       return achievementsCompleted.Contains(name);
    }

    public void reportAchievement(string name)
    {
        // Recording the name makes this send once per achievement; later calls with the same name
        // do nothing.
        if (!IsAchievementCompleted(name))
        {
			IDPlayGameServices.singleton.setAchievement(name, false);
			achievementsCompleted.Add(name);
        }
    }

    public void reportAchievement(string name, float percent)
    {
        if (!IsAchievementCompleted(name))
        {
            // Progress below 100 is sent on every call but not recorded. At 100 or more, 101f is
            // sent and the name recorded, so later calls are ignored.
            if (percent >= 100) 
			{
				IDPlayGameServices.singleton.setAchievement(name, 101f);
				achievementsCompleted.Add(name);
			}
            else
			{
				IDPlayGameServices.singleton.setAchievement(name, percent);
			}
        }
    }

    public void showLeaderboards(string leaderboard_id)
    {
        IDPlayGameServices.singleton.displayLeaderboard(leaderboard_id);
    }
    
    public void showAchievements()
    {
        IDPlayGameServices.singleton.displayAchievements();
    }

    public bool isChallengeSent(int score, string boardName)
    {
        int oldScore = PlayerPrefs.GetInt("Challenge_" + boardName, 0);
        // True when score is 0 or not above the value stored under Challenge_<boardName> (default
        // 0): with 500 stored, 400 gives true and 600 false.
        return score == 0 || !(oldScore < score);        
    }
    
    public void challengeFriends(int score, int context, string boardName, string message)
    {
    }

    public void retrieveScores()
    {                     
        // Results arrive later through ScoresLoadedEvent in loadScoresSucceededAndroid.
        if(IDPlayGameServices.isAuthenticated)
            IDPlayGameServices.singleton.retrieveScores();
    }

    public void getAchievements()
    {
    }

    private void authenticationSucceededAndroid(string player_id)
    {
        // An empty player ID counts as a failed sign-in; playerAuthenticated is still scheduled
        // and returns at once in that case.
        IDPlayGameServices.isAuthenticated = player_id != string.Empty;

        // Invoke finds the method by its name string, so renaming playerAuthenticated would stop
        // this call without a compile error.
        Invoke("playerAuthenticated", 0.5f);
    }
	
	private void EvLoadPlayerCompleted(GPGPlayerInfo playerInfo, string strError) 
	{
		if (playerInfo != null) 
		{
			IDebug.log(this.GetType() + " -> EvLoadPlayerCompleted -> avatarUrl = " + playerInfo.avatarUrl);

			// A known player keeps its record and only avatarPath changes, here to the URL; a new
			// player gets a record with the URL in avatarUrl.
			if (m_vFriends.ContainsKey(playerInfo.playerId))
			{
				m_vFriends[playerInfo.playerId].avatarPath = playerInfo.avatarUrl;
			}
			else
			{
				m_vFriends.Add(playerInfo.playerId, new GCFriend(playerInfo.playerId, playerInfo.name, playerInfo.avatarUrl));
				
			}

			// Starts a download unless a texture for this ID is already cached.
			LoadAvatar(playerInfo.playerId, playerInfo.avatarUrl);

		}
		else
		{
			IDebug.log(this.GetType() + " -> EvLoadPlayerCompleted -> error = " + strError);
		}
	}
	
	public void LoadAvatar(string strPlayerID, string strAvatarPath)
	{
		IDebug.log(this.GetType() + " -> LoadAvatar: " + strPlayerID + ", " + strAvatarPath);

		// Both values must be non-empty, otherwise nothing happens and no event fires. A cached
		// texture skips the download and fires the success event at once.
		if (!string.IsNullOrEmpty(strAvatarPath) && !string.IsNullOrEmpty(strPlayerID))
		{
			if (!m_vPlayersAvatars.ContainsKey(strPlayerID))
			{
				StartCoroutine(DownloadAvatar(strPlayerID, strAvatarPath));
			}
			else
				FireEventLoadUserAvatarSuccess(strPlayerID);
			
		}
	}
	
	protected IEnumerator DownloadAvatar(string strPlayerID, string strAvatarPath)
	{
		IDebug.log(this.GetType() + " >> LoadAvatar >> Alias = " + strPlayerID + " -> path = " + strAvatarPath);
		WWW www = new WWW(strAvatarPath);
		// Yielding the WWW object suspends the coroutine until the request finishes, so the
		// four-second loop below only runs while it is still not done.
		yield return www;
		

		float elapsedTime = 0.0f;
		while(!www.isDone){
			elapsedTime += Time.deltaTime;
			
			//time out
			if(elapsedTime >= 4.0f)
				break;
				
			yield return null;
		}

		// Only players already in the friends map get an avatar, so unknown ids are dropped. The
		// texture getter makes a new texture on each read, so it is read once, last.
		Texture2D tex = null;
		if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(strPlayerID) && m_vFriends.ContainsKey(strPlayerID) && (tex = www.texture))
		{

			// The downloaded texture goes on the friend record only; m_vPlayersAvatars is filled
			// only by GetPlayerPhoto.
			m_vFriends[strPlayerID].avatar = tex;

				// The raw response bytes are saved as <playerID>.jpg and avatarPath is pointed
				// there. A write failure is logged, and the success event still fires.
				string image_path = m_strAvatarsPath + "/" + strPlayerID + ".jpg";
				try
				{
					m_vFriends[strPlayerID].avatarPath = image_path;
					File.WriteAllBytes(image_path, www.bytes);
				}
				catch(System.Exception ex)
				{
					Debug.LogWarning("Nie udalo sie zapisac zdjecie gracza " + image_path + "\n" + ex.Message);
				}
			
			FireEventLoadUserAvatarSuccess(strPlayerID);
		}
		else if (!string.IsNullOrEmpty(strPlayerID) && m_vFriends.ContainsKey(strPlayerID))
		{
			// After a failed download the avatar falls back to GetPlayerPhoto, which reads the
			// cache or the saved file and may return null; the event fires either way.
			m_vFriends[strPlayerID].avatar = GetPlayerPhoto(strPlayerID);
			FireEventLoadUserAvatarSuccess(strPlayerID);
		}
		
    }

	protected void FireEventLoadUserAvatarSuccess(string strUserID)
	{
		// The null check avoids invoking an event that has no subscribers.
		if (EventLoadUserAvatarSuccess != null)
			EventLoadUserAvatarSuccess(strUserID); 
	}
    
    private void playerAuthenticated()
    {
        if (!IDPlayGameServices.isAuthenticated) { return; }

        // Cancelling pending invokes of this method keeps a burst of sign-in events from running
        // it more than once.
        CancelInvoke("playerAuthenticated");        
        
        IDPlayGameServices.singleton.postScore(GameSettings.instance.totalScore, GameSettings.gameIDPrefix + "ScoreGlobal");
        IDPlayGameServices.singleton.postScore(GameSettings.instance.statsCansKnocked, GameSettings.gameIDPrefix + "CansKnocked");
        // Worlds are counted from 0 here but board names from 1, so world 0 posts to
        // GetBoardName(1); worlds with no score are skipped.
        for (int i = 0; i <GameSettings.instance.maxWorlds; ++i)
        {
            int score = GameSettings.instance.GetWorldScoreClassic(i);
            if (score > 0 )
            {
                string name = GameStatusSingleplayer.GetBoardName(i + 1);
                IDPlayGameServices.singleton.postScore(score, name);
            }
        }
		
        // This block runs only when the signed-in account differs from the stored one, including a
        // first sign-in with no stored ID.
        if (playerID != IDPlayGameServices.singleton.getPlayerId())
        {
            if(achievementsCompleted == null)
                achievementsCompleted = new List<string>();
            // The achievement list is written to PlayerPrefs before the player ID changes.
            SetObject("AchievementsCompleted", achievementsCompleted);
            
            SetupHighscores();
            playerID = IDPlayGameServices.singleton.getPlayerId();
			
			// The signed-in player gets a friends entry with the name and avatar URL from the
			// services, and its avatar download starts.
			if (!m_vFriends.ContainsKey(playerID))
			{
				GCFriend a = new GCFriend();
				a.id = playerID;
				a.alias = IDPlayGameServices.singleton.getPlayerName();
				a.avatarUrl = IDPlayGameServices.singleton.getPlayerAvatarUrl();
				
				a.avatarPath = string.Empty;
				m_vFriends.Add(playerID, a);
				
				LoadAvatar(playerID, a.avatarUrl);
			}

            // Persisting the ID means the next sign-in with the same account skips this block.
            PlayerPrefsWrapper.SetStringSecure("GC_PlayerID", playerID);            
            
        }

		// Merging and score retrieval run on every successful sign-in, not only when the account
		// changed.
		mergeAchievements();
        retrieveScores();
    }

    public void RefreshScores()
    {
         if (isAvailableAndAuthenticated())
         {
			 retrieveScores();
         }
    }

    private void SetupHighscores()
    {
        if(highScores == null)
            highScores = new Dictionary<string, HighScore[]>();

		// Ensures twelve categories, each prefixed with GameSettings.gameIDPrefix: ScoreGlobal,
		// CansKnocked and ScoreClassic1 to ScoreClassic10. Existing arrays are kept.
		string strCategory = GameSettings.gameIDPrefix + "ScoreGlobal";
        if (!highScores.ContainsKey(strCategory)) highScores.Add(strCategory, new HighScore[0]);
        strCategory = GameSettings.gameIDPrefix + "CansKnocked";
        if (!highScores.ContainsKey(strCategory)) highScores.Add(strCategory, new HighScore[0]);

        for (int i = 0; i < 10; ++i)
        {
            strCategory = GameSettings.gameIDPrefix + "ScoreClassic" + (i + 1).ToString();
            if (!highScores.ContainsKey(strCategory)) highScores.Add(strCategory, new HighScore[0]);
        }
        
    }
    
    private void profilePhotoLoaded(string path)
    {
        if(path == null || path == string.Empty)
            return;

		// The file name without extension becomes the ID, with a colon after each G: a path ending
		// G12345.jpg gives G:12345. The stored path has every colon removed.
		string playerID = System.IO.Path.GetFileNameWithoutExtension(path).Replace("G", "G:");
		if (m_vFriends.ContainsKey(playerID))
		{
			m_vFriends[playerID].avatarPath = path.Replace(":", string.Empty);
		}
		else
		{
			GCFriend a = new GCFriend();
			a.id = playerID;
			a.avatarPath = path.Replace(":", string.Empty);
			m_vFriends.Add(playerID, a);
		}
    }
    
    private void profilePhotoFailed(string error)
    {
    }

    private void loadPlayerDataFailed(string data)
    {
    }

    private void loadScoresFailedAndroid(string leaderboardId, string error)
    {
        Debug.Log("loadScoresFailedAndroid: " + leaderboardId + " - " + error);
    }

    private static int CompareHighscore(HighScore hscoreA, HighScore hscoreB)
    {
        // Orders scores from highest to lowest: for A=300 and B=500 it returns 1, so the 500 row
        // sorts first, and ties return 0.
        if (hscoreA.score == hscoreB.score)
            return 0;
        return hscoreA.score < hscoreB.score ? 1 : -1;
    }
    
    private void retrieveScoresFailed(string data)
    {
    }

    private void loadScoresSucceededAndroid(string leaderboard_id, List<GPGScore> scoresData)
    {
        string strCategory = leaderboard_id;
        // A null or empty result changes nothing and raises no event.
        if (scoresData != null && scoresData.Count > 0)
        {
            if (highScores == null)
                highScores = new Dictionary<string, HighScore[]>();
            List<HighScore> scores = null;
            // Work starts from a list copy of this leaderboard's cached rows, so known players are
            // updated rather than duplicated.
            if (highScores.ContainsKey(strCategory))
            {
                HighScore[] curarr = highScores[strCategory];
                if (curarr != null && curarr.Length > 0)
                    scores = new List<HighScore>(curarr);
            }
            if (scores == null)
                scores = new List<HighScore>();

            // add new highscores to array
            for (int idx = 0; idx < scoresData.Count; idx++)
            {
                HighScore hs = null;
                string playerID = scoresData[idx].playerId;
                int ihs = -1;
                // Rows are matched by player ID; a match is overwritten with the new name and
                // score, otherwise a new row is appended.
                for (int i = 0; i < scores.Count; i++)
                    if (string.Compare(scores[i].playerId, playerID) == 0)
                    {
                        ihs = i;
                        hs = scores[ihs];
                        break;
                    }
                if (hs == null)
                    hs = new HighScore();
                hs.playerId = playerID;
                hs.alias = scoresData[idx].displayName;
                // The server value is rounded through float to the nearest int, so 1234.6 becomes
                // 1235.
                hs.score = Mathf.RoundToInt((float)scoresData[idx].value);

				// Players not yet known get a friends entry, and a player-info request is sent for
				// them.
				if (!m_vFriends.ContainsKey(playerID))
				{
					GCFriend a = new GCFriend();
					a.alias = scoresData[idx].displayName;
					a.id = playerID;
					m_vFriends.Add(playerID, a);
					PlayGameServices.loadPlayer(playerID);
				}

                if (ihs >= 0)
                    scores[ihs] = hs;
                else
                    scores.Add(hs);
            }
            // sorting and removing extra scores
            if (scores.Count > 0)
            {
                // After the best-first sort only the top 50 rows stay: with 63 rows,
                // RemoveRange(50, 13) drops the last 13.
                scores.Sort(CompareHighscore);
                int maxScores = 50;
                if (scores.Count > maxScores)
                {
                    int removeCount = scores.Count - maxScores;
                    scores.RemoveRange(maxScores, removeCount);
                }
                HighScore[] curarr = scores.ToArray();
                if (highScores.ContainsKey(strCategory))
                    highScores[strCategory] = curarr;
                else
                    highScores.Add(strCategory, curarr);
            }
			
			// Listeners receive the leaderboard ID whose cached rows just changed.
			if (EventUpdateScoreToBeat != null)
				EventUpdateScoreToBeat(strCategory);
		}
    }

    public void mergeAchievements()
    {
        if (IDPlayGameServices.isAuthenticated)
        {
			// Every server achievement is added locally if missing. Then each local achievement
			// the server list lacks is sent with setAchievement(ach, true).
			gpgAchievements = IDPlayGameServices.singleton.getAchievements();

			if (gpgAchievements != null && gpgAchievements.Count > 0)
            {
                List<string> local = new List<string>();
                foreach (string achievement in gpgAchievements)
                {
                    if(!achievementsCompleted.Contains(achievement))
                        achievementsCompleted.Add(achievement);

					achievementsMerged = true;
					local.Add(achievement);
                }
                
				foreach(string ach in achievementsCompleted)
					if(!local.Contains(ach))
	                    IDPlayGameServices.singleton.setAchievement(ach, true);
				
            }
			
			// ForceSendAchievements runs on every authenticated merge, even when the server list
			// is empty.
			Achievements.instance.ForceSendAchievements();
		}
    }

    public void login()
    {
    }
	
	void OnApplicationPause(bool bPause) 
	{ 
	}

    public void SaveAll()
    {
        // Highscores and achievements are written into PlayerPrefs first; PlayerPrefs.Save then
        // flushes them to disk.
        SaveHiscores();
        if (achievementsCompleted != null)
            SetObject("AchievementsCompleted", achievementsCompleted);
		
        PlayerPrefs.Save();
    }

    private void SaveHiscoreCat(string category)
    {
        // Only categories present in the dictionary are written; SaveHiscores returns early when
        // the dictionary is null.
        if (highScores.ContainsKey(category))
            SetObject(category, highScores[category]);
    }

    private void SaveHiscores()
    {
        if (highScores == null)
            return;
        SaveHiscoreCat(GameSettings.gameIDPrefix + "ScoreGlobal");
        SaveHiscoreCat(GameSettings.gameIDPrefix + "CansKnocked");
        for (int ic = 0; ic < 10; ++ic)
            SaveHiscoreCat(GameSettings.gameIDPrefix + "ScoreClassic" + (ic+1).ToString());
    }

    private void LoadHiscoreCat(string category)
    {
        // A missing or unreadable entry becomes an empty array, so every loaded category maps to a
        // non-null array.
        HighScore[] scores = (HighScore[])GetObject(category, typeof(HighScore[]));
        if (scores == null)
            scores = new HighScore[0];
        if (highScores.ContainsKey(category))
            highScores[category] = scores;
        else
            highScores.Add(category, scores);
    }

    private void LoadHiscores()
    {
        if (highScores == null)
            highScores = new Dictionary<string, HighScore[]>();
        LoadHiscoreCat(GameSettings.gameIDPrefix + "ScoreGlobal");
        LoadHiscoreCat(GameSettings.gameIDPrefix + "CansKnocked");
        for (int ic = 0; ic < 10; ++ic)
            LoadHiscoreCat(GameSettings.gameIDPrefix + "ScoreClassic" + (ic + 1).ToString());
    }

    /// <summary>
    /// Find player score to beat in category (if player exist in leaderboard then highscore will be taken)
    /// </summary>
    public HighScore GetHiscoreToBeat(string category, int score)
    {
        if (!IDPlayGameServices.isAuthenticated)
            return null;
        HighScore best = null;
        string playerID = IDPlayGameServices.singleton.getPlayerId();
        try
        {
            HighScore[] scores = null;

            if (highScores != null && highScores.ContainsKey(category))
            {
                scores = highScores[category];
            }
            if (scores != null && scores.Length > 0)
            {
                // Rows are best-first, so walking from the end finds the lowest row that beats
                // score and is not the player; if none does, best ends as the top row. With rows
                // 900, 700 and 400 and score 500, best is the 700 row; with score 1000 the loop
                // ends on 900, and the check below replaces it.
                for (int i = scores.Length - 1; i >= 0; --i)
                {
                    best = scores[i];
                    if (scores[i].score > score && scores[i].playerId != playerID)
                        break;
                }
            }
            // player hiscore for category not found, check local data
            if ((best == null && score > 0) || (best != null && best.score < score))
            {
                if (playerHighscore == null)
                	playerHighscore = new HighScore();
                	
				playerHighscore.alias = IDPlayGameServices.singleton.getPlayerName();
				playerHighscore.score = score;
				best = playerHighscore;
            }
        }
        catch
        {
            // Any exception yields null, the same as not being signed in.
            best = null;
        }
        return best;
    }

	public Texture2D GetPlayerPhoto(string strPlayedID)
	{
		Texture2D tex = null;
		
		if (string.IsNullOrEmpty(strPlayedID))
			return null;

		if (m_vFriends.ContainsKey(strPlayedID))
		{
			// A cached texture wins; otherwise the saved file at avatarPath is decoded and cached.
			// File.Exists returns false for a null or empty path, so records without a saved file
			// give null.
			if (m_vPlayersAvatars.ContainsKey(strPlayedID))
				tex = m_vPlayersAvatars[strPlayedID];
			else if (File.Exists(m_vFriends[strPlayedID].avatarPath))
			{
				try
				{
					byte[] bytes = File.ReadAllBytes(m_vFriends[strPlayedID].avatarPath);
					if (bytes != null)
					{
						tex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
						// LoadImage replaces the 128x128 starting size with the image's own size;
						// images narrower than 64 pixels are destroyed and not cached.
						tex.LoadImage(bytes);
					}
					
					if (tex != null && tex.width < 64)
					{
						Texture2D.Destroy(tex);
						tex = null;
					}

					if (tex != null)
						m_vPlayersAvatars.Add(strPlayedID, tex);
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("Nie udalo sie zaladowac zdjecie gracza " + strPlayedID +"\n" + e.Message);
					return null;
				}
			}
		}
		else
		{
			// An unknown ID returns null after a player-info request is sent.
			PlayGameServices.loadPlayer(strPlayedID);
		}
		
		return tex;
	}
	
	public void ReleasePhoto(string strPlayerID)
	{
	}
	
	public void ReleaseAvatars()
	{
		IDebug.log(this.GetType() + " -> ReleaseAvatars");
		// Stopping coroutines also abandons any DownloadAvatar in progress, so those avatars fire
		// no event.
		StopAllCoroutines();
		
		// Only the texture cache is cleared; friend records and their avatar fields stay as they
		// are.
		m_vPlayersAvatars.Clear();

	}

    private void LoadAchievements()
    {
        // GetObject returns null for a missing or unreadable entry, which is replaced with an
        // empty list.
        achievementsCompleted = (List<string>)GetObject("AchievementsCompleted", typeof(List<string>));
        if (achievementsCompleted == null) 
            achievementsCompleted = new List<string>();
    }

    public void ResetAchievements()
    {
        IDPlayGameServices.singleton.resetAchievements();
        achievementsCompleted.Clear();
        // The server copy, the in-memory list and the stored PlayerPrefs copy are all cleared.
        PlayerPrefs.DeleteKey("AchievementsCompleted");
    }


    //
    // serialization functions
    //
    /// <summary>
    /// Deserialize (Read) an object from PlayerPrefs
    /// </summary>
    public static object GetObject(string name, System.Type type)
    {
        // An absent key, a stored empty string or any deserialization failure all give null.
        string value = PlayerPrefs.GetString(name, string.Empty);
        if (value == string.Empty) return null;
        object result = null;
        try
        {
            XmlSerializer xml = new XmlSerializer(type);
            using (StringReader reader = new StringReader(value))
            {
                result = xml.Deserialize(reader);
            }
        }
        catch
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Serialize object to Player Prefs
    /// </summary>
    public static void SetObject(string name, object value)
    {
        string str = string.Empty;
        try
        {
            // A null value stores an empty string, which GetObject reads back as null.
            if (value != null)
            {
                XmlSerializer xml = new XmlSerializer(value.GetType());
                using (MemoryStream ms = new MemoryStream())
                {
                    // serialize the object into a string that should be readable by GetObject
                    xml.Serialize(ms, value);
                    str = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                    // Text before the first '<', such as a byte-order mark decoded from the UTF-8
                    // stream, is removed so the stored string starts with the XML.
                    int eox = str.IndexOfAny(new char[] { '<' });
                    if(eox > 0)
                        str = str.Remove(0, eox);
                }
            }
            PlayerPrefs.SetString(name, str);
        }
        catch
        {
            // If serialization or the write fails, the key is deleted so no earlier value is read
            // back later.
            if (PlayerPrefs.HasKey(name))
                PlayerPrefs.DeleteKey(name);
        }
    }

    /// <summary>
    /// The Conditional attribute drops calls to Log unless the ENABLE_LOGS symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    private static void Log(string message)
    {
    }
}
