// The world scenes (one builder for all; GameSettings.worlds names them "W01", "W02"..., their levels
// "W01_01"...): the game status, the spawner, the cameras and the shoot area where the balls wait; the
// parts the quality set reaches (lights, shadows, background).
using System;
using UnityEngine;

namespace Player
{
	public static class WorldScene
	{
		public const int Worlds = 9, Levels = 20;
		public static string SceneName(int world) { return "W" + (world + 1).ToString("d2"); }

		// Layers of the project (LayerMask.NameToLayer).
		internal const int FX = 1, IgnoreRaycast = 2, Background = 8, Dynamic = 9, StaticFull = 11, Gui = 12, Plates = 13, Chain = 14, Balls = 15, Barrier = 16;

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
			RenderLayers renderLayers = Kit.Add<RenderLayers>(layers);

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
			GameObject bkgPlate = Lighting(cam, renderLayers);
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
				g.plates = new[] { bkgPlate };
				g.ballHitFx = blank; g.canFloorHitFx = blank; g.toxicFailFx = blank;
				g.floorHeight = -2;
				g.canCollisionAudio = Sfx(); g.canHitAudio = Sfx(); g.ballHitAudio = Sfx(); g.ballThrowAudio = Sfx();
				g.bulletTimeOnClip = Clip(); g.bulletTimeOffClip = Clip();
				// The crowd: it cheers and groans only with the sound switch on.
				g.audienceSuccessBase = g.audienceSuccessLastCanBase = g.audienceFailedBase = g.audienceFailedMissedBase = g.audienceThrowFailedBase = Clip();
			});
			Kit.Add<LevelSpawner>(Kit.Obj("LevelSpawner"));
		}

		// What the quality set reaches: CameraLOD on the main camera; the background (a plate the lights colour,
		// its particles, its camera) and a plate GameStatusSingleplayer shows; the shadow camera with its
		// projector (the lightmap projector too) and the lightmap merge camera; the LightManager with one light
		// set and setup and the light animation of every level (Resources/LightAnimations). Returns the plate.
		static GameObject Lighting(GameObject cam, RenderLayers renderLayers)
		{
			Kit.Add<CameraLOD>(cam);
			GameObject bkg = Kit.Obj("BKG", null, 0, 5, 60), plate = Kit.Obj("BkgPlate", bkg, 0, 0, -10);
			bkg.tag = "background";
			bkg.layer = plate.layer = Background;
			Kit.Add<MeshRenderer>(bkg);
			Kit.Add<MeshRenderer>(plate);
			Kit.Add<ParticleSystem>(Kit.Obj("BkgParticles", bkg));
			renderLayers.backgroundCamera = Kit.Add<Camera>(Kit.Obj("BkgCamera", null, 0, 2, -20), c => { c.cullingMask = 1 << Background; c.depth = -1; });
			// LightManager sets the bloom colours; the bloom removes itself at its start.
			GameObject bloom = Kit.Obj("Bloom", cam);
			Kit.Add<Camera>(bloom);
			Kit.Add<BloomRenderer>(bloom, b => b.blurMaterial = new Material(Shader.Find("Bloom")));

			// The shadow camera above the cans, below the main camera's depth (it draws into its texture).
			GameObject shadow = Kit.Obj("ShadowProjector", null, 0, 15, 0), merge = Kit.Obj("MergeLightmap");
			shadow.transform.rotation = Quaternion.Euler(90, 0, 0);
			Kit.Add<Camera>(shadow, c => { c.cullingMask = 1 << Dynamic; c.depth = -10; });
			CustomProjector projector = Kit.Add<CustomProjector>(shadow, p => { p.fieldOfView = 60; p.aspectRatio = 1; p.nearClipPlane = 1; p.farClipPlane = 30; });
			Kit.Add<Camera>(merge, c => { c.cullingMask = 0; c.depth = -10; });
			MergeLightmap mergeLightmap = Kit.Add<MergeLightmap>(merge, m => m.combineShader = Shader.Find("CombineLightmaps"));
			ShadowProjector shadowProjector = Kit.Add<ShadowProjector>(shadow, s => s.mergeLightmap = mergeLightmap);

			GameObject lights = Kit.Obj("LightManager"), specular = Kit.Obj("BallsSpecular", lights);
			LightSetup day = Kit.Add<LightSetup>(Kit.Obj("Day", Kit.Obj("LightSetups", lights)), s => { s.bkgDiffuse = Color.white; s.ambientColor = Color.gray; });
			LightSet set = Kit.Add<LightSet>(Kit.Obj("LightSet", lights), s => { s.lerpAnim = Line(1, 0.5f); s.animTime = 10; });
			var saves = new LightAnimSave[20];
			for (int i = 0; i < saves.Length; i++)
				saves[i] = new LightAnimSave { primaryLightSetupID = "Day", secondaryLightSetupID = "Day", animPath = "Day", animTime = 10, wrapMode = WrapMode.PingPong };
			Kit.Add<LightManager>(lights, m => {
				m.lightSetups = null; // Unity's serializer leaves a Dictionary unset: Awake fills it
				m.lightSets = new[] { set }; m.defaultSetup = day; m.lightAnimSave = saves;
				m.ballsSpecularLight = Kit.Add<Light>(specular);
				m.shadowProjector = shadowProjector; m.lightmapProjector = projector;
			});
			return plate;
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
