// Stand-in for the Unity engine: Rigidbody of the plain physics (integrated by Physics.Simulate)
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		public bool useGravity = true, detectCollisions = true;
		bool kinematic;
		// A kinematic body has no velocity of its own: making it kinematic stops it.
		public bool isKinematic { get => kinematic; set { kinematic = value; if (value) velocity = angularVelocity = Vector3.zero; } }
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		[NonSerialized] public Vector3 velocity, angularVelocity;
		[NonSerialized] internal Vector3 accel, angAccel;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// These set the transform at once here; Unity applies MovePosition and MoveRotation at the
		/// next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		public void SetMaxAngularVelocity(float a) => maxAngularVelocity = a;

		/// <summary>
		/// Mass is density times the collider's world bounding-box volume (2 by 1 by 1 at density 3
		/// gives 6), not the colliders' own volume as in Unity.
		/// </summary>
		public void SetDensity(float density)
		{
			Collider c = GetComponent<Collider>();
			Vector3 s = c ? c.bounds.size : Vector3.one;
			mass = density * s.x * s.y * s.z;
		}

		internal float InvMass => isKinematic ? 0 : 1 / Mathf.Max(mass, 1e-4f);

		/// <summary>
		/// Torque divides by one scalar inertia here, while Unity uses a per-axis inertia tensor.
		/// </summary>
		float Inertia()
		{
			Collider c = GetComponent<Collider>();
			return Mathf.Max(mass, 1e-4f) * (c ? Mathf.Max(0.01f, c.bounds.extents.sqrMagnitude * 0.4f / 3) : 1);
		}

		public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			float m = Mathf.Max(mass, 1e-4f);
			if (mode == ForceMode.Impulse)
				velocity += force / m;
			else
				accel += mode == ForceMode.Force ? force / m : force;
		}

		public void AddTorque(float x, float y, float z, ForceMode mode) => AddTorque(new Vector3(x, y, z), mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode.Impulse)
				angularVelocity += torque / Inertia();
			else
				angAccel += mode == ForceMode.Force ? torque / Inertia() : torque;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - this.position, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0)
		{
			Vector3 d = position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius)
				return;
			AddForce(d.normalized * explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1));
		}

		// One fixed step of forces, gravity and drag on the velocities.
		internal void Integrate(float dt)
		{
			velocity += (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity = (angularVelocity + angAccel * dt) * Mathf.Clamp01(1 - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			accel = angAccel = Vector3.zero;
		}

		internal void Move(float h)
		{
			transform.position += velocity * h;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f)
				transform.rotation = Quaternion.AngleAxis(w * h * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}

		protected internal override void OnEngineActivate(bool active) => Physics.Register(this, active);
		protected internal override void OnEngineDestroy() => Physics.Register(this, false);
	}
}
