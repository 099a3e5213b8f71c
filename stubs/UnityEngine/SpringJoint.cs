// Stand-in for the Unity engine: a spring pulling its body back to the pose it had (relative to
// connectedBody, or in the world) when it became active
using System;

namespace UnityEngine
{
	public class SpringJoint : Joint
	{
		const float K = 100, C = 10;
		[NonSerialized] Vector3 restPos;
		[NonSerialized] Quaternion restRot;
		[NonSerialized] Rigidbody restOn;

		protected internal override void OnEngineActivate(bool active)
		{
			if (active)
				Rest();
			Physics.Register(this, active);
		}

		protected internal override void OnEngineDestroy() => Physics.Register(this, false);

		void Rest()
		{
			restOn = connectedBody;
			restPos = restOn ? restOn.transform.InverseTransformPoint(transform.position) : transform.position;
			restRot = restOn ? Quaternion.Inverse(restOn.rotation) * transform.rotation : transform.rotation;
		}

		internal void Pull()
		{
			Rigidbody b = GetComponent<Rigidbody>();
			if (!b || b.isKinematic)
				return;
			if (restOn != connectedBody)
				Rest();
			Vector3 p = restOn ? restOn.transform.TransformPoint(restPos) : restPos;
			Quaternion q = (restOn ? restOn.rotation * restRot : restRot) * Quaternion.Inverse(b.rotation);
			Vector3 turn = new Vector3(q.x, q.y, q.z) * (q.w < 0 ? -2 : 2);
			b.accel += (p - b.position) * K - b.velocity * C;
			b.angAccel += turn * K - b.angularVelocity * C;
		}
	}
}
