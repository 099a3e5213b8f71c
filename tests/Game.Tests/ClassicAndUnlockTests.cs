using Player;
using UnityEngine;
using Xunit;

// Classic mode and the unlocks, played as a player does; progress that would take many levels is set with
// the game's own GameSettings calls, as the debug console does.
public class ClassicAndUnlockTests : System.IDisposable
{
	readonly System.Text.StringBuilder output = new System.Text.StringBuilder();
	readonly string data = TestData.NewFolder();
	Host host;

	public ClassicAndUnlockTests() { Engine.Output = s => output.AppendLine(s); }
	// A new start of the game begins in the levels mode (the mode is a static of the process).
	public void Dispose() { GameStatusSingleplayer.gameMode = GameMode.Normal; }

	string Screen()
	{
		output.Clear();
		host.Command("show");
		return output.ToString();
	}

	static GameStatusSingleplayer Game => GameStatusSingleplayer.instance;

	// World 1's stars, over its levels 2 to 20 (the console's stars of a level).
	void SetStars(int stars)
	{
		GameSettings gs = GameSettings.instance;
		for (gs.selectedLevel = 1; stars > 0; gs.selectedLevel++, stars -= 3) gs.DebugSetLevelStars(Mathf.Min(3, stars));
	}

	// From the world selector, level 1 of world 1 cleared with its three throws: two stars.
	void PlayLevel1()
	{
		host.Run("tap World1", "wait 2", "tap Level1", "wait 4");
		host.ClearLevel();
		Assert.Contains("menu: SuccessMenu", Screen());
	}

	// A start with world 1's stars two short of world 2, whose level 1 then gives the two.
	void PlayLevel1WithWorld2InReach()
	{
		host = new Host(data);
		host.Run("wait 6");
		SetStars(38);
		host.Run("tap Play", "wait 2");
		PlayLevel1();
	}

	void StartClassic()
	{
		host = new Host(data);
		host.Run("wait 6");
		GameSettings.instance.DebugUnlockEndless();
		host.Run("tap Play", "wait 2", "tap Classic1", "wait 5");
		Assert.Equal(GameMode.Classic, GameStatusSingleplayer.gameMode);
		Assert.Contains("scenes: W01, GUI, W01_01", Screen());
	}

	[Fact]
	public void AClassicRunGoesOnThroughLayoutsUntilTheBallsRunOutAndKeepsTheBest()
	{
		StartClassic();
		Assert.Equal(5, Game.GetBalls());
		Assert.Equal(3, Game.GetBallsOnPlatform());
		host.ClearLevel();
		// The next layout, with the two balls left and one more; each can counted the multiplier (1).
		Assert.Contains("scenes: W01, GUI, W01_02", Screen());
		Assert.Equal(3, Game.GetScore());
		Assert.Equal(3, Game.GetBalls());
		Assert.Equal(3, Game.GetBallsOnPlatform());

		for (int i = 0; i < 3; i++) host.Run("drag Ball 0 300 0.25", "wait 2");
		host.Run("wait 8");
		string screen = Screen();
		Assert.Contains("menu: ClassicMenu", screen);
		Assert.Contains("ClassicScore: 3", screen);
		Assert.Contains("ClassicBest: 3", screen);
		Assert.NotNull(GameObject.Find("ClassicNewBest"));

		host.Run("tap ClassicQuit", "wait 6");
		screen = Screen();
		Assert.Contains("menu: WorldSelector", screen);
		Assert.Contains("ScoreClassic1: 3", screen);
		host.Stop();
		host = new Host(data);
		host.Run("wait 6");
		Assert.Equal(3, GameSettings.instance.GetWorldScoreClassic(0));
	}

	// A layout cleared with one throw is a strike: the multiplier goes up by one, and each can of the next
	// layout adds it; a layout cleared with more throws sets it back to 1.
	[Fact]
	public void AStrikeRaisesTheMultiplierThatEachCanAdds()
	{
		StartClassic();
		host.Throw("Can2");
		// The same throw carries the other two cans off the platform.
		foreach (string can in new[] { "Can1", "Can3" }) GameObject.Find(can).rigidbody.velocity = new Vector3(0, 2, 6);
		host.Run("wait 8");
		Assert.Contains("W01_02", Screen());
		Assert.Equal(3, Game.GetScore());
		Assert.Equal(2, Game.scoreMultiplier);
		Assert.Contains("Multiplier: 2", Screen());
		host.Throw("Can1");
		Assert.Equal(5, Game.GetScore());
		host.Throw("Can2");
		host.Throw("Can3");
		host.Run("wait 8");
		Assert.Contains("W01_03", Screen());
		Assert.Equal(9, Game.GetScore());
		Assert.Equal(1, Game.scoreMultiplier);
	}

