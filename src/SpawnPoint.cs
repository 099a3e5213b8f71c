/*
 * Spawns prefabs from a queue after a delay and then at a repeat interval, optionally snapping
 * itself to the screen edge or mirroring for left-handed players. Start places the point and, with
 * spawnOnAwake, queues the player ball or the first prefab. Spawn, AddToQueue and OnActivate fill
 * the queue; Update counts spawnTimer down, spawns the head entry, parents balls under the balls
 * folder and removes entries once repeatCount runs out. Clear empties the queue and resets the
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPoint : MonoBehaviour
{
	public GameObject[] prefabs;
	public float spawnDelay;
	public float repeatDelay = 1;
	public bool spawnPlayerBall;
	public bool spawnOnAwake;
	public bool snapToScreenEdges = true;
	public int repeatCount;
	public bool randomRotation;
	public float offset;
	
	List<GameObject> queue;
	float spawnTimer;
	// Use this for initialization
	void Start()
	{
		// Points left of the screen snap to the left edge and all others to the right edge, then
		// move outward by offset on the side of world x.
		if (snapToScreenEdges && Camera.main)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(transform.position);
			float screenMin = 0;
			float screenMax = Screen.width;
			if (p.x < screenMin)
			{
				p.x = screenMin;
			}
			else
			{
				p.x = screenMax;
			}
			p = Camera.main.ScreenToWorldPoint(p);
			if (transform.position.x < 0)
			{
				p.x -= offset;
			}
			else
			{
				p.x += offset;
			}
			transform.position = p;
		}

		// A player-ball spawner is mirrored across x = 0 for left-handed players.
		if (spawnPlayerBall && GameSettings.instance.leftHandedPlayer)
		{
			Vector3 p = transform.position;
			p.x *= -1;
			transform.position = p;
		}
		
		queue = new List<GameObject>();
		if (spawnOnAwake)
		{
			spawnTimer = spawnDelay;
			if (spawnPlayerBall)
				Spawn("Ball");
			else
				Spawn(0);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (queue.Count > 0 && !paused)
		{
			if (!GameStatusSingleplayer.instance.IsPaused())
			{
				// Counts down with the real frame time scaled by Time.timeScale.
				spawnTimer -= GameStatusSingleplayer.realtimeDelta * Time.timeScale;
				if (spawnTimer <= 0)
				{
					Quaternion rot = transform.rotation;
					if (randomRotation)
						rot = Quaternion.Euler(Random.onUnitSphere * 180.0f);
					
					GameObject newGameObject = LevelSpawner.instance.SpawnObject(queue[0], transform.position, rot);
					if (newGameObject.rigidbody)
						newGameObject.rigidbody.rotation = rot;
					Ball ball = newGameObject.GetComponent<Ball>();
					if (ball != null)
					{
						newGameObject.transform.parent = GameStatusSingleplayer.instance.ballsDir;
					}
					
					// repeatCount is shared by all entries and never reset: with repeatCount 3 the
					// first entry spawns three times, and each later entry spawns once.
					repeatCount--;
					if (repeatCount <= 0)
						queue.RemoveAt(0);
					
					// Adding the interval, rather than setting it, keeps spawns evenly spaced even
					// if the timer went below zero.
					spawnTimer += repeatDelay;
				}
			}
		}
	}
	
	public void Spawn(string name)
	{
		if (name == "Ball")
		{
			AddToQueue(GameStatusSingleplayer.instance.GetCurrentBallPrefab());
		}
		else
			foreach (GameObject p in prefabs)
			{
				if (p)
				if (p.name == name)
				{
					AddToQueue(p);
					break;
				}
			}
	}
	
	public void Spawn(int id)
	{
		if (prefabs.Length > 0)
		{
			// An out-of-range id is clamped to the first or last prefab.
			id = Mathf.Clamp(id, 0, prefabs.Length - 1);
			if (prefabs[id])
				AddToQueue(prefabs[id]);
		}
	}
	
	void AddToQueue(GameObject go)
	{
		// The timer restarts at spawnDelay only when the queue is empty and the previous countdown
		// has run out; otherwise the new entry waits behind the current one.
		if (queue.Count == 0 && spawnTimer <= 0)
		{
			spawnTimer = spawnDelay;
		}
		queue.Add(go);
	}
	
	public int GetQueueSize()
	{
		return queue.Count;
	}
	
	/// <summary>
	/// While set, Update spawns nothing; it is only toggled by OnActivate on spawn-on-awake points.
	/// </summary>
	bool paused;
	void OnActivate()
	{
		// A spawn-on-awake point treats activation as a pause toggle; any other point queues all
		// its prefabs in order.
		if (spawnOnAwake)
		{
			paused = !paused;
		}
		else
		{
			foreach (GameObject go in prefabs)
			{
				AddToQueue(go);
			}
		}
	}

	public void Clear()
	{
		queue.Clear();
		// Resetting the timer lets the next AddToQueue start a fresh spawnDelay.
		spawnTimer = 0;
	}
}
