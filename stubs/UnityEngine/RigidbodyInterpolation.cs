// Stand-in for the Unity engine: rigidbody interpolation modes (state only)
namespace UnityEngine
{
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }
}
