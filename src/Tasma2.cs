/*
 * Drives a conveyor. Bodies inside its trigger are moved along the object's right axis each
 * physics step, while the belt textures scroll and the wheels spin at matching rates each frame.
 * Speed eases toward a target that Activate sets to Predkosc or zero, and OnActivate messages flip
 * that state. Body movement and scrolling stop while the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tasma2 : MonoBehaviour
{
    public float			Predkosc = 2.0f;
    public bool				startOnAwake = true;

	public GameObject tasmaTop;
	public GameObject tasmaBottom;
	public Transform[] wheels;
	public BoxCollider tasmaCollider;

	Material tasmaTopMaterial;
	Material tasmaBottomMaterial;
	Vector2 tasmaTopOffset;
	Vector2 tasmaBottomOffset;
	float tasmaTopSpeed;
	float tasmaBottomSpeed;
	float wheelsAngularSpeed;
	float targetSpeed;
	float speed;
	bool active;
	
	AudioSource audioSource;
	List<Rigidbody> rigidbodies;

    // Use this for initialization
    void Start()
    {
		targetSpeed = Predkosc;
		speed = 0.0f;
		active = startOnAwake;
		// The parent must exist and carry an AudioSource, because Activate plays or stops it
		// immediately.
		audioSource = transform.parent.gameObject.GetComponent<AudioSource>();
		Activate(active);
		
		rigidbodies = new List<Rigidbody>();
		
		// Straight belt propertries
		if(tasmaTop != null && tasmaTop.renderer != null)
		{
			CustomPlane plane = tasmaTop.GetComponent<CustomPlane>();
			if(plane) plane.CreatePlane();

			tasmaTopMaterial = tasmaTop.renderer.material;
			tasmaTopOffset = tasmaTopMaterial.GetTextureOffset("_MainTex");
			// Gives texture offset per world unit: scale 2 over a belt 4 units wide repeats every
			// 4/2 = 2 units, inverted and negated to -1/2 so the scroll keeps pace with moving
			// bodies.
			tasmaTopSpeed = (2.0f * tasmaTop.renderer.bounds.extents.x / tasmaTopMaterial.GetTextureScale("_MainTex").x);
			tasmaTopSpeed = -1.0f / tasmaTopSpeed;
		}
		if(tasmaBottom != null && tasmaBottom.renderer != null)
		{
			tasmaBottomMaterial = tasmaBottom.renderer.material;
			tasmaBottomOffset = tasmaBottomMaterial.GetTextureOffset("_MainTex");
			// Uses the same per-unit scroll rate as the top belt, computed from the bottom belt's
			// own width and tiling.
			tasmaBottomSpeed = (2.0f * tasmaBottom.renderer.bounds.extents.x / tasmaBottomMaterial.GetTextureScale("_MainTex").x);
			tasmaBottomSpeed = -1.0f / tasmaBottomSpeed;
		}

		// Wheels properties
		if(wheels != null && wheels.Length > 0)
		{
			// Degrees turned per unit of belt travel for a wheel of that width, from 180/pi
			// divided by the radius.
			wheelsAngularSpeed = 180.0f / Mathf.PI / wheels[0].gameObject.renderer.bounds.extents.x;
		}
    }
    void LateUpdate()
    {
		if(Mathf.Abs(speed) > float.Epsilon && !GameStatusSingleplayer.instance.IsPaused())
		{
			// Belts properties
			if(tasmaTopMaterial)
			{
				// Repeat wraps the offset into the range 0 to 1, so it never grows without bound
				// while the belt runs.
				tasmaTopOffset.x = Mathf.Repeat(tasmaTopOffset.x + tasmaTopSpeed * speed * Time.deltaTime, 1.0f);
				tasmaTopMaterial.SetTextureOffset("_MainTex", tasmaTopOffset);
			}
			if(tasmaBottomMaterial)
			{
				tasmaBottomOffset.x = Mathf.Repeat(tasmaBottomOffset.x + tasmaBottomSpeed * speed * Time.deltaTime, 1.0f);
				tasmaBottomMaterial.SetTextureOffset("_MainTex", tasmaBottomOffset);
			}
			
			// Wheels properties
			if(wheels.Length > 0)
			{
				// Post-multiplying turns each wheel about its own local Y axis by the angle that
				// matches this frame's belt travel.
				Quaternion rotation = Quaternion.Euler(0.0f, wheelsAngularSpeed * speed * Time.deltaTime, 0.0f);
				foreach(Transform wheel in wheels)
					wheel.rotation = wheel.rotation * rotation;
			}
		}
    }
    void FixedUpdate()
    {
		// SmoothStep at 0.06 moves speed about 1% of the remaining gap per step. Ramping from 0
		// toward 2.0, the first step gives about 0.0207, so the belt speeds up and slows down
		// gradually.
		speed = Mathf.SmoothStep(speed, targetSpeed, 0.06f);

		if(Mathf.Abs(speed) > float.Epsilon && !GameStatusSingleplayer.instance.IsPaused())
		{
			foreach(Rigidbody body in rigidbodies)
			{
				if(body)
					body.MovePosition(body.position + transform.right * speed * Time.deltaTime);
			}
		}
    }

	void OnTriggerEnter(Collider other) 
	{
		// The duplicate check stops a body with several colliders from being listed twice and
		// pushed at double speed.
		bool found = false;
		foreach(Rigidbody body in rigidbodies)
		{
			if(body == other.rigidbody)
			{
				found = true;
				break;
			}
		}
		
		if(found == false)
			rigidbodies.Add(other.rigidbody);
	}
	
	void OnTriggerExit(Collider other)
	{
		// The body is removed when any one of its colliders leaves, even if its other colliders
		// are still inside.
		rigidbodies.Remove(other.rigidbody);
	}

	void Activate(bool activate)
	{
		active = activate;

		if(active)
		{
			targetSpeed = Predkosc;
			audioSource.Play();
		}
		else
		{
			targetSpeed = 0.0f;
			audioSource.Stop();
		}
	}

	/// <summary>
	/// Each OnActivate message, such as the one Switch broadcasts, toggles the belt between running
	/// and stopping.
	/// </summary>
	void OnActivate()
	{
		Activate(!active);
	}
}
