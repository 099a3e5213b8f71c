/*
 * Replaces the object's first child with the next prefab in prefabQueue each time OnActivate
 * arrives, wrapping back to the first entry after the last. Awake records the child's rest
 * position and swaps in the first prefab without an effect. Swap spawns the new instance at the
 * child's pose, copies its linear and angular velocity, parents it here and destroys the old
 * child, but only while the child is within 0.1 units of its rest position.
 */
using UnityEngine;

[System.Serializable]
public class Prefab
{
	public GameObject prefab;
	public float normalizedSwitchTime;
}

public class PrefabSwap : MonoBehaviour
{
	public GameObject fx;
	public float startTime;
	public float sequenceTime;
	float currentTime;
	public Prefab[] prefabQueue;

	int currentElement;
	Vector3 startPosition;

	void Awake()
	{
		currentElement = 0;
		// Records the rest position that every swap, the first included, compares against; Awake
		// assumes a child already exists.
		Transform child = transform.GetChild(0);
		startPosition = child.localPosition;
		
		Swap(prefabQueue[currentElement].prefab, false);
	}

	void OnActivate()
	{
		currentElement++;
		// Wraps the index: with three prefabs, index 2 advances to 3 and becomes 0.
		currentElement = currentElement % prefabQueue.Length;
		Swap(prefabQueue[currentElement].prefab, true);
	}

	void Swap(GameObject next, bool launchFX)
	{
		if (transform.childCount > 0)
		{
			Transform child = transform.GetChild(0);
			float dist = Vector3.Distance(startPosition, child.localPosition);
			// A child moved more than 0.1 units is left in place, though the index has already
			// advanced.
			if (dist <= 0.1f)
			{
				if (fx && launchFX)
				{
					LevelSpawner.instance.SpawnObject(fx, transform.position, Quaternion.identity);
				}
				
				DynamicObject dynObj = (DynamicObject)(child.gameObject.GetComponent(typeof(DynamicObject)));
				// Zeroing the score of the replaced object before it is destroyed.
				if (dynObj)
					dynObj.score = 0;
				
				GameObject newGO = LevelSpawner.instance.SpawnObject(next, child.position, child.rotation);
				newGO.transform.parent = transform;
				newGO.rigidbody.velocity = child.rigidbody.velocity;
				newGO.rigidbody.angularVelocity = child.rigidbody.angularVelocity;
				
				// Deactivated before Destroy so it stops taking part in the scene for the rest of
				// this frame.
				child.gameObject.SetActiveRecursively(false);
				Destroy(child.gameObject);
			}
		}
	}
}
