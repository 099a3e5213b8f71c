using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every object a ball can knock: it registers with the game on Start, remembers the balls
/// that hit it, and unregisters when it falls below the floor height or is destroyed; that is what
/// counts cans and ends a level. Freeze holds it in place and keeps its velocities for Unfreeze.
/// </summary>
public class DynamicObject : MonoBehaviour
{
	public DynamicObjectType type;
	public int score;
	public int score2x;
	public GameObject scorePopup;
	public GameObject shadow;
	public bool neverUnregister;

	[NonSerialized]
	public bool registered;
	[NonSerialized]
	public bool isLaunched;
	[NonSerialized]
	public bool freezed;
	[NonSerialized]
	public List<Ball> ballsHit = new List<Ball>();

	// rigidbody state kept while frozen
	private Vector3 frozenVelocity;
	private Vector3 frozenAngularVelocity;
	private bool frozenKinematic;

	public Vector3 velocity
	{
		get { return freezed ? frozenVelocity : rigidbody.velocity; }
		set { if(freezed) frozenVelocity = value; else rigidbody.velocity = value; }
	}

	public Vector3 angularVelocity
	{
		get { return freezed ? frozenAngularVelocity : rigidbody.angularVelocity; }
		set { if(freezed) frozenAngularVelocity = value; else rigidbody.angularVelocity = value; }
	}

	public bool isKinematic
	{
		get { return freezed ? frozenKinematic : rigidbody.isKinematic; }
		set { if(freezed) frozenKinematic = value; else rigidbody.isKinematic = value; }
	}

	public virtual void Start()
	{
		// Subclasses set type before calling this, so the game counts the object by its kind.
		if(GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.RegisterObject(this);
		}
	}

	protected virtual void Update()
	{
		GameStatusSingleplayer game = GameStatusSingleplayer.instance;
		// Below the floor height the object has left its platform (or the level): it is down. The game
		// refuses it while a level loads or after it ends, so it is tried again until it counts.
		if(registered && !freezed && game && transform.position.y < game.floorHeight)
		{
			Unregister();
			if(!registered)
			{
				if(type == DynamicObjectType.Can || type == DynamicObjectType.Toxic)
				{
					game.PlayCanDestroySfx(transform.position);
					if(game.canFloorHitFx && LevelSpawner.instance)
					{
						LevelSpawner.instance.SpawnObject(game.canFloorHitFx, transform.position, Quaternion.identity);
					}
				}
				AddScore();
			}
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		Ball ball = collision.gameObject.GetComponent<Ball>();
		if(ball && !ballsHit.Contains(ball))
		{
			ballsHit.Add(ball);
		}

		if((type == DynamicObjectType.Can || type == DynamicObjectType.Toxic) && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.PlayCanCollisionSfx(audio);
		}
	}

	protected virtual void OnDestroy()
	{
		Unregister();
	}

	public void Unregister()
	{
		if(registered && !neverUnregister && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.UnregisterObject(this);
		}
	}

	/// <summary>
	/// Adds the object's score to the game once (it is zeroed) and pops it up where the object is.
	/// </summary>
	public void AddScore()
	{
		if(score != 0 && GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.AddScore(score);

			GameObject popup = scorePopup ? scorePopup : GameStatusSingleplayer.instance.defaultScorePopup;
			if(popup && LevelSpawner.instance)
			{
				Vector3 pos = GameStatusSingleplayer.instance.FixScoresPosition(transform.position);
				GameObject go = LevelSpawner.instance.SpawnObject(popup, pos, Quaternion.identity);
				TextMesh tmesh = go.GetComponentInChildren<TextMesh>();
				if(tmesh)
				{
					tmesh.text = (score > 0 ? "+" : "") + score.ToString();
				}
			}
			score = 0;
		}
	}

	public virtual void Freeze()
	{
		if(freezed) return;
		if(rigidbody)
		{
			frozenVelocity = rigidbody.velocity;
			frozenAngularVelocity = rigidbody.angularVelocity;
			frozenKinematic = rigidbody.isKinematic;
			rigidbody.isKinematic = true;
		}
		freezed = true;
	}

	public virtual void Unfreeze()
	{
		if(!freezed) return;
		freezed = false;
		if(rigidbody)
		{
			rigidbody.isKinematic = frozenKinematic;
			if(!frozenKinematic)
			{
				rigidbody.velocity = frozenVelocity;
				rigidbody.angularVelocity = frozenAngularVelocity;
			}
		}
	}
}
