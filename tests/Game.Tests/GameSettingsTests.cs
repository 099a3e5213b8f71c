/*
 * Each test builds GameSettings in a fresh folder and drives it through setters, recalc and Check
 * calls, then saves and starts again on the same folder to see what persists.
 */
using System;
using Player;
using Xunit;

// GameSettings as the boot scene sets it up; a new Host on the same folder is the next start.
public class GameSettingsTests
{
	static GameSettings Start(string dir) { new Host(dir); return GameSettings.instance; }

	// Gives a world n stars, 3 a level from its first level on.
	static void Stars(GameSettings gs, int world, int n)
	{
		gs.selectedWorld = world;
		// Fills levels from 0 in threes: n = 7 gives levels 0, 1 and 2 three, three and one stars,
		// after which n is -2 and the loop stops.
		for (gs.selectedLevel = 0; n > 0; gs.selectedLevel++, n -= 3)
			gs.SetLevelStars(Math.Min(3, n));
		// Recalculates after the per-level stars are set, so GetWorldStars and totalStars below
		// see them.
		gs.RecalcStars();
	}

	[Fact]
	public void LevelBestIsKeptOnlyWhenHigherAndSurvivesRestart()
	{
		string dir = TestData.NewFolder();
		GameSettings gs = Start(dir);
		gs.selectedLevel = 2;
		gs.SetLevelScore(5000); gs.SetLevelStars(2);
		// The lower score and stars set afterwards are ignored: the asserts show 5000 and 2 kept.
		gs.SetLevelScore(3000); gs.SetLevelStars(1);
		Assert.Equal(5000, gs.GetLevelScore());
		Assert.Equal(2, gs.GetLevelStars());
		gs.SetLevelScore(6000); gs.SetLevelStars(3);
		gs.Save(gs.GetCurrentWorldScore());

		gs = Start(dir);
		Assert.Equal(6000, gs.GetLevelScore(2));
		Assert.Equal(3, gs.GetLevelStars(2));
		Assert.Equal(0, gs.GetLevelScore(1));
	}

	[Fact]
	public void WorldStarsAndTotalsAddUp()
	{
		GameSettings gs = Start(TestData.NewFolder());
		Stars(gs, 0, 7);
		gs.selectedLevel = 0; gs.SetLevelScore(1000); gs.SetLevelSpeedy();
		gs.selectedLevel = 1; gs.SetLevelScore(2000);
		Stars(gs, 1, 2);
		gs.selectedLevel = 0; gs.SetLevelScore(500); gs.SetLevelSpeedy();
		// World 0 scores 1000 + 2000 = 3000 and world 1 adds 500 for 3500; level 0 of each world
		// is speedy, giving a count of 2.
		gs.RecalcStats();
		Assert.Equal(7, gs.GetWorldStars(0));
		Assert.Equal(2, gs.GetWorldStars(1));
		Assert.Equal(9, gs.totalStars);
		Assert.Equal(3000, gs.GetWorldScore(0));
		Assert.Equal(3500, gs.totalScore);
		Assert.Equal(2, gs.GetSpeedyCount());
	}

	[Fact]
	public void WorldUnlocksAtItsStarsRequiredNotOneBefore()
	{
		string dir = TestData.NewFolder();
		GameSettings gs = Start(dir);
		int required = gs.GetWorldStarsRequired(1);
		Assert.True(required > 0);
		Assert.Equal(1, gs.unlockedWorld);
		Stars(gs, 0, required - 1);
		Assert.Equal(0, gs.CheckWorldUnlocked());
		Assert.Equal(1, gs.unlockedWorld);
		Stars(gs, 0, required);
		// Reaching required returns 2, matching unlockedWorld after the save, and the repeated
		// check returns 0.
		Assert.Equal(2, gs.CheckWorldUnlocked());
		Assert.Equal(0, gs.CheckWorldUnlocked());
		gs.Save(0);
		Assert.Equal(2, Start(dir).unlockedWorld);
	}

	[Fact]
	public void EndlessUnlocksWithAllStarsOfItsWorld()
	{
		string dir = TestData.NewFolder();
		GameSettings gs = Start(dir);
		gs.Debug59Stars(0);
		// 59 stars leave endless locked (-1); three stars on level 0 bring the world to 60, the
		// first check returns world 0 and the next -1.
		Assert.Equal(-1, gs.CheckEndlessUnlocked());
		Assert.False(gs.IsEndlessUnlocked(0));
		Stars(gs, 0, 3);
		Assert.Equal(60, gs.GetWorldStars(0));
		Assert.Equal(0, gs.CheckEndlessUnlocked());
		Assert.Equal(-1, gs.CheckEndlessUnlocked());
		gs.Save(0);
		gs = Start(dir);
		Assert.True(gs.IsEndlessUnlocked(0));
		Assert.False(gs.IsEndlessUnlocked(1));
	}

	[Fact]
	public void ResetSaveClearsProgress()
	{
		string dir = TestData.NewFolder();
		GameSettings gs = Start(dir);
		gs.Debug60Stars(0);
		gs.SetLevelScore(4000);
		gs.UnlockLevel();
		gs.CheckWorldUnlocked();
		gs.CheckEndlessUnlocked();
		gs.cansTotal = 50;
		gs.Save(0);
		gs.ResetSave();
		gs = Start(dir);
		Assert.Equal(0, gs.totalStars);
		Assert.Equal(0, gs.totalScore);
		Assert.Equal(1, gs.unlockedWorld);
		Assert.Equal(1, gs.GetUnlockedLevel());
		Assert.False(gs.IsEndlessUnlocked(0));
		Assert.Equal(0, gs.cansTotal);
	}
}
