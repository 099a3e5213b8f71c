using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

// Achievements, leaderboards and score to beat, cloud save, share, links, news and the review prompt, driven as a
// player does: taps in the menus, throws in the levels.
public class ServicesTests : IDisposable
{
	readonly List<string> log = new List<string>();

	public void Dispose()
	{
		Engine.Output = Console.WriteLine;
		GameStatusSingleplayer.gameMode = GameMode.Normal;
	}

	Host Start(string data, params string[] commands)
	{
		Engine.Output = log.Add;
		return TestData.StartIn(data, commands);
	}

	// A start of the game in a new process on this device: the cloud wrapper's static state is read from its
	// folder again, as its static constructor does.
	Host Restart(string data, params string[] commands)
	{
		Engine.Reset(data);
		const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		var slots = (iCloudPrefsWrapper.AndroidCloudSlot[])typeof(iCloudPrefsWrapper).GetField("m_vSlots", statics).GetValue(null);
		for (int i = 0; i < slots.Length; i++) slots[i] = new iCloudPrefsWrapper.AndroidCloudSlot(i);
		typeof(iCloudPrefsWrapper).GetField("m_biCloudEnabled", statics).SetValue(null, PlayerPrefs.GetInt("iCloudEnabled", 0) == 1);
		typeof(iCloudPrefsWrapper).GetField("m_bIsLogged", statics).SetValue(null, false);
		return Start(data, commands);
	}

	int Printed(string text) { return log.FindAll(l => l.Contains(text)).Count; }

	static string Board(string rivals)
	{
		return "{\"rivals\":{" + rivals.Replace('\'', '"') + "}}";
	}

	[Fact]
	public void AchievementsAreReportedAsPlayReachesThemAndKept()
	{
		string data = TestData.NewFolder();
		var host = Start(data, TestData.ToLevel(1));
		host.Throw("Can1");
		host.Throw("Can2");
		host.Run("drag Ball 0 400 0.25", "wait 8");
		// Failed with one can left: a one-off, reported at once; the counters when the menu loads.
		Assert.Equal(1, Printed("achievement CK3_G4: 100%"));
		host.Run("tap FailedQuit", "wait 6");
		Assert.Equal(1, Printed("achievement CK3_S1: 2%"));
		Assert.Equal(1, Printed("achievement CK3_PS4: 0.3%"));
		host.Stop();

		// After a restart; the button pressed signed out (the Google+ switch off) shows them once signed in.
		Start(data, "tap Options", "wait 2", "tap Google", "wait 1", "tap Back", "wait 2", "tap Achievements", "wait 2");
		Assert.Equal(2, Achievements.instance.CansKnocked);
		Assert.Equal(2, Printed("score 2 posted to CK3_CansKnocked"));
		Assert.Equal(1, Printed("shows achievements: CK3_G4"));
	}

	[Fact]
	public void AchievementThresholds()
	{
		Start(TestData.NewFolder());
		Achievements.instance.PowershotsNo = 49;
		Achievements.instance.Save();
		Assert.Equal(1, Printed("achievement CK3_PS1: 98%"));
		Assert.Equal(1, Printed("achievement CK3_PS2: 9.8%"));
		Achievements.instance.PowershotsNo++;
		Achievements.instance.Save();
		Assert.Equal(1, Printed("achievement CK3_PS1: 100%"));
		Assert.Equal(1, Printed("achievement CK3_PS2: 10%"));
	}

	// A reset asked for while the game is not running is carried out at the next start; it keeps the cans knocked.
	[Fact]
	public void ResetAskedBeforeTheStartKeepsTheCansKnocked()
	{
		string data = TestData.NewFolder();
		var host = Start(data);
		Achievements.instance.CansKnocked = 5;
		Achievements.instance.ThrownBall = 7;
		host.Stop();
		Achievements.RequestReset();
		Start(data).Stop();
		Start(data);
		Assert.Equal(5, Achievements.instance.CansKnocked);
		Assert.Equal(0, Achievements.instance.ThrownBall);
	}

