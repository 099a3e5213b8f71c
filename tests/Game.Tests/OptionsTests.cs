using System;
using System.Collections.Generic;
using Player;
using UnityEngine;
using Xunit;

// The options, language, info and buy buttons, driven as a player drives them.
public class OptionsTests
{
	static Host Restart(Host host, string data, params string[] commands)
	{
		host.Stop();
		return TestData.StartIn(data, commands);
	}

	// What the game printed while the commands ran.
	static string Run(Host host, params string[] commands)
	{
		var lines = new List<string>();
		Action<string> output = Engine.Output;
		Engine.Output = lines.Add;
		try { foreach (string c in commands) host.Command(c); }
		finally { Engine.Output = output; }
		return string.Join("\n", lines);
	}

	// A level of the first world won as a level's end saves it: score, stars, speedy.
	static void Won(int level, int score, int stars, bool speedy)
	{
		GameSettings s = GameSettings.instance;
		s.selectedWorld = 0;
		s.selectedLevel = level;
		s.SetLevelScore(score);
		s.SetLevelStars(stars);
		if (speedy) s.SetLevelSpeedy();
		s.Save(score);
	}

	// Plays level 1 of the first world, throws the three balls wide and waits for the failed screen;
	// true if the crowd (the game's own audio) was heard on the way.
	static bool CrowdHeardFailing(Host host)
	{
		host.Run(TestData.ToLevel(1));
		for (int i = 0; i < 3; i++) { host.Command("drag Ball 0 300 0.25"); host.Command("wait 2"); }
		bool heard = false;
		for (int i = 0; i < 40 && MenuManager.instance.currentMenu.menuType != MenuType.GUIFailed; i++)
		{
			host.Command("wait 0.25");
			heard |= GameStatusSingleplayer.instance.audio.isPlaying;
		}
		Assert.Equal(MenuType.GUIFailed, MenuManager.instance.currentMenu.menuType);
		return heard;
	}

