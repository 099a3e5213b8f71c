/*
 * Spins its object about the local Z axis relative to the rotation it had at Start, while play is
 * set and the object is not frozen. Speed changes by acceleration each second and is clamped to
 * plus or minus speedMax; OnActivate starts the spin.
 */
using UnityEngine;

public class Rotor : DynamicObject
{
	public bool play = true;
	public float speed;		// degree/sec
	public float speedMax = 80;
	public float acceleration = -25;

	float angle;
	Quaternion rotation;
	
	void Start()
	{
		base.Start();
		
		speedMax = Mathf.Abs(speedMax);
		rotation = transform.rotation;
	}
	
	void Update()
	{
		if (!freezed && play)
		{
			speed += acceleration * Time.deltaTime;
			// With the defaults, speed starting at 0 falls by 25 per second and reaches -80 after
			// 3.2 s, then turns steadily at -80 degrees per second.
			speed = Mathf.Clamp(speed, -speedMax, speedMax);
			angle += speed * Time.deltaTime;
			// Keeps the accumulated angle within 0 to 360.
			angle = Mathf.Repeat(angle, 360);
			
			Quaternion rot = Quaternion.Euler(0, 0, angle);
			transform.rotation = rotation * rot;
		}
	}

	void OnActivate()
	{
		play = true;
	}
}
