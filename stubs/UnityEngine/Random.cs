// Stand-in for the Unity engine: Random (seeded, deterministic)
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Every run starts from seed 1, so sequences repeat between runs; Unity seeds itself
		/// differently at each start.
		/// </summary>
		static int s = 1;
		static System.Random rng = new System.Random(s);
		public static int seed { get => s; set => rng = new System.Random(s = value); }
		public static float value => rng.Next(16777217) / 16777216f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;

		public static Vector2 insideUnitCircle
		{
			get { float a = value * 2f * MathF.PI, r = MathF.Sqrt(value); return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a)); }
		}
		public static Vector3 onUnitSphere
		{
			get { float z = value * 2f - 1f, a = value * 2f * MathF.PI, r = MathF.Sqrt(1f - z * z); return new Vector3(r * MathF.Cos(a), r * MathF.Sin(a), z); }
		}
		public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
	}
}
