// Placeholder until the physics stand-in lands (owner: physics helper deletes this file).
namespace UnityEngine
{
	public static class Physics { internal static void Simulate(float dt) { } }
	public class Rigidbody : Component { }
	public class Collider : Component { }
	public class SphereCollider : Collider { }
	public class BoxCollider : Collider { }
}
