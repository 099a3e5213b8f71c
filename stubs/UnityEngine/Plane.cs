// Stand-in for the Unity engine: Plane (unit normal and distance from the origin)
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normal);
			enter = 0f;
			if (System.MathF.Abs(vdot) < 1E-06f) return false;
			enter = -GetDistanceToPoint(ray.origin) / vdot;
			return enter > 0f;
		}
	}
}
