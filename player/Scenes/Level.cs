// The level scenes "<prefix>_<nn>", loaded additively into their world: a root "Level" with its
// LevelConfig, a narrow platform 20 units ahead of the camera and a row of cans: the three required ones
// (Can1-Can3) in the middle, one more not required (Extra1...) every five levels; level 6, the first with one,
// shows its tutorial first. World 1's levels 7 to 17 add one level part each (Parts, in level order), most
// on a stand beside the row (x: the stand's place right of the row, -x left of it).
using System;
using UnityEngine;

namespace Player
{
	public static class LevelScene
	{
		public const int CanScore = 250;

		public static void Build(int level)
		{
			int extra = (level - 1) / 5, n = 3 + extra, first = extra / 2, score = 3 * CanScore;
			GameObject root = Kit.Obj("Level");
			Kit.Add<LevelConfig>(root, c => {
				c.timeLimit = 30; c.speedyScore = 2000;
				if (level == 6) { c.showTurorial = true; c.tutorialTextureName = "RequiredCans"; }
				c.starScores = new[] { score, score + 1500, score + 3000 };
			});
			GameObject platform = WorldScene.Box("Platform", root, new Vector3(0, -0.2f, 0), new Vector3(n * 1.2f, 0.4f, 0.8f));
			Kit.Add<MeshRenderer>(platform);
			Kit.Add<CustomProjectorReceiver>(platform); // the cans' shadows fall on it
			for (int i = 0; i < n; i++)
			{
				bool required = i >= first && i < first + 3;
				string name = required ? "Can" + (i - first + 1) : "Extra" + (i < first ? i + 1 : i - 2);
				Can(Kit.Obj(name, root, (i - (n - 1) * 0.5f) * 1.2f, 0.5f, 0), required);
			}
			if (GameSettings.instance.selectedWorld == 0 && level >= 7 && level < 7 + Parts.Length) Parts[level - 7](root, n * 0.6f + 1.5f);
		}

		// A can (tag "can"), 1 high: at y 0.5 it stands on a platform or stand.
		static Puszka Can(GameObject go, bool required = false)
		{
			Body(go, new Vector3(0.7f, 1, 0.7f)).tag = "can";
			return Kit.Add<Puszka>(go, p => { p.isRequired = required; p.fixRotation = false; p.score = CanScore; });
		}
		static Puszka Can(string name, GameObject parent, float x, float y = 0.5f, float z = 0) { return Can(Kit.Obj(name, parent, x, y, z)); }
		// A box with its rigidbody on the Dynamic layer.
		static GameObject Body(GameObject go, Vector3 size)
		{
			go.layer = WorldScene.Dynamic;
			Kit.Add<BoxCollider>(go, c => c.size = size);
			Kit.Add<MeshRenderer>(go);
			Kit.Add<Rigidbody>(go);
			return go;
		}
		static GameObject Stand(GameObject root, float x, float z = 0) { return WorldScene.Box("Stand", root, new Vector3(x, -0.2f, z), new Vector3(1.2f, 0.4f, 0.8f)); }
		static GameObject Switch(GameObject root, float x, params GameObject[] targets)
		{
			GameObject sw = WorldScene.Box("Switch", root, new Vector3(x, 0.6f, 0), new Vector3(0.8f, 0.8f, 0.3f));
			Stand(root, x);
			Kit.Add<Switch>(sw, s => { s.activationTag = "ball"; s.activateObjects = targets; });
			return sw;
		}

