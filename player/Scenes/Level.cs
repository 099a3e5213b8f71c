// The level scenes "<prefix>_<nn>", loaded additively into their world: a root "Level" with its
// LevelConfig, a narrow platform 20 units ahead of the camera and a row of cans: the three required ones
// (Can1-Can3) in the middle, one more not required (Extra1...) every five levels; level 6, the first with one,
// shows its tutorial first.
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
				GameObject can = WorldScene.Box(name, root, new Vector3((i - (n - 1) * 0.5f) * 1.2f, 0.5f, 0), new Vector3(0.7f, 1, 0.7f), WorldScene.Dynamic);
				Kit.Add<MeshRenderer>(can);
				Kit.Add<Rigidbody>(can);
				Kit.Add<Puszka>(can, p => { p.isRequired = required; p.fixRotation = false; p.score = CanScore; });
			}
		}
	}
}
