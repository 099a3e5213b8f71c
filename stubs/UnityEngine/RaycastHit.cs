// Stand-in for the Unity engine: the result of a raycast
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		internal Collider hit;
		internal float dist;
		public Rigidbody rigidbody => hit ? hit.body : null;
		public Transform transform => hit ? hit.transform : null;
	}
}
