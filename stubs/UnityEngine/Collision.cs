// Stand-in for the Unity engine: what OnCollisionEnter receives
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impactForceSum { get; internal set; }
	}
}
