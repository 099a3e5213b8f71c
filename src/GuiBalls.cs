/*
 * Animates a menu of ball buttons. Awake caches each ball's parts, and OnFadeIn stacks the balls
 * below the centre and starts the animation. LateUpdate then eases the balls onto an arc, spins
 * them and enlarges the pressed one, until OnFadeOut drops them under physics. A positive
 * startTime, which only OnFadeIn sets, is what keeps LateUpdate running.
 */
using UnityEngine;

public class GuiBalls : MonoBehaviour 
{
	public Transform[] balls;
	public float radius = 5.0f;
	public float startAngle = 15.0f;
	public float deltaAngle = 30.0f;
	
	private Transform[] animatedBalls;
	private Quaternion[] startRotations;
	private MenuButton[] buttons;
	private CustomTextMesh[]	priceTexts;
	
	private double startTime;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		startTime = 0;
		
		animatedBalls = new Transform[balls.Length];
		buttons = new MenuButton[balls.Length];
		startRotations = new Quaternion[balls.Length];
		priceTexts = new CustomTextMesh[balls.Length];
		
		for(int i=0; i<balls.Length; ++i)
		{
			// GetComponentInChildren skips inactive objects, so each ball is activated for the
			// lookups and then deactivated.
			balls[i].gameObject.SetActiveRecursively(true);
			animatedBalls[i] = balls[i].FindChild("ball");
			buttons[i] = balls[i].gameObject.GetComponent<MenuButton>();
			startRotations[i] = animatedBalls[i].localRotation;
			priceTexts[i] = balls[i].GetComponentInChildren<CustomTextMesh>();
			balls[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Raises the fade in event.
	/// </summary>
	void OnFadeIn()
	{
		
		// Overrides the inspector values on each fade-in, spacing the balls 35 degrees apart with
		// the first 20 degrees round from the negative x axis.
		startAngle = 20f;
		deltaAngle = 35f;
		
		
		Vector3 ballPos =  Vector3.zero;
		ballPos.y -= 5;
		
		for(int i=0; i<balls.Length; ++i)
		{
			// Kinematic, so physics leaves the balls where LateUpdate places them; OnFadeOut
			// undoes this.
			balls[i].rigidbody.isKinematic = true;
			balls[i].localPosition = ballPos;
			balls[i].gameObject.SetActiveRecursively(true);
			animatedBalls[i].transform.parent.localRotation = Quaternion.identity;
			animatedBalls[i].localRotation = Quaternion.Euler(Random.onUnitSphere*10) * startRotations[i];
			
			if( priceTexts[i] && priceTexts[i].renderer)
				priceTexts[i].renderer.enabled = true;
		}
		
		// A nonzero startTime enables LateUpdate, and resetting previousTime keeps the first spin
		// step near zero.
		previousTime = startTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Raises the fade out event.
	/// </summary>
	void OnFadeOut()
	{
		startTime = 0;
		
		for(int i=0; i<balls.Length; ++i)
		{
			if( priceTexts[i] && priceTexts[i].renderer)
					priceTexts[i].renderer.enabled = false;
			
			
		    balls[i].rigidbody.isKinematic = false;
			
			balls[i].rigidbody.AddForce(0, Random.Range(-2000f, -3000f), 0, ForceMode.Acceleration);
			balls[i].rigidbody.AddTorque(-500, 0, 0, ForceMode.Acceleration);
		}
	}
	
	
	
	double previousTime;
	
	void LateUpdate()
	{
		if( startTime <= 0 )
			return;
		
		// Real time keeps the animation running even when Time.timeScale is zero.
		double currentTime = Time.realtimeSinceStartup;
		float delta = (float)(currentTime - previousTime);
		previousTime = currentTime;
		
		float ballScale = 1f;
			
		// Worked example with radius 5: rotating (-5, 0, 0) by -20 degrees about z gives about
		// (-4.70, 1.71) for the first ball, and a further -35 degrees gives about (-2.87, 4.10).
		Vector3 target = -radius * Vector3.right;
		Quaternion rot = Quaternion.Euler(0, 0, -startAngle);
		
		// compute target position around the circle
		target = rot * target;
		rot = Quaternion.Euler(0, 0, -deltaAngle);
		
		// rotate balls accorging to target positions
		for(int i=0; i<balls.Length; ++i)
		{
			// Each frame covers a quarter of the remaining way, so the settling speed depends on
			// frame rate.
			target = Vector3.Slerp(balls[i].localPosition, target, 0.25f);
			balls[i].localPosition = target;
			// The next target is rotated from this ball's smoothed position rather than its ideal
			// slot, so later balls trail earlier ones while they settle.
			target = rot * target;
		}
		
		// check if mouse cursor is over the button and scale the ball up 
		Transform scaleBall = null;
		RaycastHit hit;
		// Only while the left button is held does a ray of up to 200 units against layer 12 pick
		// the ball to enlarge.
		if(Input.GetMouseButton(0) && Physics.Raycast(MenuManager.instance.guiCamera.camera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << 12))
		{
			if(hit.transform)
			{
				scaleBall = hit.transform;
				ballScale = scaleBall.localScale.x;
				// Eases 10% per frame toward 1.3 while below 1.5: 1.0 becomes 1.03, then 1.057.
				if(ballScale < 1.5f)
					ballScale = Mathf.Lerp(ballScale, 1.3f, 0.1f);
				scaleBall.localScale = Vector3.one * ballScale;
			}
		}
		
		// play the rotation animation on balls
		
		rot = Quaternion.Euler(0, 60f*delta, 0);
		
		for(int i=0; i<animatedBalls.Length; ++i)
		{
			animatedBalls[i].localRotation = rot * animatedBalls[i].localRotation;
			
			// Every ball except the pressed one eases back 10% of the way toward scale 1 per
			// frame.
			if(balls[i] != scaleBall)
			{
			float scale = balls[i].localScale.x;
				if(scale > 1)
					scale = Mathf.Lerp(scale, 1f,0.1f);
			
			balls[i].localScale = Vector3.one * scale;
			}
		}
		
		
	}
	
	
}
