/*
 * Drives a throwable ball from touch input. Each frame, Update looks for a finger whose ray hits
 * the ball and claims it in the shared fingers list. It then follows that finger and records every
 * sample into throwingCurve. While the ball sits low it only rolls sideways; once the finger lifts
 * it clear of the floor it turns kinematic and is carried. Throw fires on release, on a stalled or
 * downward finger, or after 0.5 s. Throw hands off to ThrowBall, which solves a launch velocity
 * toward the shoot-plane target, while CheckPowershot reads the curve's recent speed to start
 * powershot effects; collisions then settle hits, sounds, score and achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Ball : DynamicObject
{
	
	
	public float angle;
	public float speed;
	public float speedMultiplier;

	private AnimationCurve flightTimeScale;
	private AnimationCurve throwForceMult;

	private GameObject shootPlane;
	private GameObject shootCamera;
	private GameObject frontBarrier;
	private GameObject upBarrier;
	private GameObject debugHitPoint;
	private CameraFX cameraFX;
	/// <summary>
	/// Point where the finger's ray meets the shoot plane; ThrowBall aims at it and Throw moves the
	/// debug marker there.
	/// </summary>
	private Vector3 target;
	private RaycastHit rayhit = new RaycastHit();

	/// <summary>
	/// True from the frame a finger claims the ball until Throw clears it; timer only advances
	/// while it is set.
	/// </summary>
	public bool grabbed;
	private TrailRenderer trailRenderer;
	private float trailRendererTime;
	
	private float start_y;
 	private float start_z;
	/// <summary>
	/// Real seconds since the grab or since the ball was lifted; it drives the carry lift, the 0.1
	/// s and 0.5 s throw checks and the flight time in ThrowBall.
	/// </summary>
	private float timer;
	private double throwStartTime;
	
	private float switchBallTimer;
 	private float switchBallDistance;
	
	private double prevTime;
	
	private bool powershot;
	public AnimationCurve powershotFadeAnim;
	private float powershotFadeTimer;
	
	[HideInInspector]
	public bool thrown;
	private bool blocked;
	[HideInInspector]
	public bool toxicFail;
	[HideInInspector]
	public bool missed;
	[HideInInspector]
	public bool removed;

	private SphereCollider sphereCollider;
	private bool switchBallMode;
	
	//fx
	public GameObject fxTrail;
	public GameObject fxHit;
	public GameObject fxFlare;

	private Vector3 grab_point;
	private Vector2 prev_point;
	private Vector2 start_point;
	/// <summary>
	/// Local position at Start; its z pins the shadow's depth.
	/// </summary>
	private Vector3 startPosition;
	private Vector3 previousPosition;
	
	private Transform scorePopupPivot;
	
	public float delayFingerPos = 0.2f;
	
	/// <summary>
	/// Touch samples of the current gesture, oldest first; cleared when a touch ends without a
	/// launch.
	/// </summary>
	private List<Point> throwingCurve;

	public float powershotFov = 21f;
	public float powershotTimeScale = 0.4f;
	public float powershotFadeTime = 1f;
	
	/// <summary>
	/// Scales the speed threshold of 45 used by CheckPowershot.
	/// </summary>
	public static float powerShotMargin = 1;
	
	/// <summary>
	/// Chooses CheckPowershot's speed estimate: distances and timestamps between samples when true,
	/// the samples' own touch deltas when false.
	/// </summary>
	public static bool powershotOldMethod = true;
	
	/// <summary>
	/// Shared by all balls so one finger can hold at most one ball; an id is added on grab and
	/// removed by GameStatusSingleplayer when its touch ends.
	/// </summary>
	public static List<int> fingers;	// finger ids of active balls
	private float angularDrag;
	/// <summary>
	/// Seconds left before ResetPowerBall runs after a throw; -1 until the first launch, so the
	/// countdown in Update is skipped.
	/// </summary>
	private float throwSlowMo;
	
	/// <summary>
	/// Set only in the frame a throw is forced by the 0.5 s limit; ThrowBall reads it to weaken the
	/// launch.
	/// </summary>
	private bool throwFail;
	
	private bool firstHit;
	
	private int fingerId;
	
	private float touchSpeed;
	private Vector2 touchPosition;
	
	/// <summary>
	/// Height the ball may sit above the floor or platform and still count as rolling rather than
	/// lifted.
	/// </summary>
	private float rollMargin = 0.12f;
	
	// ball level
	[HideInInspector]
	public int level;
	
	ThrowType throwType;
	
	Vector2 powershotStart;
	Vector2 powershotEnd;
	
	void Awake()
	{
		// -1 means no finger is tracked, so the touch lookup in Update is skipped until a grab.
		fingerId = -1;
		if(GameSettings.instance)
		{
			this.level = GameSettings.instance.ballsLevel;
		}
	}

	public virtual void Start()
	{
		type = DynamicObjectType.Ball;
		transform.rotation = Quaternion.Euler(UnityEngine.Random.onUnitSphere * 180f);
		
		base.Start();
		
		shootPlane = GameStatusSingleplayer.instance.shootPlane;
		shootCamera = GameStatusSingleplayer.instance.shootCamera;
		frontBarrier = GameStatusSingleplayer.instance.frontBarrier;
		upBarrier = GameStatusSingleplayer.instance.upBarrier;
		debugHitPoint = GameStatusSingleplayer.instance.debugHitPoint;
		cameraFX = GameStatusSingleplayer.instance.cameraFX;
		
		trailRenderer = (TrailRenderer) fxTrail.GetComponent(typeof(TrailRenderer));
		trailRenderer.autodestruct = false;
		
		throwSlowMo = -1f;
		
		// initial settings
		rigidbody.drag = 0.8f;
		timer = 0f;
		prevTime = -1;
		
		// Saved so Unfreeze can restore the trail length after Freeze sets it to infinity.
		trailRendererTime = trailRenderer.time;
		
		// ball shadow
		if(shadow)
		{
			// The shadow field holds a prefab until here and is replaced by the spawned instance.
			shadow = LevelSpawner.instance.SpawnObject(shadow);
			shadow.name = "shadow_ball";
			shadow.renderer.enabled = true;
			shadow.transform.parent = GameStatusSingleplayer.instance.ballsDir;
			shadow.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		}
		
		startPosition = transform.localPosition;
		
		sphereCollider = (SphereCollider) base.collider;
		
		throwingCurve = new List<Point>();
		
		// Keeps the configured angular drag for Throw to restore; until then 0.8 damps spinning.
		angularDrag = rigidbody.angularDrag;
		rigidbody.angularDrag = 0.8f;
		
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rigidbody.sleepAngularVelocity = 0f;
		rigidbody.sleepVelocity = 0f;
		
		// blocked ball, like ones inside of tubes
		if(blocked)
		{
			// Heavy damping keeps a blocked ball almost still.
			rigidbody.drag = 10f;
			rigidbody.angularDrag = 10f;
		}
	}
	
	void Update ()
	{
		base.Update();
		
		// A toxic-fail ball skips all input and effects, though base.Update still runs.
		if(rigidbody == null || toxicFail) return;
		
		
		// update mouse/finger touch position
		touchPosition = Input.mousePosition;
		
		// update shadow position to be aligned with ball position
		if(shadow)
		{
			// position
			Vector3 pos = transform.localPosition;
			// The shadow stays at a fixed floor height and the start depth, following only the
			// ball's x.
			pos.y = -1.13f;
			pos.z = startPosition.z;
			shadow.transform.localPosition = pos;
			
			// alpha
			Color c = shadow.renderer.material.color;
			// Alpha falls from 1 at z = -18.71 to 0 at z = -8; for example z = -13.36 gives about
			// 0.5.
			c.a = Mathf.InverseLerp(-8f, -18.71101f, transform.position.z);
			shadow.renderer.material.color = c;
			
			// alpha close to zero, destroy
			if(c.a < 0.02f)
			{
				Destroy(shadow);
				shadow = null;
			}
		}
		
		
		// state
		if(GameStatusSingleplayer.instance.IsPaused()) return;
		
		// Cleared every frame so only a throw forced later in this same frame is weakened.
		throwFail = false;
		
		if(grabbed)
		{
			timer += GameStatusSingleplayer.realtimeDelta;
			switchBallTimer += GameStatusSingleplayer.realtimeDelta;
		}
		
		// ball grab started detection
		if(!blocked && timer <= float.Epsilon && !grabbed && Camera.main)
		{
			// raycast
			bool hit = false;
			
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
				{
					// Fingers already holding a ball are skipped; the first finger whose ray hits
					// this ball within 100 units is claimed.
					if(fingers.Contains(touch.fingerId) == false)
					{
						if(collider.Raycast(Camera.main.ScreenPointToRay(touch.position), out rayhit, 100f))
						{
							hit = true;
							touchPosition = touch.position;
							fingerId = touch.fingerId;
							fingers.Add(touch.fingerId);
							
							break;
						}
					}
				}
			}
			
			if(hit)
			{
				// start grab
				grabbed = true;
				
				// record start position
				throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, 0, 0));
				
				// pick-up from the ground
				float dist = transform.position.y - rollMargin;
				
				// inside tube
				if(GameStatusSingleplayer.instance.startPlatform)
				{
					Transform platformT = GameStatusSingleplayer.instance.startPlatform;
					Plane landPlane = new Plane(platformT.up, platformT.position);
					dist = landPlane.GetDistanceToPoint(transform.position);
					dist -= 0.5052238f + rollMargin;
				}
				
				// kinematics
				if(dist > 0)
				{
					rigidbody.isKinematic = true;
					GameStatusSingleplayer.instance.PlayBallThrowSfx(rigidbody.position);
				}
				
				//switch ball
				switchBallTimer = 0;
				switchBallDistance = 0;
				
				previousPosition = rigidbody.position;
				
				// launch
				PrepareToLaunch();
				
				prev_point = touchPosition;
				
				prevTime = 0;
			}
		}

		// record grab point
		bool touchFound = false;
		bool cancelThrew = false;
		float touchDeltaTime = 0f;
		// Follows only the claimed finger; an Ended or Canceled phase marks the release that
		// launches or drops the ball.
		if(fingerId > -1)
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.fingerId == fingerId)
				{
					touchFound = true;
					touchPosition = touch.position;
					
					touchSpeed = touch.deltaPosition.magnitude;
					touchDeltaTime = touch.deltaTime;
		
					// check cancel
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						cancelThrew = true;
					}
					
					break;
				}
			}
		}
		
		// grab ball
		if (!blocked && touchFound && grabbed)
		{
			Vector3 pos = touchPosition;
			// Vertical drag since the grab as a fraction of screen height; 270 px up on a 1080 px
			// screen gives 0.25.
			float dy = (touchPosition.y - start_y) / Screen.height;
			pos.z = start_z + (dy  + timer) * 7;
			throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, touchSpeed, touchDeltaTime));
			
			
			// The hit on the shoot plane becomes the throw target.
			shootPlane.collider.Raycast(Camera.main.ScreenPointToRay(touchPosition), out rayhit, 100f);
			
			target = rayhit.point;
			
			
			// world space
			pos.z = start_z;
			
			Vector3 dest = Camera.main.ScreenToWorldPoint(pos);
			
			
			Vector3 grabdir = target - grab_point; // the direction from grabbed position to target.
			
			
			// left the ground
			float dist = dest.y - rollMargin;
			
			// inside tube
			if(GameStatusSingleplayer.instance.startPlatform)
			{
				Transform platformT = GameStatusSingleplayer.instance.startPlatform;
				Plane landPlane = new Plane(platformT.up, platformT.position);
				dist = landPlane.GetDistanceToPoint(dest);
				dist -= 0.5052238f + rollMargin;
			}
			
			// First frame the finger lifts the ball clear of the floor: it turns kinematic, timer
			// restarts, and collisions with Barrier and Default colliders within 5 units are
			// ignored so the carried ball passes through them.
			if(dist > 0f && !rigidbody.isKinematic && !blocked)
			{
				// toggle kinematic
				rigidbody.isKinematic = true;
				
				// reset ball timer
				timer = 0f;
				
				grab_point = transform.position;
				
				// play sound
				GameStatusSingleplayer.instance.PlayBallThrowSfx(rigidbody.position);
				
				// ignore nearby colliders
				Collider[] colliders = Physics.OverlapSphere(rigidbody.position, 5f, (1 << LayerMask.NameToLayer("Barrier") | 1 << LayerMask.NameToLayer("Default")));
				foreach(Collider hitCollider in colliders)
					Physics.IgnoreCollision(collider, hitCollider);
				
				start_point = prev_point = touchPosition;
			}
			
			// rigidbody
			if(rigidbody.isKinematic)
			{
				// Carried: x sits halfway between finger and grab point and z stays at the grab
				// point. The ball is then pushed along grabdir by dy*10 and raised by
				// timer*(1-dy)*2. Each frame it moves a delayFingerPos fraction toward that point,
				// so it lags the finger.
				dest.x = Mathf.Lerp(dest.x, grab_point.x, 0.5f);
				dest.z = Mathf.Lerp(dest.z, grab_point.z, 1f);
				dest += Vector3.Normalize(grabdir) * dy * 10;
				dest.y += timer * (1 - dy) * 2;
				transform.position = Vector3.Slerp(transform.position, dest, delayFingerPos);
			}
			else
			{
				// Rolling: only x follows the finger, at 6 times the gap, so a 0.5 unit offset
				// gives 3 units per second.
				Vector3 vel = (dest - transform.position) * 6;
				vel.y = 0;
				vel.z = 0;
				rigidbody.velocity = vel;
			}
			
			// After 0.1 s of carrying, a finger that did not move this frame, or moved down at
			// least 0.9 px since last frame, throws at once.
			if(rigidbody.isKinematic && timer > 0.1f)
			{
				// stop
				if(touchSpeed <= float.Epsilon)
				{
					throwType = ThrowType.Stop;
					Throw();
				}
				// moved down
				else if(touchPosition.y - prev_point.y <= -0.9f)
				{
					throwType = ThrowType.Down;
					Throw();
				}
			}
			
			// Total distance the rigidbody travelled since the grab.
			switchBallDistance += Vector3.Distance(rigidbody.position, previousPosition);
			previousPosition = rigidbody.position;
		}
		
		if(cancelThrew)
		{
			// launch
			if(!blocked)
			{
				if(grabbed)
				{
					throwType = ThrowType.Normal;
					Throw();
				}
			}
			
			// A release without a launch drops the recorded gesture so the next grab starts fresh.
			if(!thrown)
			{
				throwingCurve.Clear();
			}
		}
		
		// try to gather powershot
		if(rigidbody.isKinematic && !powershot)
		{
			CheckPowershot();
		}
		
		// could not throw
		if(rigidbody.isKinematic && timer > 0.5f)
		{
			throwFail = true;
			GameStatusSingleplayer.instance.PlayThrowFailed();
			throwType = ThrowType.Fail;
			Throw();
		}
			
		// after throw
		if(!grabbed && throwSlowMo > 0)
		{
			// decrease throwSlowMo
			throwSlowMo -= GameStatusSingleplayer.realtimeDelta;
			
			if(throwSlowMo <= 0)
			{
				ResetPowerBall();
			}
		}
		
		// adjust fxFlare's position
		if(powershot)
		{
			// The flare sits one unit from the ball toward the camera.
			Vector3 flarePos = Camera.main.transform.position - transform.position;
			flarePos = transform.position + flarePos.normalized;
			fxFlare.transform.position = flarePos;
		}
		
		// fade powershot
		if(!GameStatusSingleplayer.instance.IsPaused() && powershotFadeTimer > 0)
		{
			// The timer falls from powershotFadeTime to 0, so the curve is read forward from 0 to
			// 1; with a fade time of 1 and 0.25 left it is evaluated at 0.75.
			float normaliedTime = powershotFadeTimer / powershotFadeTime;
			float evaluatedAnimValue = powershotFadeAnim.Evaluate(1 - normaliedTime);
			
			fxFlare.renderer.material.color = Color.white * evaluatedAnimValue;
			fxFlare.renderer.material.SetColor("_TintColor", Color.white * evaluatedAnimValue);
			
			powershotFadeTimer -= GameStatusSingleplayer.realtimeDelta;
		}
		
		// touch history
		prev_point = touchPosition;
		
		// Stops tracking this finger in later frames.
		if(cancelThrew) {
			// finish touch gesture
			fingerId = -1;
		}
	}
	
	/// <summary>
	/// Captures the gesture start: the screen point, its height for dy, and the camera-to-ball z
	/// distance used as depth while carrying. It also resets timer and the grab point.
	/// </summary>
	void PrepareToLaunch()
	{
		start_point = touchPosition;
		start_y = touchPosition.y;
		start_z = Mathf.Abs(Camera.main.transform.position.z - transform.position.z);
		timer = 0;
		grab_point = transform.position;
	}

	void Roll(){}
	
	/// <summary>
	/// Ends the grab. A ball that was only rolling is not launched, and its timer resets. A carried
	/// ball turns dynamic, loses drag, gets a 10% larger collider and starts the one-second
	/// powershot countdown. ThrowBall then sets its velocity, and its spin is chosen after that.
	/// </summary>
	void Throw()
	{
		// reset grabbed
		grabbed = false;
		
		if(!rigidbody.isKinematic)
		{
			timer = 0;
			return;
		}

		// ignore back barrier
		Physics.IgnoreCollision(frontBarrier.collider, collider);
		Physics.IgnoreCollision(upBarrier.collider, collider);
		
		thrown = true;
		// missed stays true until OnCollisionEnter confirms a hit on a dynamic object.
		missed = true;
		
		rigidbody.drag = 0;
		
		// make ball easier to hit
		sphereCollider.radius *= 1.10f;
		
		//slow motion
		throwSlowMo = 1;
		
		debugHitPoint.transform.position = target;
		
		// Made dynamic before ThrowBall assigns the velocity.
		rigidbody.isKinematic = false;
		
		ThrowBall();
		
		// Random spin of magnitude 60 is kept when the gesture has two samples or fewer.
		Vector3 rotate = UnityEngine.Random.onUnitSphere * 60;
		
		if(throwingCurve.Count > 2)
		{
			rotate = Vector3.zero;
			
			// Spin comes from the last 30% of the gesture in screen fractions; with 10 samples the
			// tail runs from index 7 to 9, and a swipe of half the screen width to the right gives
			// a y spin of -14.
			int tailStartIndex = Mathf.RoundToInt(throwingCurve.Count * 0.7f);
			
			Vector2 tailThrowVector = throwingCurve[throwingCurve.Count - 1].pos - throwingCurve[tailStartIndex].pos;
			tailThrowVector = Vector2.Scale(tailThrowVector, new Vector2(1f / Screen.width, 1f / Screen.height));
			
			rotate.y = -tailThrowVector.x * 28f;
			rotate.x = -tailThrowVector.y * 50f;
		}
		
		rigidbody.angularDrag = angularDrag;
		
		// Spin is capped at 14 rad/s.
		rigidbody.SetMaxAngularVelocity(14);
		
		rigidbody.angularVelocity = rotate;
	}

	/// <summary>
	/// Estimates the latest finger speed from samples walked back from the newest, over about 0.1
	/// s. Speed divided by GameSettings.dpi is compared to 45 times powerShotMargin, and powershot
	/// effects start when it reaches that. The last estimate is left in touchSpeed.
	/// </summary>
	void CheckPowershot() {
		// not enough touch points
		if(throwingCurve.Count < 2) return;

		double time = 0;
		double distOfPoints = 0;
		bool detectPowershot = false;
		
		Point point1 = null;
		Point point2 = null;	

		if(powershotOldMethod)
		{
			// check throw speed
			for(int i = throwingCurve.Count - 1; i > 0; --i) {
				point1 = throwingCurve[i - 1];
				point2 = throwingCurve[i];

				// Example: 90 px in 0.01 s with dpi 200 gives 45, exactly the default threshold.
				distOfPoints += Vector3.Distance(point1.pos, point2.pos);
				time += point2.time - point1.time;

				touchSpeed = (float)(distOfPoints / time / GameSettings.dpi);
				if(touchSpeed >= powerShotMargin * 45)
				{
					detectPowershot = true;
					break;
				}

				if(time >= 0.1f) {
					break;
				}
			}
		}
		else {
			int timeBreakCount = 0;

			for(int i = throwingCurve.Count - 1; i > 0; --i) {
				point1 = throwingCurve[i];

				// Sums each sample's own touch delta and frame time; index 0 is never read, and at
				// least two samples are taken before the 0.1 s cutoff applies.
				distOfPoints += point1.deltaPosition;
				time += point1.deltaTime;

				touchSpeed = (float)(distOfPoints / time / GameSettings.dpi);
				if(touchSpeed >= powerShotMargin * 45)
				{
					detectPowershot = true;
					break;
				}

				++timeBreakCount;
				if(timeBreakCount > 1 && time >= 0.1f) {
					break;
				}
			}
		}

		if(detectPowershot) {
			ShowPowershotFX(true);
		}
	}
	
	void ThrowBall()
	{
		// Reparented to the level so the ball no longer moves with its carrier, then powershot is
		// rechecked with the final samples.
		transform.parent = LevelSpawner.instance.transform;
		
		CheckPowershot();

		float maxSpeed = 80;
		
		speed = GameStatusSingleplayer.instance.throwForceMult.Evaluate(timer / 0.55f) * 50;
		
		Vector3 vel = Vector3.zero;
		Vector3 dirVelocity = target - rigidbody.position;
		
		dirVelocity *= 0.5f;
		
		float angle = 45 * Mathf.Deg2Rad;
		// Flight time grows with carry time, with a 0.05 s floor; timer 0.2 gives t = 0.36, and
		// half-distance d = 10 then gives a ground speed of about 39.3.
		float t = Mathf.Max(0.05f, 1.8f * timer);
		float g = Physics.gravity.y;
		float d = dirVelocity.magnitude;
		
		vel.z = d / (t * Mathf.Cos(angle));
		vel.x = vel.z;
		// Vertical speed covers the height difference plus the drop gravity causes over t, since g
		// is negative.
		vel.y = -(-dirVelocity.y * 1f + g * t * t * 0.5f) / (t * Mathf.Sin(angle));
		
		dirVelocity.y = 0;
		dirVelocity.Normalize();
		
		vel.x *= dirVelocity.x;
		vel.z *= dirVelocity.z;
		
		// Scaled down to exactly 80 when faster; a magnitude of 100 is divided by 1.25.
		if(vel.magnitude > maxSpeed)
		{
			float magMul = vel.magnitude / maxSpeed;
			vel /= magMul;
		}
		
		// reduce throw power on failed throw
		if(throwFail)
		{
			// A forced throw keeps 40% of its speed.
			vel *= 0.4f;
			rigidbody.velocity = vel;
		}
		else
		{
			rigidbody.velocity = vel;
		}
		
		// powershot
		if(powershot) PowerBall();
	}

	public bool IsThrown()
	{
		return thrown;
	}

	/// <summary>
	/// Applied after ThrowBall sets the velocity: 20% faster, five times heavier, and the flare
	/// fade starts.
	/// </summary>
	void PowerBall() {
		Achievements.instance.PowershotsNo++;
		powershotFadeTimer = powershotFadeTime;
		
		rigidbody.velocity *= 1.2f;
		rigidbody.mass *= 5;
	}
	
	void ResetPowerBall() {
		ShowPowershotFX(false);
		
		// Mass is set to 1, not divided back by five.
		rigidbody.mass = 1f;
	}
	
	/// <summary>
	/// Turning on works once per ball. It counts the game's powershots and reports PS6 on exactly
	/// the fifth in Normal mode. It also hides the mesh, spawns the start effect and activates
	/// every child. Turning off shows the mesh and detaches the trail and hit effects, while
	/// powershot itself stays true.
	/// </summary>
	void ShowPowershotFX(bool show) {
		if(show) {
			if(false == powershot) {
				GameStatusSingleplayer gm = GameStatusSingleplayer.instance;
				if(++gm.powershots == 5 && GameStatusSingleplayer.gameMode == GameMode.Normal) {
					Achievements.instance.reportAchievement("PS6");
				}
				
				powershot = true;
				
				renderer.enabled = false;
				
				GameObject fxElec
						= (GameObject) Instantiate(GameStatusSingleplayer.instance.fxPowershotStart
						, rigidbody.position
						, Quaternion.identity);
				
				fxElec.transform.parent = LevelSpawner.instance.transform;
				
				foreach(Transform t in transform) {
					t.gameObject.SetActive(show);
				}
			}
		}
		else if(powershot) {
			renderer.enabled = true;

			fxTrail.transform.parent = LevelSpawner.instance.transform;
			fxHit.transform.parent = LevelSpawner.instance.transform;
		}
	}
	
	public bool IsPowershot()
	{
		return powershot;
	}
	
	/// <summary>
	/// Runs only in Normal mode, for a ball never thrown and not carried. It pins the ball with
	/// heavy drag and blocked, which also stops new grabs. It then spawns the popup hidden under a
	/// new pivot.
	/// </summary>
	public void PopupScore(float delay)
	{
		// create score popup
		if(GameStatusSingleplayer.gameMode == GameMode.Normal && !thrown && scorePopup && GameStatusSingleplayer.instance && LevelSpawner.instance && !rigidbody.isKinematic)
		{
			// block the ball
			blocked = true;
			rigidbody.drag = 10;
			rigidbody.angularDrag = 10;
		  
			Vector3 pos = transform.position;
			pos.y = 0;
			scorePopup = LevelSpawner.instance.SpawnObject(scorePopup, pos, Quaternion.identity);
			
			scorePopup.SetActive(false);
			
			GameObject obj = new GameObject("score_popup_pivot");
			scorePopupPivot = obj.transform;
			scorePopupPivot.parent = GameStatusSingleplayer.instance.ballsDir;
			scorePopupPivot.position = transform.position;
			scorePopupPivot.rotation = Quaternion.identity;
			
			scorePopup.transform.parent = obj.transform;
			// Zero local position puts the popup at the pivot, replacing its floor-height spawn
			// point.
			scorePopup.transform.localPosition = Vector3.zero;
			
			// Shown after delay seconds by DelayedPopupScore.
			Invoke("DelayedPopupScore", delay);
		}
	}
	
	void DelayedPopupScore()
	{
		if(scorePopup)
		{
			// The pivot follows the ball to where it has moved during the delay.
			scorePopupPivot.position = transform.position;
			scorePopup.SetActive(true);
			scorePopup.animation.Play();
		}
	}

	
	/// <summary>
	/// Sets toxicFail, which stops Update after base.Update; the ball then passes the front and up
	/// barriers and is pushed along +z by an impulse.
	/// </summary>
	public void RemoveToxic()
	{
		// ignore back barrier
		Physics.IgnoreCollision(frontBarrier.collider, collider);
		Physics.IgnoreCollision(upBarrier.collider, collider);
		
		toxicFail = true;
		Vector3 fw = Vector3.forward * 5;
		rigidbody.AddForce(fw, ForceMode.Impulse);
	}
	
	
	void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		
		// Only collisions before the first counted hit, with z above -10, are scored; obstacle
		// counts repeat on each such collision until firstHit is set.
		if(!firstHit)
		{
			// close to camera
			if(rigidbody.position.z > -10)
			{
				bool isColObstacle = collision.collider.CompareTag("obstacle");
				bool isColPlate = collision.collider.CompareTag("plate");
				
				if(isColObstacle)
				{
					Achievements.instance.ObstaclesHit++;
					GameStatusSingleplayer.instance.ObstacleHit();
				}
				
				// can hit confirmation
				DynamicObject obj = collision.collider.gameObject.GetComponent<DynamicObject>();
				if(obj)
				{
					// cannon ball, achievement
					if (obj.type == DynamicObjectType.Ball)
					{
						if(powershot)
						{
							Achievements.instance.reportAchievement("G9");
						}
						else
						{
							Achievements.instance.reportAchievement("G8");
						}
					}
					// on the move, achievement
					else if(obj.isLaunched)
					{
						Achievements.instance.NinjaHit++;
					}
					
					missed = false;
					firstHit = true;
					
					// play sounds
					if(obj.type == DynamicObjectType.Can)
						GameStatusSingleplayer.instance.PlayCanHitSfx(rigidbody.position);
					else
						GameStatusSingleplayer.instance.PlayBallCollisionSfx(rigidbody.position);
	
					// The powershot bonus applies only to dynamic objects not tagged plate or
					// obstacle.
					if(powershot && !isColPlate && !isColObstacle)
					{
						// hit score
						GameStatusSingleplayer.instance.AddScore(200);
					
						// hit fx
						GameObject fxElecHit = null;
						if(GameStatusSingleplayer.gameMode == GameMode.Normal)
						{
							fxElecHit = (GameObject) Instantiate(GameStatusSingleplayer.instance.fxPowershotHit, rigidbody.position, Quaternion.identity);
						}
						else
						{
							fxElecHit = (GameObject) Instantiate(GameStatusSingleplayer.instance.fxPowershotEndlessHit, rigidbody.position, Quaternion.identity);
						}
						// The hit effect stays silent unless a can was hit.
						if(obj.type != DynamicObjectType.Can)
						{
							fxElecHit.audio.enabled = false;
							fxElecHit.GetComponent<CustomAudioSource>().enabled = false;
						}
						fxElecHit.transform.parent = LevelSpawner.instance.transform;
					}
				}
				else if(rigidbody.velocity.sqrMagnitude > 2f)
				{
					firstHit = true;
					
					// ball-wall sfx
					GameStatusSingleplayer.instance.PlayBallCollisionSfx(rigidbody.position);
				}
			}
		}
		
		// Every collision ends the powershot look, restoring the mesh and detaching the trail and
		// hit effects.
		ShowPowershotFX(false);
	}

	void OnDestroy()
	{
		if(LevelSpawner.instance != null)
		{
			// Trail and hit effects move under the level so they outlive the ball.
			fxTrail.transform.parent = LevelSpawner.instance.transform;
			fxHit.transform.parent = LevelSpawner.instance.transform;
		}
		
		// shadow.
		if(type == DynamicObjectType.Ball && shadow)
			Destroy(shadow);
	}
	
	public override void Freeze()
	{
		base.Freeze();
		
		fxFlare.particleSystem.Pause();
		// An infinite trail time keeps the trail from fading while frozen.
		trailRenderer.time = Mathf.Infinity;
	}
	
	public override void Unfreeze()
	{
		base.Unfreeze();
		
		fxFlare.particleSystem.Play();
		trailRenderer.time = trailRendererTime;
	}
	
	// debug drawings
	public void DebugThrow()
	{
		// Draws the gesture in screen fractions with GL: a red line from first to last sample,
		// then the sample path.
		if(throwingCurve.Count < 2) return;
		
		Vector3 scale = new Vector3((1f / Screen.width), (1f / Screen.height), 0);
		
		GL.PushMatrix();
		renderer.sharedMaterial.SetPass(0);
		GL.LoadOrtho(); // Maps to [0, 1] values
		
		// direction
		GL.Begin(GL.LINES);
		GL.Color(Color.red);
		Point point = throwingCurve[0];
		Vector3 ptTemp = Vector3.Scale(point.pos, scale);
		GL.Vertex(ptTemp);
		point = throwingCurve[throwingCurve.Count - 1];
		ptTemp = Vector3.Scale(point.pos, scale);
		GL.Vertex(ptTemp);
		GL.End();
		
		GL.Begin(GL.LINES);
		GL.Color(Color.red);
		for(int i = 1; i < throwingCurve.Count; ++i)
		{
			point = throwingCurve[i - 1];
			ptTemp = Vector3.Scale(point.pos, scale);
			GL.Vertex(ptTemp);
			point = throwingCurve[i];
			ptTemp = Vector3.Scale(point.pos, scale);
			GL.Vertex(ptTemp);
		}
		GL.End();
		
		
		GL.PopMatrix();
	}
}
