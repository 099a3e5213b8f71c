// Stand-in for the Unity engine: small enums and types the game names (device state, primitives).
using System;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum PrimitiveType { Sphere }

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}
}
