using UnityEngine;

/// <summary>
/// A ball that pulls cans toward it or, with negative force, pushes them away.
/// </summary>
public class BallMagnetic : Ball {

	public float magnetRange;
	public float magnetForce;
	
	void FixedUpdate() {
		UpdateMagnet();
	}
	void UpdateMagnet() {
		// check radius and speed
		if(magnetRange > 0 && magnetForce != 0)
		{
			Collider[] colliders = Physics.OverlapSphere(rigidbody.position, magnetRange);
			
			foreach(Collider col in colliders)
			{
				// only try to magnetize non-kinematic can rigidbodys
				if(col.gameObject.CompareTag("can") && !col.rigidbody.isKinematic)
				{
					Vector3 dir = rigidbody.position - col.rigidbody.position;
					
					
					// pull or push?
					if(magnetForce < 0)
					{
						// push indefinitely
						if(dir.magnitude > 0.3f)
						{
							float dist = 1 - dir.magnitude / magnetRange;
							// Strength falls with the square of distance over range; at half range
							// it is a quarter of the force.
							dist = dist * dist * magnetForce;
							col.rigidbody.velocity += dir.normalized * dist * Time.deltaTime;
						}
					}
					else
					{
						// pull only up to certain distance from the ball
						if(dir.magnitude > 1)
						{
							float dist = 1 - dir.magnitude / magnetRange;
							dist = dist * dist * magnetForce;
							col.rigidbody.velocity += dir.normalized * dist * Time.deltaTime;
						}
						
						// attach can directly to the ball if close enough
						else
						{
							// no density
							col.rigidbody.SetDensity(0);
							col.rigidbody.useGravity = false;
							
							rigidbody.angularVelocity = Vector3.zero;
							// no force
							col.rigidbody.isKinematic = true;
							col.transform.parent = transform;
						}
					}
				}
			}
		}
	}
}
