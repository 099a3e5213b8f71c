/*
 * These tests drive the game through a Host with tap, wait and drag commands. Each test then
 * checks static game state or the text that Host.Show prints. Tests that reuse a folder from
 * TestData.NewFolder let a second start read what the first one saved. Dispose puts the static
 * game mode back after each test.
 */
using Player;
using UnityEngine;
using Xunit;

// The Google+ switch across a restart, quitting as a device quits, and the debug console's rows: the FPS and
// level timer, custom classic, the later rows and sliders, and the Demo screen's Full Version.
public class ConsoleAndQuitTests : System.IDisposable
{
	/// <summary>
	/// The game mode is static, so it outlives the test instance, and a custom classic run could
	/// otherwise carry into later tests.
	/// </summary>
	public void Dispose() { GameStatusSingleplayer.gameMode = GameMode.Normal; }

	// The player's `quit` and the end of its run.
	static void Quit(Host host)
	{
		// The game's own quit runs before the host stops, so whatever it stores on quitting is in
		// the folder for the next start.
		host.Command("quit");
		host.Stop();
	}

	[Fact]
	public void GooglePlusSwitchedOffStaysOffAfterARestart()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data, "tap Options", "wait 2", "tap Google", "wait 1");
		Quit(host);
		// This second start never taps Google, so the Off state can only come from what the first
		// run stored in the shared folder.
		TestData.StartIn(data, "tap Options", "wait 2");
		Assert.False(PlayGameServices.isSignedIn());
		Assert.Contains("GoogleOff: Off", Host.Show());
	}

	[Fact]
	public void QuitKeepsTheCountersSinceTheLastMenuLoad()
	{
		string data = TestData.NewFolder();
		var host = TestData.StartIn(data, TestData.ToLevel(1));
		host.Throw("Can1");
		// The counters are read before quitting, so the asserts after the restart show that
		// quitting kept them.
		int thrown = Achievements.instance.ThrownBall, cans = Achievements.instance.CansKnocked;
		Assert.True(thrown > 0 && cans > 0);
		Quit(host);
		TestData.StartIn(data);
		Assert.Equal(thrown, Achievements.instance.ThrownBall);
		Assert.Equal(cans, Achievements.instance.CansKnocked);
	}

	[Fact]
	public void ConsoleDrawsTheFpsAndTheLevelTimeWhileOn()
	{
		var host = TestData.Start("tap Console", "tap Display", "tap Show FPS", "tap Level Timer", "tap Back", "tap Back", "wait 2");
		// Right after the console closes, the menu draws the FPS row but no level timer.
		Assert.Contains("[Label] FPS: 30", Host.Show());
		Assert.DoesNotContain("Time: ", Host.Show());
		host.Run(TestData.ToLevel(1));
		// The expected text uses the game's own timer with one decimal, e.g. 3.24 gives "Time:
		// 3.2".
		Assert.Contains("[Label] Time: " + GameStatusSingleplayer.instance.GameTime().ToString("0.0"), Host.Show());
		// The same taps toggle both rows off again.
		host.Run("tap Console", "tap Display", "tap Show FPS", "tap Level Timer", "tap Back", "tap Back");
		Assert.DoesNotContain("FPS: ", Host.Show());
		Assert.DoesNotContain("Time: ", Host.Show());
	}

	[Fact]
	public void CustomClassicPlaysTheWorldsListOfLevels()
	{
		var host = TestData.Start("tap Console", "tap Gameplay", "tap Custom Classic", "tap Back", "tap Back");
		GameSettings.instance.DebugUnlockEndless();
		host.Run("tap Play", "wait 2", "tap Classic1", "wait 5");
		Assert.Contains("scenes: W01, GUI, W01_01", Host.Show());
		host.ClearLevel();
		Assert.Contains("scenes: W01, GUI, W01_02", Host.Show());
	}

	[Fact]
	public void ConsoleLaterRowsAndSlidersAnswer()
	{
		try
		{
			var host = TestData.Start("tap Console", "tap SAVE", "tap World 2 2", "tap Back", "tap Gameplay");
			Assert.Equal(20, GameSettings.instance.worldSettings[1].unlockedLevel);
			// Not the first row's World 2 (Unlock).
			Assert.False(PlayerPrefs.HasKey("UnlockWorld"));
			// The track is 512 pixels wide for 0 to 1.5: pressed in its middle (0.75), then 100 pixels on.
			host.Command("drag Slider 100 0 0.5");
			// 0.75 + 100 / 512 × 1.5 ≈ 0.75 + 0.293 = 1.043, compared to four places.
			Assert.Equal(0.75f + 100f / 512 * 1.5f, Ball.powerShotMargin, 4);
			// Dragging far past the left end stops the value at the track's 0.
			host.Command("drag Slider -1000 0 0.5");
			Assert.Equal(0f, Ball.powerShotMargin);
		}
		finally { Ball.powerShotMargin = 1; }
	}

	[Fact]
	public void DemoScreensFullVersionLeavesTheFreeVersion()
	{
		var host = TestData.Start("tap Console", "tap SAVE", "tap Unlock All", "tap Back", "tap Demo", "tap Full Version", "tap Ads Enabled");
		Assert.False(GameSettings.fullVersion);
		Assert.True(ReklamyManaga.instance.AdsAllowed());
		host.Run("tap Back", "tap Back", "tap Play", "wait 2", "tap World2", "wait 2", "tap Level2", "wait 4");
		// With ads enabled and no full version, level 2 of world 2 shows the buy text.
		Assert.Contains("BuyFullText", Host.Show());
	}
}
