using UnityEngine;

/// <summary>
/// Throws objects into the level on each activation (from a switch): the next prefab of the list
/// (Queue), any of them (Random), or each of them once in random order (RandomOneTime). Launched
/// objects count as launched, not as cans of the level.
/// </summary>
public class Launcher : MonoBehaviour
{
	public LauncherMode mode;
	public GameObject[] prefabs;
	public Vector3 launchVelocity = new Vector3(0f, 10f, 0f);

	private int next;

	void OnActivate()
	{
		if(prefabs.Length == 0 || next >= prefabs.Length) return;

		int idx = next;
		if(mode == LauncherMode.Queue)
		{
			next = (next + 1) % prefabs.Length;
		}
		else if(mode == LauncherMode.Random)
		{
			idx = Random.Range(0, prefabs.Length);
		}
		else
		{
			// swap a random one of those not launched yet into place
			idx = Random.Range(next, prefabs.Length);
			GameObject p = prefabs[idx];
			prefabs[idx] = prefabs[next];
			prefabs[next] = p;
			idx = next++;
		}

		GameObject go = LevelSpawner.instance.SpawnObject(prefabs[idx], transform.position, transform.rotation);
		DynamicObject obj = go.GetComponent<DynamicObject>();
		if(obj)
		{
			obj.isLaunched = true;
		}
		if(go.rigidbody)
		{
			go.rigidbody.velocity = transform.TransformDirection(launchVelocity);
		}
	}
}
