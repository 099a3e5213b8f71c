// Stand-in for the Unity engine: how Rigidbody.AddForce applies its vector
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }
}
