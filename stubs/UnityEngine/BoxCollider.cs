// Stand-in for the Unity engine: box collider (collides as its world-aligned bounds)
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public Vector3 extents { get => size * 0.5f; set => size = value * 2; }

		internal override Bounds Box() => LocalBox(center, size);
	}
}