	[Fact]
	public void ScoresArePostedReadBackAndTheNextToBeatShows()
	{
		string data = TestData.NewFolder();
		File.WriteAllText(Path.Combine(data, "playgames.json"), Board("'CK3_ScoreClassic1':{'Anna':1,'Ben':300}"));
		var host = Start(data, "tap Play", "wait 2");
		Assert.Equal(1, Printed("score 0 posted to CK3_ScoreGlobal"));
		Assert.Contains("ToBeatNick: ANNA", Host.Show());

		// An endless round of world 1 (its endless opened as the debug console does): one can, then quit.
		GameSettings.instance.DebugUnlockEndless();
		host.Run("tap Home", "wait 2", "tap Play", "wait 2", "tap Classic1", "wait 5");
		Assert.Contains("ScoreToBeatNick: ANNA", Host.Show());
		host.Throw("Can2");
		Assert.Contains("ScoreToBeatNick: BEN", Host.Show());
		host.Run("tap Pause", "wait 2", "tap PauseQuit", "wait 8");
		Assert.Equal(1, Printed("score 1 posted to CK3_ScoreClassic1"));
		Assert.Contains("ToBeatNick: BEN", Host.Show());
		Assert.Contains("ToBeatValue: 300", Host.Show());
	}

	[Fact]
	public void ScoreToBeatIsTheNextHigherPlayer()
	{
		string data = TestData.NewFolder();
		File.WriteAllText(Path.Combine(data, "playgames.json"), Board("'CK3_ScoreGlobal':{'Anna':120,'Ben':300}"));
		Start(data);
		Func<int, HighScore> toBeat = s => GameCenterWrapper.instance.GetHiscoreToBeat("CK3_ScoreGlobal", s);
		Assert.Equal("Anna", toBeat(0).alias);
		Assert.Equal("Ben", toBeat(120).alias);
		Assert.Equal("Ben", toBeat(299).alias);
		Assert.Equal("Player", toBeat(400).alias);
		Assert.Equal(400, toBeat(400).score);
	}

	// The boards kept from the last start (here the service gives none) hold the players' names as they were.
	[Fact]
	public void KeptBoardsKeepNamesBeyondAscii()
	{
		string data = TestData.NewFolder(), board = Path.Combine(data, "playgames.json");
		File.WriteAllText(board, Board("'CK3_ScoreClassic1':{'Łukasz':120}"));
		Start(data).Stop();
		File.Delete(board);
		Start(data, "tap Play", "wait 2");
		Assert.Contains("ToBeatNick: ŁUKASZ", Host.Show());
	}

