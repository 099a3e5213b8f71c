/*
 * Level(n) unlocks every level through the debug console and travels there by taps; Host.Throw
 * then aims at a named object, and the asserts read Achievements counters, GameStatusSingleplayer
 * and scene objects. StartLevel(cans) seeds the can total for level 1 so the shop can sell.
 */
using System.Globalization;
using Player;
using UnityEngine;
using Xunit;

// World 1's level parts (levels 7 on), each played as a player reaches it: the debug console unlocks the
// levels, then the world and the level are tapped and the ball is thrown at the part. Then the ball kinds bought
// in level 1's shop with the player's cans: the bomb and magnet powerups, the upgraded ball.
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
		// A toxic can takes CanScore away, leaving the score at minus one can, and counts only in
		// ToxicCansKnocked.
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
	public void APlateTargetWithoutPiecesHangsInItsPlace()
	{
		Level(11);
		Assert.True(GameObject.Find("Plate").activeInHierarchy);
	}

	[Fact]
	public void APlateStruckByTwoBallsShowsItsHitEffectOnce()
	{
		Level(11);
		// wait: 0 sends the second throw at once, so two balls strike the plate; only one
		// PlateHitFx clone may appear.
		host.Throw("Plate", wait: 0);
		host.Throw("Plate");
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "PlateHitFx(Clone)");
	}

	[Fact]
	public void APrefabSwapShowsItsFirstPrefabInPlaceOfItsObjectAndTheSwitchTheNext()
	{
		Level(14);
		// SwapStart is gone and the first prefab stands in its place at height 2.4; hitting the
		// switch brings SwapB.
		Assert.Null(GameObject.Find("SwapStart"));
		Assert.Equal(2.4f, GameObject.Find("SwapA(Clone)").transform.position.y, 2);
		host.Throw("Switch");
		Assert.NotNull(GameObject.Find("SwapB(Clone)"));
	}

	[Fact]
	public void APlateDisabledAndEnabledAgainGetsItsShadowBack()
	{
		Level(11);
		GameObject plate = GameObject.Find("Plate");
		plate.SetActive(false);
		host.Run("wait 0.5");
		plate.SetActive(true);
		host.Run("wait 0.5");
		Shadow shadow = plate.GetComponent<Shadow>();
		// shad is tested with Unity's object-to-bool conversion, which is true only while the
		// shadow object exists; its z must match WallDistance again after re-enabling.
		Assert.True(shadow.shad);
		Assert.Equal(shadow.WallDistance, shadow.shad.transform.position.z);
	}

	[Fact]
	public void ASwitchHitByABallStartsThePlatform()
	{
		Level(13);
		Transform lift = GameObject.Find("Lift").transform, rider = GameObject.Find("Rider").transform;
		Vector3 start = lift.position;
		host.Run("wait 2");
		// The lift stays put for two seconds until the switch is hit, then moves over half a unit
		// in x with the rider level with it.
		Assert.Equal(start, lift.position);
		host.Throw("Switch");
		Assert.True(lift.position.x > start.x + 0.5f);
		Assert.Equal(lift.position.x, rider.position.x, 2);
		Assert.Equal(1, Ach.HitSwitchNo);
	}

	// A copy of the lift set to start halfway through its 3 s path shows there before it runs.
	[Fact]
	public void APlatformSetToStartHalfwayStandsHalfwayAlongItsPath()
	{
		Level(13);
		GameObject lift = GameObject.Find("Lift");
		lift.GetComponent<Platforma>().startTime = 0.5f;
		// Instantiate copies the original with startTime 0.5 already set, so the copy appears 1.5
		// units further along x than the original.
		GameObject copy = (GameObject)Object.Instantiate(lift);
		Assert.Equal(lift.transform.position.x + 1.5f, copy.transform.position.x, 2);
	}

	[Fact]
	public void AFiredSwitchWithAnEmptySlotResetsToOff()
	{
		Level(13);
		Switch sw = GameObject.Find("Switch").GetComponent<Switch>();
		host.Throw("Switch");
		Assert.True(sw.on);
		// After firing, a null slot is put ahead of the lift, so Reset must pass over it and still
		// turn the switch off.
		sw.activateObjects = new[] { null, GameObject.Find("Lift") };
		sw.Reset();
		Assert.False(sw.on);
	}

	[Fact]
	public void ASpawnPointSpawnsAnObjectWithoutABodyOnce()
	{
		Level(13);
		// Kit.Add configures the component through the lambda; spawnOnAwake makes it spawn without
		// a hit, and exactly one Confetti clone must exist after two seconds.
		Kit.Add<SpawnPoint>(Kit.Obj("Spawn", GameObject.Find("Level"), 0, 3, 0), s => { s.prefabs = new[] { Kit.Prefab("Confetti") }; s.spawnOnAwake = true; s.snapToScreenEdges = false; });
		host.Run("wait 2");
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "Confetti(Clone)");
	}

	// A shifter scrolling the platform's shared material and its own copy of it, removed: the copy goes with it.
	[Fact]
	public void AShifterRemovedTakesItsMaterialCopyAndLeavesTheSharedMaterial()
	{
		Level(13);
		Material shared = GameObject.Find("Platform").renderer.sharedMaterial;
		GameObject stripe = Kit.Obj("Stripe", GameObject.Find("Level"));
		Kit.Add<MeshFilter>(stripe);
		Kit.Add<MeshRenderer>(stripe).sharedMaterials = new[] { shared, shared };
		ShiftData own = new ShiftData { _MaterialIndex = 1, _MaterialType = IDT_Enums.EMaterialInstance.INSTANCE };
		// Slot 0 uses default ShiftData and slot 1 asks for an instance of the shared material;
		// destroying the shifter must destroy that instance but keep the shared material alive.
		IDT_UniversalShifter shifter = Kit.Add<IDT_UniversalShifter>(stripe, s => s._Shifts = new[] { new ShiftData(), own });
		host.Run("wait 1");
		Object.Destroy(shifter);
		host.Run("wait 1");
		Assert.True(shared);
		Assert.False(own.m_Material);
	}

	[Fact]
	public void TheLastBallThroughTheBulletTimeSlowsTimeForItsSpan()
	{
		Level(17);
		host.Throw("Can1");
		host.Throw("Can2");
		// Two throws leave time normal; the third, last ball slows timeScale into 0.2 to 0.6 half
		// a second on, and it is back to 1 after two seconds.
		Assert.Equal(1f, Time.timeScale);
		host.Throw("Can3", wait: 0.5f);
		Assert.InRange(Time.timeScale, 0.2f, 0.6f);
		host.Run("wait 2");
		Assert.Equal(1f, Time.timeScale);
	}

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
		// InvariantCulture keeps a dot as the decimal mark so the drag command parses in any
		// locale; the drag vector is can minus ball on screen, raised by dy.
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
		Assert.Equal(1, Ach.BombHitNo);
		Assert.Equal(3, Ach.CansKnocked);
		Assert.Equal(3 * LevelScene.CanScore, Game.GetScore());
	}

	[Fact]
	public void TheBombBallThrownBetweenTwoCansExplodesOnce()
	{
		StartLevel(100);
		host.Run("tap Shop", "wait 1", "tap PowerupBomb", "wait 2");
		// Aiming at the midpoint of Can1 and Can2, 15 pixels high, puts the bomb next to both
		// cans; the counter must still read one explosion.
		Vector2 from = Host.ScreenPoint("BombBall").Value, to = (Host.ScreenPoint("Can1").Value + Host.ScreenPoint("Can2").Value) * 0.5f;
		host.Run(string.Format(CultureInfo.InvariantCulture, "drag BombBall {0} {1} 0.25", to.x - from.x, to.y - from.y + 15), "wait 4");
		Assert.Equal(1, Ach.BombHitNo);
	}

	[Fact]
	public void TheMagnetBallPullsOffTheCansAPlainBallFliesOver()
	{
		StartLevel(100);
		ThrowOver("Can3", "Ball", 40);
		Assert.Equal(0, Ach.CansKnocked);
		host.Run("tap Shop", "wait 1", "tap PowerupMagnet", "wait 2");
		Assert.Equal(0, GameSettings.instance.cansTotal);
		ThrowOver("Can3", "MagnetBall", 40);
		Assert.True(Ach.CansKnocked > 0);
	}

	[Fact]
	public void AnUpgradedBallKnocksTheCanFartherOnTheSameThrowAndStaysUpgradedOnTheNextLoad()
	{
		StartLevel(499);
		host.Throw("Can2", wait: 1);
		// The knocked can is the 500th: the upgrade's price.
		float plain = GameObject.Find("Can2").transform.position.z;
		// Restarting replays the level with the upgraded ball; ballsLevel 1 and zero cans stay
		// through the reload.
		host.Run("wait 3", "tap Shop", "wait 1", "tap UpgradeBall", "wait 2", "tap Pause", "wait 1", "tap PauseRestart", "wait 4");
		Assert.Equal(1, GameSettings.instance.ballsLevel);
		Assert.Equal(0, GameSettings.instance.cansTotal);
		host.Throw("Can2", wait: 1);
		float upgraded = GameObject.Find("Can2").transform.position.z;
		// Can2's z after one second measures how far it was knocked: the plain throw must exceed
		// 0.5 and the upgraded one more than 1.5 times that.
		Assert.True(plain > 0.5f && upgraded > 1.5f * plain, plain + " " + upgraded);
	}
}
