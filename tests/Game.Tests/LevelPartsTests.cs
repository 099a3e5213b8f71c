using Player;
using UnityEngine;
using Xunit;

// World 1's level parts (levels 7 on), each played as a player reaches it: the debug console unlocks the
// levels, then the world and the level are tapped and the ball is thrown at the part.
public class LevelPartsTests
{
	Host host;
	static GameStatusSingleplayer Game => GameStatusSingleplayer.instance;
	static Achievements Ach => Achievements.instance;

	void Level(int n)
	{
		host = TestData.Start("tap Console", "tap SAVE", "tap Unlock All", "tap Back", "tap Back");
		host.Run(TestData.ToLevel(n));
	}

	[Fact]
	public void AToxicCanKnockedCostsItsScoreAndCounts()
	{
		Level(7);
		host.Throw("Toxic");
		Assert.Equal(-LevelScene.CanScore, Game.GetScore());
		Assert.Equal(1, Ach.ToxicCansKnocked);
		Assert.Equal(0, Ach.CansKnocked);
	}

	[Fact]
	public void ABonusCanHitGivesTheBallBack()
	{
		Level(8);
		host.Throw("Bonus");
		Assert.Equal(3, Game.GetBalls());
		Assert.Equal(3, Game.GetBallsOnPlatform());
		Assert.Equal(1, Ach.ExtraBallsCollected);
	}

	[Fact]
	public void ABombCanHitKnocksTheCansAroundIt()
	{
		Level(9);
		host.Throw("Bomb");
		Assert.Null(GameObject.Find("Bomb"));
		foreach (string can in new[] { "Can1", "Can2", "Can3" }) Assert.True(GameObject.Find(can).transform.position.y < Game.floorHeight, can + " is down");
		host.Run("wait 8");
		Assert.Equal("SuccessMenu", MenuManager.instance.currentMenu.name);
		Assert.Equal(2, Game.GetBalls());
	}

	[Fact]
	public void ASwitchHitByABallStartsThePlatform()
	{
		Level(13);
		Transform lift = GameObject.Find("Lift").transform, rider = GameObject.Find("Rider").transform;
		Vector3 start = lift.position;
		host.Run("wait 2");
		Assert.Equal(start, lift.position);
		host.Throw("Switch");
		Assert.True(lift.position.x > start.x + 0.5f);
		Assert.Equal(lift.position.x, rider.position.x, 2);
		Assert.Equal(1, Ach.HitSwitchNo);
	}

	[Fact]
	public void TheLastBallThroughTheBulletTimeSlowsTimeForItsSpan()
	{
		Level(17);
		host.Throw("Can1");
		host.Throw("Can2");
		Assert.Equal(1f, Time.timeScale);
		host.Throw("Can3", wait: 0.5f);
		Assert.InRange(Time.timeScale, 0.2f, 0.6f);
		host.Run("wait 2");
		Assert.Equal(1f, Time.timeScale);
	}
}
