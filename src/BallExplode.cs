/*
 * A ball variant that explodes once, on contact with a background, dynamic or static layer while
 * its z is above -15. The explosion reveals an effect spawned hidden at Start and damages
 * Destructible objects by distance. It also detonates Explode components, pushes nearby
 * rigidbodies outward, then destroys the ball.
 */
using UnityEngine;

public class BallExplode : Ball {
	public GameObject fx;
	
	public int explosionBonus = 100;
	public float explosionRadius = 5f;
	public float explosionForce = 4000f;
	public float upwardsModifier = 1f;
	
	private GameObject fx_obj;
	
	private bool boom;
	
	// mask for colliders that can start explosion
	private int detonatorMask;
	  
	/// <summary>
	/// Hides Ball.Start and calls it first, so all of Ball's setup still happens.
	/// </summary>
	void Start()
	{
		base.Start();
		
		detonatorMask = 1 << LayerMask.NameToLayer("Background")
					  | 1 << LayerMask.NameToLayer("Dynamic")
					  | 1 << LayerMask.NameToLayer("Static_simplified")
					  | 1 << LayerMask.NameToLayer("Static_full");
					  
		fx_obj = LevelSpawner.instance.SpawnObject(fx, transform.position, Quaternion.identity);
		fx_obj.SetActiveRecursively(false);
		
		boom = false;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		
		// boom limits it to one explosion; Ball's collision handling is not called here, so its
		// hit scoring does not run.
		if((1 << collision.gameObject.layer & detonatorMask) != 0 && !boom)
		{
			if(rigidbody.position.z > -15f)
			{
				Bum(true);
			}
		}
	}
	
	/// <summary>
	/// Collision calls always pass true; with false, only unregistered DynamicObjects would get
	/// force.
	/// </summary>
	[ContextMenu("Bum")]
	void Bum(bool collision_with_ball)
	{
		boom = true;
		fx_obj.transform.position = transform.position;
		fx_obj.SetActiveRecursively(true);
		
		Achievements.instance.BombHitNo++;
		
		
		 // Applies an explosion force to all nearby rigidbodies
		Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
		for (int i = 0; i != colliders.Length; i++)
		{
		    Collider col = colliders[i];
		    
		    if(col.rigidbody && col.transform != transform)
		    {
				if(collision_with_ball)
				{
					Destructible destructible = col.gameObject.GetComponent<Destructible>();
					if(destructible)
					{
						Vector3 closestPoint = col.ClosestPointOnBounds(transform.position);
						Vector3 distance = closestPoint - transform.position;
						
						// The closer the collider is to the explosion, the stronger the explosion.
						float percentage = 1f - distance.magnitude / (explosionRadius * 1.2f);
						float destructionForce = explosionForce * percentage * 0.15f;
						
						// destruct with explosion force
						destructible.DelayedDestruct(closestPoint, (distance.normalized * destructionForce));
					}
					
					// detonate bomb
					Explode explode = col.GetComponent<Explode>();
					if (explode != null)
					{
						explode.Detonate();
					}
					
					// add force
				    col.rigidbody.AddExplosionForce (explosionForce, transform.position, explosionRadius * 1.2f, upwardsModifier);
			    
				    
				}
				else
				{
					DynamicObject dobj = col.gameObject.GetComponent<DynamicObject>();
					if(dobj)
					{
						// add force to only not launched objects
						if(dobj.registered == false)
						{
							col.rigidbody.AddExplosionForce (explosionForce, transform.position, explosionRadius * 1.2f, upwardsModifier);
						}
					}
				}
		    }
		}
		
		// The effect is a separate object, so it stays after the ball is destroyed.
		Destroy(gameObject);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, explosionRadius);
	}
	
}