	[Fact]
	public void EarningAWorldsStarsPlaysItsUnlockAndOpensOneFreeLevelThatOffersTheFullVersion()
	{
		PlayLevel1WithWorld2InReach();
		host.Run("tap SuccessQuit", "wait 3");
		string screen = Screen();
		Assert.Contains("menu: CongratulationsMenu", screen);
		Assert.Contains("UnlockedWorldName: World 2", screen);

		// Back in the menu, the way to the world selector breaks world 2's padlock and slides there.
		host.Run("tap UnlockedBack", "wait 6", "tap Back", "wait 1");
		Assert.Null(GameObject.Find("Padlock2"));
		Assert.NotNull(GameObject.Find("PadlockDestroyed(Clone)"));
		Assert.False(MenuManager.instance.IsInputEnabled());
		host.Run("wait 5");
		Assert.Null(GameObject.Find("PadlockDestroyed(Clone)"));
		Assert.True(MenuManager.instance.IsInputEnabled());
		Assert.Equal(1, GameSettings.instance.selectedWorld);
		Assert.Equal(0, PlayerPrefs.GetInt("UnlockWorld"));

		// The free version opens its first level; another offers the full version, whose purchase fails once.
		host.Run("tap World2", "wait 2");
		screen = Screen();
		Assert.Contains("menu: LevelSelector", screen);
		Assert.Contains("Level1Name: 1", screen);
		Assert.DoesNotContain("Level2Name", screen);
		host.Run("tap Level2", "wait 5");
		Assert.Contains("menu: CongratulationsMenu", Screen());
		Assert.NotNull(GameObject.Find("UnlockedBuyFull"));
		Assert.Contains("BuyFullText: The full version: every world and level, no ads", Host.Show());
		Assert.Equal(0, Game.GetBallsOnPlatform());
		host.Run("tap GetFull");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.ToString(), @"\[billing\] purchase .*: failed"));
		Assert.False(GameSettings.fullVersion);
		host.Run("tap UnlockedBack", "wait 6");
		Assert.Contains("scenes: Menu", Screen());
	}

	// A world unlock screen whose name text is not assigned still shows the world, with no error.
	[Fact]
	public void AWorldUnlockWithoutItsNameTextStillShowsTheWorld()
	{
		PlayLevel1WithWorld2InReach();
		Object.FindObjectOfType<GuiCongratulations>().unlockWorldNameText = null;
		host.Run("tap SuccessQuit", "wait 3");
		Assert.DoesNotContain("Exception", output.ToString());
		Assert.Contains("menu: CongratulationsMenu", Screen());
		Assert.NotNull(GameObject.Find("UnlockedWorld"));
	}

	[Fact]
	public void EarningAWorldsEndlessPlaysItsPlateAndOpensTheClassicButton()
	{
		host = new Host(data);
		host.Run("wait 6");
		GameSettings.instance.Debug60Stars(0);
		host.Stop();
		host = new Host(data);
		host.Run("wait 6", "tap Play", "wait 2");
		Assert.Contains("StarsEndless1: 60/60", Screen());
		Assert.Null(GameObject.Find("Classic1"));
		PlayLevel1();
		host.Run("tap SuccessQuit", "wait 6", "tap Back", "wait 1");
		Assert.Contains("UnlockEndlessLabel: Endless", Screen());
		Assert.Null(GameObject.Find("PlateEndless1"));
		host.Run("wait 2");
		Assert.NotNull(GameObject.Find("Classic1"));
		Assert.Null(GameObject.Find("PadlockEndless1"));
		Assert.False(MenuManager.instance.IsInputEnabled());
		host.Run("tap Plate1", "wait 2");
		Assert.DoesNotContain("UnlockEndlessLabel", Screen());
		Assert.True(MenuManager.instance.IsInputEnabled());
		host.Run("tap Classic1", "wait 5");
		Assert.Contains("scenes: W01, GUI, W01_01", Screen());
	}
}
