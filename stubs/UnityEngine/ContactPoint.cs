// Stand-in for the Unity engine: a contact of a Collision
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}
}
