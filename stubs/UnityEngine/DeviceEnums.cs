// Stand-in for the Unity engine: the device-state enums Application answers with.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish }
}
