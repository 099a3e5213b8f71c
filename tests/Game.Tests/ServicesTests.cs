using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

// Achievements, leaderboards, cloud save, share and links, driven from the menu as a player does; what play does
// at the end of a level is done through the same calls the level makes.
public class ServicesTests : IDisposable
{
	readonly List<string> log = new List<string>();

	public void Dispose() { Engine.Output = Console.WriteLine; }

	Host Start(string data, params string[] commands)
	{
		Engine.Output = log.Add;
		var host = new Host(data);
		Run(host, "wait 3");
		Run(host, commands);
		return host;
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

	static void Run(Host host, params string[] commands) { foreach (string c in commands) host.Command(c); }
	int Printed(string text) { return log.FindAll(l => l.Contains(text)).Count; }

	// What the success screen does when a level of world 1 ends (GuiSuccess.RecalcScore and OnFadeIn).
	static void EndLevel(int level, int score, int stars)
	{
		GameSettings s = GameSettings.instance;
		s.selectedWorld = 0;
		s.selectedLevel = level;
		s.SetLevelScore(score);
		s.SetLevelStars(stars);
		s.UnlockLevel();
		s.Save(s.GetCurrentWorldScore());
	}

	static string Board(string rivals)
	{
		return "{\"rivals\":{" + rivals.Replace('\'', '"') + "}}";
	}

	[Fact]
	public void AchievementsAreReportedAsPlayReachesThemAndKept()
	{
		string data = TestData.NewFolder();
		var host = Start(data);
		// Each can knocked off (GameStatusSingleplayer.UnregisterObject), then back to the menu (DelayedLoadMenu).
		for (int i = 0; i < 100; i++) Achievements.instance.CansKnocked++;
		Assert.Equal(1, Printed("achievement CK3_S1: 100%"));
		Achievements.instance.Save();
		GameCenterWrapper.instance.SaveAll();
		Assert.Equal(1, Printed("achievement CK3_S2: 4%"));
		host.Stop();

		Start(data, "tap Achievements", "wait 1");
		Assert.Equal(100, Achievements.instance.CansKnocked);
		Assert.Equal(1, Printed("shows achievements: CK3_S1"));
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

	[Fact]
	public void ScoresArePostedReadBackAndTheNextToBeatShowsOnThePlate()
	{
		string data = TestData.NewFolder();
		File.WriteAllText(Path.Combine(data, "playgames.json"), Board("'CK3_ScoreClassic1':{'Anna':120,'Ben':300}"));
		Start(data, "tap Play", "wait 2");
		Assert.Equal(1, Printed("score 0 posted to CK3_ScoreGlobal"));
		Assert.Contains("ToBeatValue: 120", Host.Show());

		// An endless round of world 1 ends with 150 (GameStatusSingleplayer.RestartLevel); the menu loads again (Loading).
		GameStatusSingleplayer.gameMode = GameMode.Classic;
		try {
			GameSettings.instance.SetScoreClassic(150);
			GameSettings.instance.Save(150);
		} finally {
			GameStatusSingleplayer.gameMode = GameMode.Normal;
		}
		GameCenterWrapper.instance.RefreshScores();
		Assert.Equal(1, Printed("score 150 posted to CK3_ScoreClassic1"));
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

	[Fact]
	public void CloudSaveMirrorsProgressAndMergesTheHigherValuesBack()
	{
		string a = TestData.NewFolder(), b = TestData.NewFolder();
		try {
			var host = Restart(a, "tap Options", "wait 2", "tap Cloud", "wait 1");
			EndLevel(0, 5000, 3);
			Assert.Equal(1, Printed("cloud slot 0 saved"));
			host.Stop();

			// The same player's other device: levels 1 and 2 played there without the cloud, then the switch.
			File.Copy(Path.Combine(a, "playgames.json"), Path.Combine(b, "playgames.json"));
			host = Restart(b);
			EndLevel(0, 3000, 2);
			EndLevel(1, 4000, 1);
			Run(host, "tap Options", "wait 2", "tap Cloud", "wait 1", "tap Back", "wait 2", "tap Play", "wait 2");
			Assert.Contains("Score1: 9000", Host.Show());
			Assert.Contains("Stars1: 4/60", Host.Show());
			EndLevel(2, 100, 1);
			host.Stop();

			// The first device again: the slots that changed are merged when a level starts (MenuManager.StartMenu).
			File.Copy(Path.Combine(b, "playgames.json"), Path.Combine(a, "playgames.json"), true);
			Restart(a);
			Assert.True(GameSettings.instance.iCloudKeysChanged);
			GameSettings.instance.MergeICloudData();
			Assert.Equal(5000, GameSettings.instance.GetLevelScore(0));
			Assert.Equal(4000, GameSettings.instance.GetLevelScore(1));
			Assert.Equal(100, GameSettings.instance.GetLevelScore(2));
			Assert.Equal(4, GameSettings.instance.GetUnlockedLevel());
		} finally {
			Restart(TestData.NewFolder());
		}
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
}
