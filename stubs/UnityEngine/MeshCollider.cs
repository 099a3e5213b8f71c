// Stand-in for the Unity engine: mesh collider, behaving as the box of its mesh's bounds
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds Box() => sharedMesh ? LocalBox(sharedMesh.bounds.center, sharedMesh.bounds.size) : base.Box();
	}
}
