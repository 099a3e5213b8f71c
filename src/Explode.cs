using UnityEngine;

/// <summary>
/// A bomb: a ball hit (or another blast) detonates it once, pushing the bodies around it, setting
/// off other bombs in range, and destroying it.
/// </summary>
public class Explode : MonoBehaviour
{
	public GameObject fx;
	public float radius = 4f;
	public float force = 3000f;
	public float upwardsModifier = 1f;

	private bool detonated;

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.CompareTag("ball"))
		{
			Detonate();
		}
	}

	public void Detonate()
	{
		if(detonated) return;
		detonated = true;

		if(fx)
		{
			LevelSpawner.instance.SpawnObject(fx, transform.position, Quaternion.identity);
		}

		foreach(Collider col in Physics.OverlapSphere(transform.position, radius))
		{
			if(col.rigidbody && col.transform != transform)
			{
				Explode other = col.GetComponent<Explode>();
				if(other)
				{
					other.Detonate();
				}
				col.rigidbody.AddExplosionForce(force, transform.position, radius, upwardsModifier);
			}
		}
		Destroy(gameObject);
	}
}
