using Player;
using UnityEngine;
using Xunit;

// What DynamicObject decides (a can is down once it has left its platform and fallen below the floor
// height, and is counted once; a frozen object holds still), and LevelConfig's star thresholds, run in
// a level built as a scene: settings, achievements, the game status, the in-game menu, and a platform
// holding two required cans.
public class DynamicObjectTests
{
	GameStatusSingleplayer game;
	Puszka left, right;
	LevelConfig config;

	void StartLevel()
	{
		Engine.Reset(TestData.NewFolder());
		GameStatusSingleplayer.gameMode = GameMode.Normal;
		Engine.Build(() =>
		{
			Kit.Add<GameSettings>(Kit.Obj("GameSettings"), s =>
			{
				s.worlds = new[] { new WorldName { sceneName = "World1", levelName = "W1" } };
				s.selectedLevel = 1;
			});
			Kit.Add<Achievements>(Kit.Obj("Achievements"));
			GameObject cam = Kit.Obj("Main Camera", null, 0f, 2f, -12f);
			cam.tag = "MainCamera";
			Kit.Add<Camera>(cam);
			GameObject gui = Kit.Obj("GUI");
			GameObject guiCam = Kit.Obj("GUI Camera", gui);
			Kit.Add<Camera>(guiCam);
			// The in-game menu only has to be there: knocked cans count while it is.
			Kit.Add<MenuManager>(gui, m => { m.guiCamera = guiCam; m.enabled = false; });
			game = Kit.Add<GameStatusSingleplayer>(Kit.Obj("GameStatus"), g =>
			{
				g.plates = new GameObject[0];
				g.floorHeight = -2f;
				var clip = new[] { new AudioClip() };
				g.canCollisionAudio = new CustomAudioSourceData { audioClips = clip };
				g.canHitAudio = new CustomAudioSourceData { audioClips = clip };
				g.ballHitAudio = new CustomAudioSourceData { audioClips = clip };
				g.ballHitMetalAudio = new CustomAudioSourceData { audioClips = clip };
				g.ballThrowAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceStartGameAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceSuccessAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceSuccessLastCanAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceThrowFailedAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceFailedAudio = new CustomAudioSourceData { audioClips = clip };
				g.audienceFailedMissedAudio = new CustomAudioSourceData { audioClips = clip };
			});
			GameObject level = Kit.Obj("Level");
			config = Kit.Add<LevelConfig>(level, c => c.starScores = new[] { 1000, 3000, 5000 });
			GameObject platform = Kit.Obj("Platform", level);
			Kit.Add<BoxCollider>(platform, b => b.size = new Vector3(4f, 0.5f, 2f));
			left = Can("Can1", level, -1f);
			right = Can("Can2", level, 1f);
		});
		Engine.Frame();
		// LevelStart's part once the level is on screen: from now on knocked cans count.
		GameStatusSingleplayer.isLoading = false;
	}

	static Puszka Can(string name, GameObject parent, float x)
	{
		GameObject go = Kit.Obj(name, parent, x, 0.86f, 0f);
		Kit.Add<BoxCollider>(go, b => b.size = new Vector3(0.7f, 1.2f, 0.7f));
		Kit.Add<Rigidbody>(go);
		Kit.Add<MeshRenderer>(go);
		return Kit.Add<Puszka>(go, p => p.score = 100);
	}

	// A heavy ball thrown from the front at the can, level with its middle.
	static void Throw(Puszka can)
	{
		GameObject ball = Kit.Obj("ball", null, can.transform.position.x, can.transform.position.y, -3f);
		ball.tag = "ball";
		Kit.Add<SphereCollider>(ball, s => s.radius = 0.3f);
		Kit.Add<Rigidbody>(ball, r => { r.mass = 5f; r.useGravity = false; r.velocity = new Vector3(0f, 0f, 15f); });
	}

	[Fact]
	public void CanKnockedOffItsPlatformUnregistersOnceAndCounts()
	{
		StartLevel();
		Assert.True(left.registered);
		Assert.Contains(left, game.GetRegisteredObjects());

		Throw(left);
		Engine.Run(3f);

		Assert.True(left.transform.position.y < game.floorHeight);
		Assert.False(left.registered);
		Assert.DoesNotContain(left, game.GetRegisteredObjects());
		Assert.Equal(1, Achievements.instance.CansKnocked);
		Assert.Equal(1, GameSettings.instance.cansTotal);
		Assert.Equal(100, game.GetScore());

		// still falling: it is not counted again
		Engine.Run(2f);
		Assert.Equal(1, Achievements.instance.CansKnocked);
		Assert.Equal(1, GameSettings.instance.cansTotal);
		Assert.Equal(100, game.GetScore());
	}

	[Fact]
	public void CanLeftStandingDoesNotCount()
	{
		StartLevel();
		Vector3 start = right.transform.position;

		Throw(left);
		Engine.Run(3f);

		Assert.True(Vector3.Distance(start, right.transform.position) < 0.05f);
		Assert.True(right.registered);
		Assert.Contains(right, game.GetRegisteredObjects());
		Assert.Equal(1, Achievements.instance.CansKnocked);
		Assert.Equal(100, game.GetScore());
	}

	[Fact]
	public void FrozenObjectStaysPutUntilUnfrozen()
	{
		StartLevel();
		Throw(left);
		Engine.Run(0.3f);
		Vector3 moving = left.rigidbody.velocity;
		Assert.True(moving.magnitude > 1f);

		game.FreezeObjects();
		Vector3 held = left.transform.position;
		Engine.Run(2f);
		Assert.Equal(held, left.transform.position);
		Assert.Equal(moving, left.velocity);
		Assert.True(left.registered);
		Assert.Equal(0, Achievements.instance.CansKnocked);

		game.UnfreezeObjects();
		Assert.Equal(moving, left.rigidbody.velocity);
		Engine.Run(3f);
		Assert.False(left.registered);
		Assert.Equal(1, Achievements.instance.CansKnocked);
	}

	[Fact]
	public void LevelConfigGivesAStarForEachThresholdReached()
	{
		StartLevel();
		LevelConfig levelConfig = game.levelConfig;
		Assert.Same(config, levelConfig);
		Assert.Equal(0, levelConfig.CheckStars(0));
		Assert.Equal(0, levelConfig.CheckStars(999));
		Assert.Equal(1, levelConfig.CheckStars(1000));
		Assert.Equal(1, levelConfig.CheckStars(2999));
		Assert.Equal(2, levelConfig.CheckStars(3000));
		Assert.Equal(3, levelConfig.CheckStars(5000));
		Assert.Equal(3, levelConfig.CheckStars(100000));
	}
}
