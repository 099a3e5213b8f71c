using Player;
using UnityEngine;
using Xunit;

// DynamicObject's rules in level 1 of the first world, played as a player does: a can is down once it has
// fallen below the floor height and counts once; the pause freezes the level; and LevelConfig's stars.
public class DynamicObjectTests
{
	readonly Host host = TestData.Start(TestData.ToLevel(1));
	static GameStatusSingleplayer Game => GameStatusSingleplayer.instance;
	static Puszka Can(string name) => GameObject.Find(name).GetComponent<Puszka>();

	[Fact]
	public void AKnockedCanCountsOnceWhileItLiesBelowTheFloorAndOneLeftStandingNotAtAll()
	{
		Puszka knocked = Can("Can2"), standing = Can("Can1");
		Vector3 stands = standing.transform.position;
		host.Throw("Can2");
		// The throw used one of the three balls.
		Assert.Equal(2, Game.GetBalls());
		Assert.Equal(2, Game.GetBallsOnPlatform());
		for (int i = 0; i < 3; i++, host.Run("wait 2"))
		{
			Assert.True(knocked.transform.position.y < Game.floorHeight);
			Assert.False(knocked.registered);
			Assert.DoesNotContain(knocked, Game.GetRegisteredObjects());
			Assert.Equal(LevelScene.CanScore, Game.GetScore());
			Assert.Equal(1, Achievements.instance.CansKnocked);
			Assert.Equal(1, GameSettings.instance.cansTotal);

			Assert.True(Vector3.Distance(stands, standing.transform.position) < 0.05f);
			Assert.True(standing.registered);
			Assert.Contains(standing, Game.GetRegisteredObjects());
		}
	}

	// Paused just as the ball hits it, the can holds still with its velocity kept, uncounted; resumed, it goes
	// on with that velocity, off the platform, and counts.
	[Fact]
	public void ACanFrozenByThePauseStaysPutUntilResumedThenCarriesOn()
	{
		Puszka can = Can("Can2");
		host.Throw("Can2", wait: 0.6f);
		host.Run("tap Pause", "wait 1");
		Vector3 held = can.transform.position, moving = can.velocity;
		Assert.True(moving.magnitude > 1);
		host.Run("wait 3");
		Assert.Equal(held, can.transform.position);
		Assert.Equal(moving, can.velocity);
		Assert.True(can.registered);
		Assert.Equal(0, Achievements.instance.CansKnocked);

		host.Run("tap Resume");
		for (int i = 0; can.freezed && i < 60; i++) Engine.Frame();
		Assert.Equal(moving, can.rigidbody.velocity);
		host.Run("wait 3");
		Assert.False(can.registered);
		Assert.Equal(1, Achievements.instance.CansKnocked);
	}

	[Fact]
	public void TheLevelsConfigGivesAStarForEachThresholdReached()
	{
		LevelConfig config = Game.levelConfig;
		Assert.Same(GameObject.Find("Level").GetComponent<LevelConfig>(), config);
		int[] s = config.starScores;
		Assert.Equal(3, s.Length);
		Assert.Equal(0, config.CheckStars(s[0] - 1));
		Assert.Equal(1, config.CheckStars(s[0]));
		Assert.Equal(1, config.CheckStars(s[1] - 1));
		Assert.Equal(2, config.CheckStars(s[1]));
		Assert.Equal(2, config.CheckStars(s[2] - 1));
		Assert.Equal(3, config.CheckStars(s[2]));
		Assert.Equal(3, config.CheckStars(int.MaxValue));
	}
}
