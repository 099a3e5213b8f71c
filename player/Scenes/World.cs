// The world scenes (one builder for all; GameSettings.worlds names them "W01", "W02"..., their levels
// "W01_01"...): the game status, the spawner, the cameras and the shoot area where the balls wait.
using System;
using UnityEngine;

namespace Player
{
	public static class WorldScene
	{
		public const int Worlds = 9, Levels = 20;
		public static string SceneName(int world) { return "W" + (world + 1).ToString("d2"); }

		// Layers of the project (LayerMask.NameToLayer).
		internal const int FX = 1, IgnoreRaycast = 2, Dynamic = 9, StaticFull = 11, Gui = 12, Plates = 13, Chain = 14, Balls = 15, Barrier = 16;

		internal static GameObject Box(string name, GameObject parent, Vector3 pos, Vector3 size, int layer = 0, bool trigger = false)
		{
			GameObject go = Kit.Obj(name, parent, pos.x, pos.y, pos.z);
			go.layer = layer;
			Kit.Add<BoxCollider>(go, c => { c.size = size; c.isTrigger = trigger; });
			return go;
		}
		internal static AnimationCurve Line(float from, float to) { return AnimationCurve.Linear(0, from, 1, to); }
		internal static AudioClip Clip() { return new AudioClip(); }
		internal static CustomAudioSourceData Sfx() { return new CustomAudioSourceData { audioClips = new[] { Clip() } }; }
		internal static GameObject Fx(string name, params Type[] components)
		{
			GameObject go = Kit.Prefab(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static void Build()
		{
			GameObject cam = Kit.Obj("Main Camera", null, 0, 2, -20);
			cam.tag = "MainCamera";
			Kit.Add<Camera>(cam, c => c.cullingMask = ~(1 << FX | 1 << Gui | 1 << Plates | 1 << Chain));
			Kit.Add<CameraControl>(cam, c => c.blurAnim = Line(0, 1));
			// The camera that draws CameraControl's blend of the sharp and blurred frame over the scene.
			GameObject layers = Kit.Obj("RenderLayers", cam);
			Kit.Add<Camera>(layers, c => { c.cullingMask = 0; c.depth = 1; c.clearFlags = CameraClearFlags.Depth; });
			Kit.Add<RenderLayers>(layers);

			GameObject fade = Kit.Obj("CameraFX", null, 0, 2, -20);
			fade.tag = "cameraFX";
			Kit.Add<Camera>(fade, c => { c.cullingMask = 1 << FX; c.depth = 20; });
			GameObject plate = Kit.Obj("FadePlane", fade, 0, 0, 1);
			plate.layer = FX;
			Kit.Add<MeshRenderer>(plate);
			Func<Color, CustomAnimation> anim = col => new CustomAnimation { curve = Line(0, 1), time = 0.5f, targetColor = col };
			Kit.Add<CameraFX>(fade, f => { f.animFadeIn = anim(new Color(0, 0, 0, 0)); f.animFadeOut = anim(Color.black); });

			// The balls wait on a table in front of the camera, between barriers; the cans stand 20 units ahead.
			Box("Table", null, new Vector3(0, -0.3f, -16), new Vector3(12, 1, 5));
			GameObject front = Box("FrontBarrier", null, new Vector3(0, 0.7f, -13.4f), new Vector3(12, 1.5f, 0.2f), Barrier);
			GameObject up = Box("UpBarrier", null, new Vector3(0, 4, -16), new Vector3(12, 0.2f, 6), Barrier);
			GameObject left = Box("LeftBarrier", null, new Vector3(-6, 1, -16), new Vector3(0.2f, 3, 6), Barrier);
			GameObject right = Box("RightBarrier", null, new Vector3(6, 1, -16), new Vector3(0.2f, 3, 6), Barrier);
			Box("Ground", null, new Vector3(0, -3.5f, 0), new Vector3(400, 1, 400), StaticFull).tag = "floor";
			GameObject plane = Box("ShootPlane", null, new Vector3(0, 5, 0), new Vector3(80, 40, 0.1f), IgnoreRaycast, true);
			GameObject spawn = Kit.Obj("BallSpawnPoint", null, 3, 1, -16);
			SpawnPoint spawnPoint = Kit.Add<SpawnPoint>(spawn, s => s.spawnPlayerBall = true);
			GameObject area = Box("ShootArea", null, new Vector3(0, 2.5f, -17), new Vector3(20, 8, 7), IgnoreRaycast, true);
			Kit.Add<ShootArea>(area, s => { s.leftBarrier = left; s.rightBarrier = right; s.ballSpawnPoint = spawn; });

			GameObject ball = BallPrefab<Ball>("Ball");
			GameObject blank = Fx("Fx");
			// The first level's throw arrow: a line growing from the balls toward the cans; its clip fades it out.
			GameObject arrow = Kit.Prefab("TutorialArrow"), head = Kit.Obj("ArrowHead", arrow, 0, 2, 4);
			arrow.transform.position = new Vector3(0, 0.7f, -16);
			Kit.Add<TutorialArrow>(arrow, a => { a.ArrowHead = head; a.Line = Kit.Add<LineRenderer>(arrow); });
			Kit.Add<Animation>(arrow).clip = new AnimationClip { length = 2, events = new[] { new AnimationEvent { functionName = "KillMe", time = 2 } } };
			GameObject hitFx = Fx("PowershotHit", typeof(AudioSource), typeof(CustomAudioSource));
			hitFx.GetComponent<CustomAudioSource>().data = Sfx();
			GameObject status = Kit.Obj("GameStatus");
			Kit.Add<AudioSource>(status, a => a.playOnAwake = false);
			Kit.Add<GameStatusSingleplayer>(status, g => {
				g.shootPlane = plane; g.frontBarrier = front; g.upBarrier = up;
				g.debugHitPoint = Kit.Obj("DebugHitPoint"); g.ballSpawnPoint = spawnPoint;
				g.startBallLocalPositions = new[] { new Vector3(-1.5f, -1.3f, 4), new Vector3(0, -1.3f, 4), new Vector3(1.5f, -1.3f, 4) };
				g.ballDemo = ball;
				g.ballUpgrades = new ShopItem[5]; // ball levels 0-4 (the shop's upgrades): the plain ball, then heavier ones that knock harder
				for (int i = 0; i < 5; i++) g.ballUpgrades[i] = new ShopItem { prefab = i == 0 ? ball : BallPrefab<Ball>("Ball", b => b.rigidbody.mass = 1 + i), cost = 500 };
				// The shop's powerups (MenuManager's intValue 1-3): a ball that knocks every can near the one it hits,
				// a bomb ball that blows the cans away, a magnet ball that pulls cans to it.
				g.ballPowerups = new[] {
					new ShopItem { prefab = BallPrefab<BallPerfect>("PowerBall", p => { p.radius = 2.5f; p.fx = blank; p.detonationFx = blank; }), cost = 100 },
					new ShopItem { prefab = BallPrefab<BallExplode>("BombBall", p => p.fx = blank), cost = 100 },
					new ShopItem { prefab = BallPrefab<BallMagnetic>("MagnetBall", p => { p.magnetRange = 3; p.magnetForce = 300; }), cost = 100 } };
				g.fxPowershotStart = blank; g.fxPowershotHit = hitFx; g.fxPowershotEndlessHit = hitFx; g.fxStrike = new[] { blank };
				g.tutorialThrowArrow = arrow;
				g.ballHitFx = blank; g.canFloorHitFx = blank; g.toxicFailFx = blank;
				g.floorHeight = -2;
				g.canCollisionAudio = Sfx(); g.canHitAudio = Sfx(); g.ballHitAudio = Sfx(); g.ballThrowAudio = Sfx();
				g.bulletTimeOnClip = Clip(); g.bulletTimeOffClip = Clip();
				// The crowd: it cheers and groans only with the sound switch on.
				g.audienceSuccessBase = g.audienceSuccessLastCanBase = g.audienceFailedBase = g.audienceFailedMissedBase = g.audienceThrowFailedBase = Clip();
			});
			Kit.Add<LevelSpawner>(Kit.Obj("LevelSpawner"));
		}

		// The player's ball: a sphere on the Balls layer with its trail, hit and flare effects as children.
		static GameObject BallPrefab<T>(string name, Action<T> inspector = null) where T : Ball
		{
			GameObject ball = Kit.Prefab(name);
			ball.tag = "ball";
			ball.layer = Balls;
			Kit.Add<MeshRenderer>(ball);
			Kit.Add<SphereCollider>(ball, c => c.radius = 0.5f);
			Kit.Add<Rigidbody>(ball);
			GameObject trail = Kit.Obj("Trail", ball), hit = Kit.Obj("Hit", ball), flare = Kit.Obj("Flare", ball);
			Kit.Add<TrailRenderer>(trail);
			Kit.Add<ParticleSystem>(flare);
			Kit.Add<MeshRenderer>(flare);
			trail.SetActive(false); hit.SetActive(false); flare.SetActive(false);
			Kit.Add<T>(ball, b => { b.fxTrail = trail; b.fxHit = hit; b.fxFlare = flare; inspector?.Invoke(b); });
			return ball;
		}
	}
}
