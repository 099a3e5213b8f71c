using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

// Playing a level as a player does: tap a world and a level, then throw the balls at the cans.
public class LevelTests
{
	readonly System.Text.StringBuilder output = new System.Text.StringBuilder();
	readonly string data = TestData.NewFolder();
	Host host;

	public LevelTests() { Engine.Output = s => output.AppendLine(s); }

	string Screen()
	{
		output.Clear();
		host.Command("show");
		return output.ToString();
	}

	int Shown(string text) { return int.Parse(Regex.Match(Screen(), "  " + text + ": (-?\\d+)").Groups[1].Value); }

	void StartLevel(int level)
	{
		host = new Host(data);
		host.Run("wait 6");
		host.Run(TestData.ToLevel(level));
	}

	[Fact]
	public void ALevelLoadsWithItsBallsOnTheirStartPositions()
	{
		StartLevel(1);
		string screen = Screen();
		Assert.Contains("scenes: W01, GUI, W01_01", screen);
		Assert.Contains("menu: GuiMain", screen);
		GameStatusSingleplayer game = GameStatusSingleplayer.instance;
		Assert.Equal(3, game.GetBallsOnPlatform());
		foreach (Ball ball in Object.FindObjectsOfType(typeof(Ball)))
			Assert.Contains(game.startBallLocalPositions, p => (ball.transform.position - Camera.main.transform.position - p).magnitude < 0.01f);
		foreach (string can in new[] { "Can1", "Can2", "Can3" })
			Assert.True(GameObject.Find(can).transform.position.y > 0, can + " stands");
	}

	[Fact]
	public void ClearingTheLevelShowsSuccessAndSavesItsScoreAndStars()
	{
		StartLevel(1);
		host.ClearLevel();
		string screen = Screen();
		Assert.Contains("menu: SuccessMenu", screen);
		Assert.Contains("Star2Lit", screen);
		Assert.DoesNotContain("Star3Lit", screen);
		int total = Shown("TotalScore");
		Assert.Equal(3 * LevelScene.CanScore, Shown("LevelScore"));
		Assert.Equal(total, Shown("Hiscore"));
		Assert.Equal(total, GameSettings.instance.GetLevelScore(0));
		Assert.Equal(GameStatusSingleplayer.instance.levelConfig.CheckStars(total), GameSettings.instance.GetLevelStars(0));
		Assert.Equal(2, GameSettings.instance.GetUnlockedLevel());

		// Quit: the level selector shows the level's two stars; the next start still has score and stars.
		host.Run("tap SuccessQuit", "wait 6");
		string menu = Screen();
		Assert.Contains("menu: LevelSelector", menu);
		Assert.Contains("Level1Star2Lit", menu);
		Assert.DoesNotContain("Level1Star3Lit", menu);
		host.Stop();
		host = new Host(data);
		host.Run("wait 6");
		Assert.Equal(total, GameSettings.instance.GetLevelScore(0));
		Assert.Equal(2, GameSettings.instance.GetLevelStars(0));
	}

	[Fact]
	public void RunningOutOfBallsWithCansLeftShowsFailure()
	{
		StartLevel(1);
		for (int i = 0; i < 3; i++) host.Run("drag Ball 0 300 0.25", "wait 2");
		host.Run("wait 8");
		Assert.Contains("menu: FailedMenu", Screen());
		Assert.Equal(0, GameSettings.instance.GetLevelScore(0));
		host.Run("tap FailedQuit", "wait 6");
		Assert.Contains("menu: LevelSelector", Screen());
	}

	[Fact]
	public void NextLoadsTheNextLevelAndTheLastLevelReturnsToTheWorldSelector()
	{
		StartLevel(1);
		host.ClearLevel();
		host.Run("tap Next", "wait 5");
		string screen = Screen();
		Assert.Contains("W01_02", screen);
		Assert.Contains("menu: GuiMain", screen);
		Assert.Equal(1, GameSettings.instance.selectedLevel);
		Assert.Equal(3, GameStatusSingleplayer.instance.GetBallsOnPlatform());

		GameSettings.instance.worldSettings[0].unlockedLevel = 20;
		host.Stop();
		StartLevel(20);
		host.ClearLevel();
		host.Run("tap Next", "wait 6");
		screen = Screen();
		Assert.Contains("scenes: Menu", screen);
		Assert.Contains("menu: WorldSelector", screen);
		Assert.Equal(1, GameSettings.instance.selectedWorld);
	}

	// The success screen: the level's can score, 1000 for each ball left, the time bonus (the settings'
	// bonus spread over the level's time limit, for the time left); the stars from the total; the best kept.
	[Fact]
	public void TheSuccessScreenAddsTheBonusesAwardsStarsAndKeepsTheBest()
	{
		StartLevel(1);
		host.ClearLevel();
		GameStatusSingleplayer game = GameStatusSingleplayer.instance;
		LevelConfig config = game.levelConfig;
		int timeBonus = (int)(Mathf.Clamp(config.timeLimit - game.GameEndTime(), 0, config.timeLimit) * GameSettings.instance.timeBonus / config.timeLimit);
		int best = Shown("TotalScore");
		Assert.Equal(timeBonus, Shown("TimeBonus"));
		Assert.Equal(1000 * game.GetBalls(), Shown("BallsBonus"));
		Assert.Equal(Shown("LevelScore") + Shown("BallsBonus") + timeBonus, best);
		Assert.Equal(new[] { 750, 2250, 3750 }, config.starScores);
		Assert.Equal(2, GameSettings.instance.GetLevelStars(0));

		// Slower: less time bonus, one star; the saved score and stars stay the best.
		host.Run("tap SuccessRestart", "wait 5");
		host.Run("wait 15");
		host.ClearLevel();
		int slower = Shown("TotalScore");
		Assert.True(slower < 2250 && slower >= 750, "one star: " + slower);
		Assert.Equal(best, Shown("Hiscore"));
		Assert.Equal(best, GameSettings.instance.GetLevelScore(0));
		Assert.Equal(2, GameSettings.instance.GetLevelStars(0));
	}

	// A one-star replay that beats the best by less than a third of its time bonus still marks the new best.
	[Fact]
	public void ANewBestWithOneStarShowsTheHiscoreIcon()
	{
		StartLevel(1);
		host.Run("wait 14");
		host.ClearLevel();
		int best = Shown("TotalScore");
		host.Run("tap SuccessRestart", "wait 15");
		host.ClearLevel();
		int now = Shown("TotalScore");
		Assert.True(now > best && now < 2250, best + " then " + now);
		Assert.NotNull(GameObject.Find("NewHiscore"));
	}
}