	[Fact]
	public void SoundAndMusicSwitchesChangeWhatPlaysAndAreKept()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data);
		Assert.True(MenuManager.instance.audio.isPlaying);
		Assert.True(CrowdHeardFailing(host));

		host = Restart(host, data, "tap Options", "wait 2", "tap Sound", "tap Music");
		Assert.False(MenuManager.instance.audio.isPlaying);

		host = Restart(host, data);
		Assert.False(MenuManager.instance.audio.isPlaying);
		host.Command("tap Options");
		host.Command("wait 2");
		Assert.Contains("SoundOff: Off", Host.Show());
		Assert.Contains("MusicOff: Off", Host.Show());
		host.Command("key Escape");
		host.Command("wait 2");
		Assert.False(CrowdHeardFailing(host));
	}

	[Fact]
	public void GooglePlusAndCloudSwitchesSignInAndOut()
	{
		var host = TestData.Start("tap Options", "wait 2");
		Assert.True(PlayGameServices.isSignedIn());

		host.Command("tap Google");
		host.Command("wait 1");
		Assert.False(PlayGameServices.isSignedIn());
		Assert.Contains("GoogleOff: Off", Host.Show());

		host.Command("tap Cloud");
		host.Command("wait 1");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.True(iCloudPrefsWrapper.CloudEnabled);
		Assert.Contains("GoogleOn: On", Host.Show());
		Assert.Contains("CloudOn: On", Host.Show());

		// Signing out turns the cloud off with it.
		host.Command("tap Google");
		host.Command("wait 1");
		Assert.False(PlayGameServices.isSignedIn());
		Assert.False(iCloudPrefsWrapper.CloudEnabled);
		Assert.Contains("CloudOff: Off", Host.Show());
	}

	[Fact]
	public void ResetAsksAndClearsTheSave()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data);
		Won(0, 900, 3, true);
		host = Restart(host, data, "tap Options", "wait 2");
		Assert.Equal(900, GameSettings.instance.totalScore);

		Assert.Contains("[android] alert:  | Reset all progress? [Reset] [Cancel]", Run(host, "tap Reset"));
		host.Command("answer Cancel");
		Assert.Equal(900, GameSettings.instance.totalScore);

		host.Command("tap Reset");
		host.Command("answer Reset");
		Assert.Equal(0, GameSettings.instance.totalScore);

		host = Restart(host, data, "tap Info", "wait 2");
		Assert.Contains("Score: 0", Host.Show());
		Assert.Contains("Stars: 0/486", Host.Show());
	}

	[Fact]
	public void LanguageSwitchChangesTheTextsAndIsKept()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data, "tap Options", "wait 2");
		Assert.Contains("SoundLabel: Sound", Host.Show());

		host.Command("tap Language");
		Assert.Contains("SoundLabel: Dźwięk", Host.Show());
		Assert.Contains("LanguageLabel: Polski", Host.Show());

		Restart(host, data);
		Assert.Contains("PlayLabel: Graj", Host.Show());
	}

	// The editor's push of the text table lists the characters of every language, the last (Polish) too.
	[Fact]
	public void TheEditorsTextTableListsTheLastLanguagesCharacters()
	{
		TestData.Start();
		LocalizationManager l = LocalizationManager.singleton;
		l.SetLocalizationFromEditor(l.GetLocalizationForEditor());
		Assert.Contains("ź", l._CharactersList);
	}

	[Fact]
	public void InfoShowsStarsScoreSpeedyAndTheScoreToBeat()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data);
		Won(0, 900, 3, true);
		Won(1, 500, 2, false);
		Restart(host, data, "tap Info", "wait 2");
		string shown = Host.Show();
		Assert.Contains("Stars: 5/486", shown);
		Assert.Contains("Score: 1400", shown);
		Assert.Contains("Speedy: 1/162", shown);
		// The board holds only this player's posted best: that is the score to beat.
		Assert.Contains("ToBeatNick: PLAYER", shown);
		Assert.Contains("ToBeatValue: 1400", shown);
	}

	// Level 1 of the first world, then three restarts from the pause menu: what the game printed.
	static string PlayAndRestartThrice(Host host)
	{
		var commands = new List<string>(TestData.ToLevel(1));
		for (int i = 0; i < 3; i++) commands.AddRange(new[] { "tap Pause", "wait 1", "tap PauseRestart", "wait 4" });
		return Run(host, commands.ToArray());
	}

	[Fact]
	public void UnpaidPurchaseKeepsTheFreeVersionWithAds()
	{
		var host = new Host(TestData.NewFolder());
		Assert.Contains("[ads] interstitial shown (loading)", Run(host, "wait 3"));

		Assert.Contains("Purchase failed", Run(host, "tap RemoveAds"));
		Assert.False(GameSettings.fullVersion);
		Assert.Contains("RemoveAdsLabel: Remove ads", Host.Show());
		host.Command("tap Options");
		host.Command("wait 2");
		Assert.Contains("Purchase failed", Run(host, "tap BuyFull"));
		Assert.Contains("toast: Nothing to restore.", Run(host, "tap Restore"));
		Assert.False(GameSettings.fullVersion);

		host.Command("key Escape");
		host.Command("wait 2");
		string played = PlayAndRestartThrice(host);
		Assert.Contains("[ads] interstitial shown (loading)", played);
		Assert.Contains("[ads] interstitial shown (levels)", played);
	}

	[Fact]
	public void PaidPurchaseIsTheFullVersionWithoutAds()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data);
		GoogleIAB.paid = true;
		try
		{
			Assert.Contains("succeeded", Run(host, "tap RemoveAds"));
			Assert.True(GameSettings.fullVersion);
			Assert.DoesNotContain("RemoveAds", Host.Show());

			// A new start: the purchase comes back from the store, and no ad shows.
			GameSettings.fullVersion = false;
			host.Stop();
			host = new Host(data);
			Assert.DoesNotContain("shown", Run(host, "wait 3"));
			Assert.True(GameSettings.fullVersion);
			host.Command("tap Options");
			host.Command("wait 2");
			Assert.Contains("toast: Purchased items restored.", Run(host, "tap Restore"));
			host.Command("key Escape");
			host.Command("wait 2");
			Assert.DoesNotContain("shown", PlayAndRestartThrice(host));
			Assert.Contains("W01_01", Host.Show());
		}
		finally
		{
			GoogleIAB.paid = false;
			GameSettings.fullVersion = false;
		}
	}
}
