using System.Globalization;
using Player;
using UnityEngine;
using Xunit;

// The ball kinds bought in level 1's shop with the player's cans: the bomb and magnet powerups, the upgraded ball.
public class BallKindsTests
{
	Host host;
	static Achievements Counters => Achievements.instance;

	void StartLevel(int cans)
	{
		host = TestData.Start();
		GameSettings.instance.cansTotal = cans;
		host.Run(TestData.ToLevel(1));
	}

	// A throw DY pixels over the can: a plain ball flies over it.
	void ThrowOver(string can, string ball, float dy)
	{
		Vector2 from = Host.ScreenPoint(ball).Value, to = Host.ScreenPoint(can).Value;
		host.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} 0.25", ball, to.x - from.x, to.y - from.y + dy), "wait 5");
	}

	[Fact]
	public void TheBombBallBlowsEveryCanOffWithOneThrowAndCountsTheBombHit()
	{
		StartLevel(100);
		host.Run("tap Shop", "wait 1", "tap PowerupBomb", "wait 2");
		Assert.Equal(0, GameSettings.instance.cansTotal);
		host.Throw("Can2", "BombBall", 4);
		Assert.Null(GameObject.Find("BombBall(Clone)"));
		Assert.Equal(1, Counters.BombHitNo);
		Assert.Equal(3, Counters.CansKnocked);
		Assert.Equal(3 * LevelScene.CanScore, GameStatusSingleplayer.instance.GetScore());
	}

	[Fact]
	public void TheMagnetBallPullsOffTheCansAPlainBallFliesOver()
	{
		StartLevel(100);
		// The level's cans carry the tag "can" that the magnet looks for (Level.cs gives it with issue 16's level parts).
		foreach (string can in new[] { "Can1", "Can2", "Can3" }) GameObject.Find(can).tag = "can";
		ThrowOver("Can3", "Ball", 40);
		Assert.Equal(0, Counters.CansKnocked);
		host.Run("tap Shop", "wait 1", "tap PowerupMagnet", "wait 2");
		Assert.Equal(0, GameSettings.instance.cansTotal);
		ThrowOver("Can3", "MagnetBall", 40);
		Assert.True(Counters.CansKnocked > 0);
	}

	[Fact]
	public void AnUpgradedBallKnocksTheCanFartherOnTheSameThrowAndStaysUpgradedOnTheNextLoad()
	{
		StartLevel(499);
		host.Throw("Can2", wait: 1);
		// The knocked can is the 500th: the upgrade's price.
		float plain = GameObject.Find("Can2").transform.position.z;
		host.Run("wait 3", "tap Shop", "wait 1", "tap UpgradeBall", "wait 2", "tap Pause", "wait 1", "tap PauseRestart", "wait 4");
		Assert.Equal(1, GameSettings.instance.ballsLevel);
		Assert.Equal(0, GameSettings.instance.cansTotal);
		host.Throw("Can2", wait: 1);
		float upgraded = GameObject.Find("Can2").transform.position.z;
		Assert.True(plain > 0.5f && upgraded > 1.5f * plain, plain + " " + upgraded);
	}
}
