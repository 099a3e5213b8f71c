using UnityEngine;

/// <summary>
/// An object that breaks: shortly after DelayedDestruct it is replaced by its broken prefab, whose
/// pieces get the blast force at the hit point.
/// </summary>
public class Destructible : MonoBehaviour
{
	public GameObject brokenPrefab;
	public float delay = 0.05f;

	private Vector3 hitPoint;
	private Vector3 hitForce;

	public void DelayedDestruct(Vector3 point, Vector3 force)
	{
		hitPoint = point;
		hitForce = force;
		Invoke("Destruct", delay);
	}

	void Destruct()
	{
		if(brokenPrefab)
		{
			GameObject go = LevelSpawner.instance.SpawnObject(brokenPrefab, transform.position, transform.rotation);
			foreach(Rigidbody body in go.GetComponentsInChildren<Rigidbody>())
			{
				body.AddForceAtPosition(hitForce, hitPoint);
			}
		}
		Destroy(gameObject);
	}
}
