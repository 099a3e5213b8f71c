// The level scenes "<prefix>_<nn>", loaded additively into their world: a root "Level" with its
// LevelConfig, a narrow platform 20 units ahead of the camera and a row of cans, more in later levels.
using UnityEngine;

namespace Player
{
	public static class LevelScene
	{
		public const int CanScore = 250;

		public static int Cans(int level) { return 3 + (level - 1) / 5; }

		public static void Build(int level)
		{
			int cans = Cans(level), score = cans * CanScore;
			GameObject root = Kit.Obj("Level");
			Kit.Add<LevelConfig>(root, c => {
				c.timeLimit = 30; c.speedyScore = 2000;
				c.starScores = new[] { score, score + 1500, score + 3000 };
			});
			WorldScene.Box("Platform", root, new Vector3(0, -0.2f, 0), new Vector3(cans * 1.2f, 0.4f, 0.8f));
			for (int i = 0; i < cans; i++)
			{
				GameObject can = WorldScene.Box("Can" + (i + 1), root, new Vector3((i - (cans - 1) * 0.5f) * 1.2f, 0.5f, 0), new Vector3(0.7f, 1, 0.7f), WorldScene.Dynamic);
				Kit.Add<MeshRenderer>(can);
				Kit.Add<Rigidbody>(can);
				Kit.Add<Puszka>(can, p => { p.fixRotation = false; p.score = CanScore; p.dentMeshes = new Mesh[0]; });
			}
		}
	}
}
