// Stand-in for the Unity engine: sphere collider (scaled by the largest lossyScale component)
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override float Sphere(out Vector3 c)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			return Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}
}
