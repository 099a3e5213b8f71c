// Stand-in for the Unity engine: collision detection modes (the plain physics has only one)
namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete = 0 }
}