	[Fact]
	public void CloudSaveMirrorsProgressAndMergesTheHigherValuesBack()
	{
		string a = TestData.NewFolder(), b = TestData.NewFolder();
		string[] levels = { "tap Play", "wait 2", "tap World1", "wait 2" }, cloudOn = { "tap Options", "wait 2", "tap Cloud", "wait 1", "tap Back", "wait 2" };
		try {
			// The first device: the cloud switch on, level 1 cleared at once.
			var host = Restart(a, cloudOn);
			host.Run(levels);
			host.Run("tap Level1", "wait 4");
			host.ClearLevel();
			int fast = GameSettings.instance.GetLevelScore(0);
			Assert.Equal(1, Printed("cloud slot 0 saved"));
			host.Stop();

			// The same player's second device: level 1 cleared slowly and level 2, without the cloud; then the switch.
			File.Copy(Path.Combine(a, "playgames.json"), Path.Combine(b, "playgames.json"));
			host = Restart(b, levels);
			host.Run("tap Level1", "wait 19");
			host.ClearLevel();
			Assert.True(GameSettings.instance.GetLevelScore(0) < fast);
			host.Run("tap Next", "wait 5");
			host.ClearLevel();
			int second = GameSettings.instance.GetLevelScore(1);
			host.Run("tap SuccessQuit", "wait 6", "tap Back", "wait 2", "tap Home", "wait 2");
			host.Run(cloudOn);
			host.Run("tap Play", "wait 2");
			Assert.Equal(fast, GameSettings.instance.GetLevelScore(0));
			Assert.Contains("Score1: " + (fast + second), Host.Show());
			// Its next level's end mirrors its level 2 into the cloud.
			host.Run("tap World1", "wait 2", "tap Level3", "wait 4");
			host.ClearLevel();
			host.Stop();

			// The first device again: the changed slots are merged when a level starts.
			File.Copy(Path.Combine(b, "playgames.json"), Path.Combine(a, "playgames.json"), true);
			host = Restart(a, levels);
			Assert.Equal(0, GameSettings.instance.GetLevelScore(1));
			host.Run("tap Level1", "wait 4");
			Assert.Equal(fast, GameSettings.instance.GetLevelScore(0));
			Assert.Equal(second, GameSettings.instance.GetLevelScore(1));
			Assert.Equal(4, GameSettings.instance.GetUnlockedLevel());
		} finally {
			Restart(TestData.NewFolder());
		}
	}

	// The review prompt: when the menu loads after a level, past 300 s of play, once a run (in the full version).
	[Fact]
	public void ReviewPromptFollowsItsRule()
	{
		string[] levelAndBack = { "tap Level1", "wait 4", "tap Pause", "wait 2", "tap PauseQuit", "wait 8" };
		Loading.askedForReview = false;
		var host = Start(TestData.NewFolder(), "tap Play", "wait 2", "tap World1", "wait 2");
		GoogleIAB.paid = true;
		try {
			MenuManager.instance.PurchaseFullVersion();
			host.Run(levelAndBack);
			Assert.Equal(0, Printed("review prompt"));
			host.Run("wait 300");
			host.Run(levelAndBack);
			host.Run(levelAndBack);
		} finally {
			GoogleIAB.paid = false;
			GameSettings.fullVersion = false;
		}
		Assert.Equal(1, Printed("review prompt: Rate the game | Do you enjoy the game? Please rate it."));
	}

	[Fact]
	public void ShareWritesAJpegAndLinksOpen()
	{
		string data = TestData.NewFolder();
		// On a mobile data network.
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		try {
			Start(data, "tap Play", "wait 2", "tap World1", "wait 2", "tap ShareWorld", "wait 4", "tap Back", "wait 2",
				"tap Fanpage", "wait 1", "tap Microblog", "wait 1", "tap Trailer", "wait 1", "tap News", "wait 1");
		} finally {
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		string jpg = Path.Combine(data, "CK3_score.jpg");
		Assert.Equal(1, Printed("share: I scored 0 points: World 1! (" + jpg + ")"));
		Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, File.ReadAllBytes(jpg)[0..3]);
		Assert.Equal(1, Printed("open URL https://social.example/fanpage"));
		Assert.Equal(1, Printed("open URL https://microblog.example/games"));
		Assert.Equal(1, Printed("open URL https://video.example/trailer"));
		Assert.Equal(1, Printed("[push] registered"));
	}

	// On Low quality nothing is captured: a share after an earlier one reports the failure, not the old picture.
	[Fact]
	public void ShareWithNothingCapturedReportsTheFailure()
	{
		try {
			Start(TestData.NewFolder(), "tap Play", "wait 2", "tap World1", "wait 2", "tap ShareWorld", "wait 4",
				"tap Console", "tap Display", "tap Low", "tap Back", "tap Back", "tap ShareWorld", "wait 4");
		} finally {
			QualityManager.SelectQuality(CustomQualityLevel.High);
		}
		Assert.Equal(1, Printed("share: I scored 0 points"));
		Assert.Equal(1, Printed("Could not save picture!"));
	}
}
