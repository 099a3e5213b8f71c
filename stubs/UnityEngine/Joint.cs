// Stand-in for the Unity engine: Joint, the base of SpringJoint
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}
}
