/*
 * Makes a ball that, on touching a non-ball dynamic object or anything on one of four named
 * layers, scores and removes every scoring dynamic object within radius. It then spawns its
 * detonation effect and destroys itself. The editor gizmo draws that radius in blue.
 */
using UnityEngine;

public class BallPerfect : Ball {
	
	public GameObject fx;
	public GameObject detonationFx;
	public float radius;
	
	private int detonatorMask;
	
	// Use this for initialization
	void Start () {
		base.Start();
		
		detonatorMask =  1 << LayerMask.NameToLayer("Background") | 1 << LayerMask.NameToLayer("Dynamic") |
								1 << LayerMask.NameToLayer("Static_simplified") | 1 << LayerMask.NameToLayer("Static_full");
	}
	
	void OnCollisionEnter (Collision collision) {
		
		DynamicObject dynamicObject = collision.gameObject.GetComponent<DynamicObject>();
		
		if((dynamicObject != null && dynamicObject.type != DynamicObjectType.Ball) ||
			(1 << collision.gameObject.layer & detonatorMask) != 0)
		{
			Detonate();
			
			LevelSpawner.instance.SpawnObject(detonationFx, rigidbody.position, Quaternion.identity);
			
			Object.Destroy(gameObject);
		}
	}
	
	void Detonate(){
		// Only colliders matching layer mask 512 are gathered; the score check below further
		// limits them to dynamic objects worth points.
		Collider[] objectsInRange = Physics.OverlapSphere(rigidbody.position, radius, 512);
		
		foreach(Collider obj in objectsInRange)
		{
			DynamicObject dynamicObject = obj.gameObject.GetComponent<DynamicObject>();
			if(dynamicObject && dynamicObject.score > 0)
			{
				
				LevelSpawner.instance.SpawnObject(fx, dynamicObject.transform.position, Quaternion.identity);
				dynamicObject.AddScore();
				dynamicObject.Unregister();
				Object.Destroy(dynamicObject.gameObject);
				
			}
		}
	}

    void OnDrawGizmos(){
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
