using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's Google Play Games service: sign-in, achievements and leaderboards.
/// </summary>
public class IDPlayGameServices : TSingleton<IDPlayGameServices>
{
	public static event Action<string, List<GPGScore>> ScoresLoadedEvent;
	// Raised with true when the sign-in icons should show, i.e. when signed out.
	public static event Action<bool> ShowGooglePlusIconsEvent;
	public static bool isAuthenticated;

	// A button pressed before sign-in; it is handled once the player is signed in.
	public MenuButton requestedButton;

	void Awake()
	{
		// Cloud slots must hear the sign-in.
		iCloudPrefsWrapper.Init();
		GPGManager.authenticationSucceededEvent += EvAuthenticated;
		GPGManager.userSignedOutEvent += EvSignedOut;
		GPGManager.loadScoresSucceededEvent += EvScoresLoaded;
	}

	// Signs in at start unless the player switched Google+ off in the options (MenuOption saves it).
	void Start()
	{
		if (PlayerPrefs.GetInt("EnableGooglePlus", 1) > 0)
			Reinit();
	}

	void OnDestroy()
	{
		GPGManager.authenticationSucceededEvent -= EvAuthenticated;
		GPGManager.userSignedOutEvent -= EvSignedOut;
		GPGManager.loadScoresSucceededEvent -= EvScoresLoaded;
	}

	public void Reinit()
	{
		if (!PlayGameServices.isSignedIn())
			PlayGameServices.authenticate();
	}

	public void signOut()
	{
		PlayGameServices.signOut();
	}

	void EvAuthenticated(string playerId)
	{
		isAuthenticated = true;
		if (ShowGooglePlusIconsEvent != null)
			ShowGooglePlusIconsEvent(false);
		if (requestedButton && MenuManager.instance)
			MenuManager.instance.HandleButton(requestedButton, false);
		requestedButton = null;
	}

	void EvSignedOut()
	{
		isAuthenticated = false;
		if (ShowGooglePlusIconsEvent != null)
			ShowGooglePlusIconsEvent(true);
	}

	void EvScoresLoaded(string leaderboardId, List<GPGScore> scores)
	{
		if (ScoresLoadedEvent != null)
			ScoresLoadedEvent(leaderboardId, scores);
	}

	GPGPlayerInfo Player
	{
		get { return PlayGameServices.getLocalPlayerInfo() ?? new GPGPlayerInfo { playerId = string.Empty, name = string.Empty, avatarUrl = string.Empty }; }
	}

	public string getPlayerId() { return Player.playerId; }
	public string getPlayerName() { return Player.name; }
	public string getPlayerAvatarUrl() { return Player.avatarUrl; }

	// Both forms report a finished achievement; the flag is not used.
	public void setAchievement(string id, bool showNotification)
	{
		PlayGameServices.setAchievementProgress(id, 100f);
	}

	public void setAchievement(string id, float percent)
	{
		PlayGameServices.setAchievementProgress(id, percent);
	}

	public List<string> getAchievements() { return PlayGameServices.getUnlockedAchievements(); }
	public void resetAchievements() { PlayGameServices.resetAchievements(); }
	public void displayAchievements() { PlayGameServices.showAchievements(); }
	public void displayLeaderboard(string id) { PlayGameServices.showLeaderboard(id); }
	public void displayLeaderboards() { PlayGameServices.showLeaderboards(); }

	public void postScore(int score, string leaderboardId)
	{
		PlayGameServices.submitScore(leaderboardId, score);
	}

	/// <summary>
	/// Loads the boards the game keeps: global, cans knocked and the ten classic boards.
	/// </summary>
	public void retrieveScores()
	{
		PlayGameServices.loadScoresForLeaderboard(GameSettings.gameIDPrefix + "ScoreGlobal");
		PlayGameServices.loadScoresForLeaderboard(GameSettings.gameIDPrefix + "CansKnocked");
		for (int i = 1; i <= 10; ++i)
			PlayGameServices.loadScoresForLeaderboard(GameStatusSingleplayer.GetBoardName(i));
	}
}
