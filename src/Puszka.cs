/*
 * A can that balls knock over: Start sets its type, mass, spin limits and upright rotation, and
 * Update counts down a short lockout. On a ball hit, OnCollisionEnter reports achievements by the
 * base ballsHit count, starts the lockout through Bum, may swap in a dented mesh through Impact
 * and marks the can as hit. OnActivate re-enables physics on a can that was kinematic.
 */
using UnityEngine;

public class Puszka : DynamicObject
{
	public bool isToxic;
	public bool isRequired = true;

	public bool allow_collision = true;
	public bool fixRotation = true;
	public bool unparentOnHit;
	public Mesh[] dentMeshes;

	[HideInInspector] public bool was_hit;
	/// <summary>
	/// Lockout counter for ball hits: set to 30 after a normal hit and counted down once per
	/// Update; a bonus sets it to -1, which is never counted down, so later ball hits are ignored.
	/// </summary>
	int boom = 0;
	public MeshFilter meshFilter;
	Mesh dentMesh;
	
	protected virtual void Start()
	{
		dentMesh = null;

		if (isToxic)
			type = DynamicObjectType.Toxic;
		else
			type = DynamicObjectType.Can;

		base.Start();

		if (!isToxic)
		{
			rigidbody.mass = 7;
		}

		rigidbody.angularDrag = 0.05f;
		rigidbody.maxAngularVelocity = 7;

		Bonus bonus = (Bonus)(gameObject.GetComponent(typeof(Bonus)));
		Explode e = (Explode)(gameObject.GetComponent(typeof(Explode)));
		float dotAngle = Vector3.Dot(transform.up, Vector3.up);
		// Only plain upright cans (up vector within about 25.8 degrees of world up) with no Bonus
		// or Explode component are turned to a 45-degree yaw.
		if (fixRotation && bonus == null && e == null && dotAngle >= 0.9f)
		{
			rigidbody.rotation = Quaternion.Euler(0, 45, 0);
		}

		if (meshFilter)
			meshFilter.renderer.sharedMaterial.mainTexture.mipMapBias = -2;
		else
			renderer.sharedMaterial.mainTexture.mipMapBias = -2;
	}

	void Update()
	{
		base.Update();
		if (boom > 0)
			boom--;
	}

	void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);

		if (boom == 0 && allow_collision)
		{
			if (collision.gameObject.tag == "ball")
			{
				// Reports G1 when the base ballsHit count is 2 and G2 when it is 3.
				if (ballsHit.Count == 2)
				{
					Achievements.instance.reportAchievement("G1");
				}
				else
					if (ballsHit.Count == 3)
					{
						Achievements.instance.reportAchievement("G2");
					}
				
				Bum();
				// A dent needs a contact point, can speed above 1 and a summed impact force above
				// 50.
				if (collision.contacts.Length > 0)
				{
					if (rigidbody.velocity.magnitude > 1f)
					{
						if (collision.impactForceSum.magnitude > 50)
						{
							Impact(collision.contacts[0].point);
						}
					}
				}
				
				was_hit = true;
				if (unparentOnHit)
				{
					transform.parent = LevelSpawner.instance.transform;
				}
			}
		}
	}

	public void Impact(Vector3 position)
	{
		// A can is dented at most once: not after it is already marked hit or already carries a
		// dent mesh.
		if (!was_hit && !dentMesh && meshFilter)
		{
			if (dentMeshes.Length > 0)
			{
				dentMesh = dentMeshes[Random.Range(0, dentMeshes.Length)];
				meshFilter.mesh = dentMesh;
				
				Vector3 collisionVector = position - rigidbody.position;
				if (collisionVector.magnitude > 0)
				{
					Vector3 thisUp = transform.up;
					// Turns the mesh around the can's up axis so the dented side faces the impact
					// point.
					Vector3 direction = -collisionVector.normalized;
					Vector3 right = Vector3.Cross(thisUp, direction);
					meshFilter.transform.rotation = Quaternion.LookRotation(-right, thisUp);
				}
			}
		}
	}

	public void Bum()
	{
		Bonus bonus = gameObject.GetComponent<Bonus>();
		if (bonus)
		{
			boom = -1;
			if (bonus.ExtraBall)
			{
				// G5 is reported when an extra-ball bonus is hit while nearly at rest, squared
				// speed at most 0.1.
				if (rigidbody.velocity.sqrMagnitude <= 0.1f)
				{
					Achievements.instance.reportAchievement("G5");
				}
			}
		}
		else
		{
			boom = 30;
		}
	}

	void OnActivate()
	{
		// Toggles the object off and on around making the body non-kinematic and allowing
		// collisions again.
		gameObject.active = false;
		rigidbody.isKinematic = false;
		allow_collision = true;
		gameObject.active = true;
	}
}
