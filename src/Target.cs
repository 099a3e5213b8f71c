/*
 * Runs a breakable target that reacts to the first ball-tagged collision. It grades the hit by how
 * far the contact lies from its centre in the XY plane and by whether the ball is a powershot. An
 * edge hit hands the target to physics, and a central powershot shatters it into hidden child
 * pieces flung by an explosion force. Any other hit only reports. Each grade passes its own value
 * to GameStatusSingleplayer.TargetHit and can spawn its own emitter, and later collisions are
 * ignored.
 */
using System;
using UnityEngine;

public class Target : DynamicObject 
{
	bool hit;
	public bool desintegrate = true;
	
	public int scoreMin;
	
	public float explosionForce = 500f;
	private float kill_me_y = -15.0F;
	public float radius1 = 1.4f;
	public float radius2 = 0.9f;
	Rigidbody[] elements;		// Rigidbodys
	Shadow[] shadows;
	public GameObject Emitter1;
	public GameObject Emitter2;
	public GameObject Emitter3;
	public GameObject Emitter4;
	private bool was_hit=false;
	private bool ninja_target=false;
	private bool tasma_target=false;
	
	public GameObject Elements;

	public GameObject switchBroken;				// The visual object to be changed when switchBroken is destroyed
	public bool randomRotation;

	void Awake()
	{
		GameObject _rootObject = gameObject;
		// Pieces come from Elements when it is set, otherwise from this object's own children.
		if(Elements)
			_rootObject = Elements;

		// Pieces start kinematic and hidden, and only appear when the target shatters; the target's
		// own body is not one of them.
		elements = Array.FindAll(_rootObject.GetComponentsInChildren<Rigidbody>(), r => r != rigidbody);

		if(switchBroken)
			switchBroken.SetActive(false);
		
		for(int i = 0; i != elements.Length; i++)
		{
			elements[i].isKinematic = true;
			elements[i].gameObject.SetActive(false);
		}
		shadows = _rootObject.GetComponentsInChildren<Shadow>();
		// Shadows on the pieces are hidden along with the pieces, while a Shadow on the root
		// object itself stays visible.
		for(int i = 0; i != shadows.Length; i++)
		{
			if(shadows[i].gameObject != _rootObject)
				shadows[i].shad.renderer.enabled = false;
		}
		
		// Random.value lies between 0 and 1, so the tilt about the forward axis ranges from -10 to
		// +10 degrees.
		if(randomRotation)
			transform.Rotate(Vector3.forward, (UnityEngine.Random.value - 0.5f) * 20.0f);
	}
	
	/// <summary>
	/// Every piece must have both a MeshCollider and a MeshFilter. Each collider is enabled and
	/// given its piece's mesh before the pieces become physical.
	/// </summary>
	public void PrepareColliders()
	{
		for(int i = 0; i != elements.Length; i++)
		{
			MeshCollider m = elements[i].GetComponent<MeshCollider>();
			m.enabled = true;
			m.sharedMesh = elements[i].gameObject.GetComponent<MeshFilter>().sharedMesh;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		bool manyShotsDone = false;
		// Only the first hit counts; while a broken version is showing, any later hits are ignored.
		if(!hit && (switchBroken==null || switchBroken.gameObject.activeSelf == false))
		{
			// Ball-tagged objects must carry a Ball component, because the powershot flag is read
			// from it without a null check.
			if(collision.gameObject.tag == "ball")
			{
				Vector3 _p1 = transform.position;
				Vector3 _p2 = collision.contacts[0].point;
				// Z is dropped so that only the in-plane offset grades the hit.
				_p1.z = 0.0f;		// Reset
				_p2.z = 0.0f;		// Reset

				// With radius1 1.4 and radius2 0.9: a normal ball at 1.5 takes the first branch
				// (3), and a powershot at 0.5 with desintegrate set shatters the target (1). A
				// normal ball at 1.0, or a powershot at 1.5, falls through to the last branch (2).
				float _distance = Vector3.Distance(_p1, _p2);

				GameObject _emitter;
				Ball _ball = collision.gameObject.GetComponent<Ball>();
				bool _isPowershot = _ball.IsPowershot();
				
				if(_distance >= radius1 && !_isPowershot)
				{
					GameStatusSingleplayer.instance.TargetHit(3);
					was_hit=true;
					
					hit = true;
					// Turning off kinematic hands the whole target to the physics engine.
					rigidbody.isKinematic = false;
					
					if(Emitter3)
					{
						_emitter = LevelSpawner.instance.SpawnObject(Emitter3);
						// Each emitter spawns at the contact point, moved 4 units along negative
						// Z.
						_emitter.transform.position = collision.contacts[0].point + Vector3.back * 4.0f;
					}
				}
				else if(desintegrate && _distance < radius2 && _isPowershot)
				{
					hit = true;
					velocity = Vector3.zero;
					was_hit = true;
					
					kill_me_y = -30.0f;
					GameStatusSingleplayer.instance.TargetHit(1);
					
					PrepareColliders();
					
					hit = true;
					for(int i = 0; i != elements.Length; i++)
					{
						// Reparenting under the spawner detaches the pieces so they move
						// independently of the target's transform.
						elements[i].transform.parent = LevelSpawner.instance.transform;
						elements[i].gameObject.SetActive(true);
						elements[i].isKinematic = false;
						elements[i].rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
						elements[i].rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
						// Force radiates from the target's centre with a 6-unit radius and no
						// upward modifier.
						elements[i].rigidbody.AddExplosionForce(explosionForce, transform.position, 6.0f, 0.0f);
					}
					
					manyShotsDone = true;
					
					if(Emitter1)
					{
						_emitter = LevelSpawner.instance.SpawnObject(Emitter1);
						_emitter.transform.position = collision.contacts[0].point + Vector3.back * 4.0f;
					}
				}
				else
				{
					hit = true;
					was_hit = true;
				    GameStatusSingleplayer.instance.TargetHit(2);
					
					hit = true;
					
					if(Emitter2)
					{
						_emitter = LevelSpawner.instance.SpawnObject(Emitter2);
						_emitter.transform.position = collision.contacts[0].point + Vector3.back * 4.0f;
					}
				}

				// Only the shatter branch sets manyShotsDone. The broken model is then shown, and
				// this object's box is resized to match it. Both colliders must be BoxColliders,
				// or the casts throw.
				if(manyShotsDone && switchBroken)
				{
					gameObject.renderer.enabled = false;
					switchBroken.SetActive(true);

					BoxCollider _myCollider = (BoxCollider)collider;
					BoxCollider _otherCollider = (BoxCollider)switchBroken.collider;

					_myCollider.extents = _otherCollider.extents;
					collider.enabled = true;
				}
			}
		}
	}

	void OnDrawGizmos()
	{
		// Editor gizmos show radius1 in red and radius2 in blue.
		Gizmos.color = Color.red;
    	Gizmos.DrawWireSphere(transform.position, radius1);

		Gizmos.color = Color.blue;
    	Gizmos.DrawWireSphere(transform.position, radius2);
	}
}