		static readonly Action<GameObject, float>[] Parts =
		{
			// 7: a toxic can, not required; knocking it costs its (negative) score.
			(root, x) => { Stand(root, x); Puszka p = Can("Toxic", root, x); p.isToxic = true; p.score = -CanScore; },
			// 8: a bonus can that gives an extra ball.
			(root, x) => { Stand(root, x); Kit.Add<Bonus>(Can("Bonus", root, x).gameObject, b => b.ExtraBall = true); },
			// 9: a bomb can in front of the row: a ball sets it off and the blast knocks the cans.
			(root, x) => { Stand(root, 0, -1.2f); Kit.Add<Explode>(Can("Bomb", root, 0, 0.5f, -1.2f).gameObject); },
			// 10: an obstacle before a can.
			(root, x) => { Stand(root, x); Can("Hidden", root, x); WorldScene.Box("Obstacle", root, new Vector3(x, 0.6f, -2), new Vector3(1.2f, 1.2f, 0.3f)).tag = "obstacle"; },
			// 11: a hanging plate target with its shadow and hit effect: any hit drops it.
			(root, x) =>
			{
				GameObject plate = Body(Kit.Obj("Plate", root, x, 1.5f, 0), new Vector3(1.2f, 1.2f, 0.1f));
				plate.tag = "plate";
				plate.rigidbody.isKinematic = true;
				GameObject shadow = Kit.Prefab("PlateShadow");
				Kit.Add<MeshRenderer>(shadow);
				Kit.Add<Shadow>(plate, s => s.shadow = shadow);
				Kit.Add<Target>(plate, t => { t.Emitter3 = Kit.Prefab("PlateHitFx"); t.radius1 = 0; t.score = CanScore; });
			},
			// 12: a solid prop (right) and a destructible one with its broken prefab (left).
			(root, x) =>
			{
				Stand(root, x);
				Kit.Add<PropSolid>(Body(Kit.Obj("Prop", root, x, 0.4f, 0), Vector3.one * 0.8f), p => p.score = CanScore).tag = "propSolid";
				Stand(root, -x);
				GameObject broken = Kit.Prefab("CrateBroken");
				Body(Kit.Obj("Piece1", broken, 0, -0.2f, 0), new Vector3(0.8f, 0.4f, 0.8f));
				Body(Kit.Obj("Piece2", broken, 0, 0.2f, 0), new Vector3(0.8f, 0.4f, 0.8f));
				Kit.Add<Destructible>(Body(Kit.Obj("Crate", root, -x, 0.4f, 0), Vector3.one * 0.8f), d => d.brokenPrefab = broken);
			},
			// 13: a switch (left) that starts a platform (right) carrying a can to and fro.
			(root, x) =>
			{
				GameObject from = Kit.Obj("LiftFrom", root, x, -0.2f, 0), to = Kit.Obj("LiftTo", root, x + 3, -0.2f, 0);
				GameObject lift = WorldScene.Box("Lift", root, from.transform.position, new Vector3(1.2f, 0.4f, 0.8f));
				Can("Rider", lift, 0, 0.7f);
				Kit.Add<AudioSource>(lift, a => { a.playOnAwake = false; a.loop = true; });
				Kit.Add<Platforma>(lift, p => { p.audioLoop = WorldScene.Clip(); p.platformType = PlatformType.Lines; p.platformAnimType = PlatformAnimType.PingPong; p.linePoints = new[] { from, to }; p.Predkosc = 1; p.playOnAwake = false; });
				Switch(root, -x, lift);
			},
			// 14: a switch (left) that works a launcher (a can popped onto the stand right), and on the shelf
			// behind: a prefab swap (its pivot on the shelf, below its object), a lamp that changes material,
			// an animation (AnimControl) and a rotor above.
			(root, x) =>
			{
				Stand(root, x);
				GameObject launched = Can(Kit.Prefab("LaunchedCan")).gameObject;
				GameObject launcher = Kit.Obj("Launcher", root, x, 1, 0);
				Kit.Add<Launcher>(launcher, l => { l.prefabs = new[] { launched }; l.launchVelocity = new Vector3(0, 2, 0); });
				WorldScene.Box("Shelf", root, new Vector3(0, 1.9f, 2.5f), new Vector3(8, 0.2f, 1));
				GameObject swap = Kit.Obj("Swap", root, -2, 2, 2.5f);
				Body(Kit.Obj("SwapStart", swap, 0, 0.4f), Vector3.one * 0.8f);
				GameObject a = Body(Kit.Prefab("SwapA"), Vector3.one * 0.8f), b = Body(Kit.Prefab("SwapB"), new Vector3(0.6f, 0.8f, 0.6f));
				Kit.Add<PrefabSwap>(swap, s => s.prefabQueue = new[] { new Prefab { prefab = a }, new Prefab { prefab = b } });
				GameObject lamp = WorldScene.Box("Lamp", root, new Vector3(0, 2.4f, 2.5f), new Vector3(0.8f, 0.8f, 0.8f));
				Kit.Add<MeshRenderer>(lamp);
				Kit.Add<SwitchMaterial>(lamp, m => { m.materialOn = new Material(Shader.Find("Diffuse")); m.materialOff = new Material(Shader.Find("Diffuse")); });
				GameObject fan = WorldScene.Box("Fan", root, new Vector3(2, 2.4f, 2.5f), new Vector3(0.8f, 0.8f, 0.8f));
				Kit.Add<Animation>(fan, a => { a.playAutomatically = false; a.clip = new AnimationClip { length = 1, wrapMode = WrapMode.Loop }; });
				Kit.Add<AnimControl>(fan);
				GameObject rotor = WorldScene.Box("Rotor", root, new Vector3(0, 3.6f, 2.5f), new Vector3(3, 0.2f, 0.2f));
				Kit.Add<Rotor>(rotor, r => r.play = false);
				Switch(root, -x, launcher, rotor, swap, lamp, fan);
			},
			// 15: a conveyor belt (right) carrying two cans away from the row.
			(root, x) =>
			{
				GameObject belt = WorldScene.Box("Belt", root, new Vector3(x + 1, -0.2f, 0), new Vector3(4, 0.4f, 0.8f));
				Kit.Add<AudioSource>(belt, a => { a.playOnAwake = false; a.loop = true; a.clip = WorldScene.Clip(); });
				GameObject top = Kit.Obj("BeltTop", belt, 0, 0.2f, 0);
				Kit.Add<MeshFilter>(top);
				Kit.Add<MeshRenderer>(top);
				Kit.Add<CustomPlane>(top, p => { p.columns = p.rows = 1; p.length = 4; p.scale = new Vector2(1, 0.2f); });
				GameObject area = WorldScene.Box("BeltArea", belt, new Vector3(0, 0.5f, 0), new Vector3(4, 0.6f, 0.8f), 0, true);
				Kit.Add<Tasma2>(area, t => { t.Predkosc = 0.5f; t.tasmaTop = top; });
				Can("Parcel1", root, x - 0.5f);
				Can("Parcel2", root, x + 0.7f);
			},
			// 16: a wind area across the balls' path, blowing to the right.
			(root, x) => { Kit.Add<WindArea>(WorldScene.Box("Wind", root, new Vector3(0, 2, -7), new Vector3(20, 8, 8), WorldScene.IgnoreRaycast, true), w => w.forceMin = w.forceMax = new Vector3(1500, 0, 0)); },
			// 17: a bullet-time zone across the balls' path: the last ball through it slows time for 2 s.
			(root, x) => { Kit.Add<BulletTime>(WorldScene.Box("BulletTime", root, new Vector3(0, 2, -6), new Vector3(20, 8, 2), WorldScene.IgnoreRaycast, true), b => { b.TheTime = AnimationCurve.Linear(0, 0.2f, 2, 1); b.CzasTrwania = 2; }); },
		};
	}
}
