/*
 * Moves a platform along a timed path: a circle around a center, a polyline through marker
 * objects, or a constant scroll along its local right axis. Awake loads sounds and calls Init,
 * which measures the cycle length with RecalcAnimTime, places the platform with TickAnim and
 * either plays after 0.1 s or stays stopped. OnActivate toggles between playing and stopping; each
 * Update advances TickAnim, which turns elapsed time (pause time subtracted) into animTime by the
 * selected mode and hands it to the matching Animate method. Stopping can wait until the path
 * reaches stopPoint, and child cans are detached once knocked away.
 */
using UnityEngine;

public class Platforma : DynamicObject
{
	public float angularSpeed = 1f;
	public float Predkosc;
	
	public float height = 1f;	// height of the capsule sides
	public float radius = 1f;
	
	public GameObject center;
	public bool playOnAwake = true;
	public float startTime;
	public float delay;	

	public GameObject[] linePoints;
	public GameObject stopPoint;
	public PlatformType platformType;
	public PlatformAnimType platformAnimType;
	public PlatformAnimSmooth platformAnimSmooth;
	public GameObject[] activateOnFinish;
	public GameObject emitter;
	public AudioClip audioStart;
	public AudioClip audioLoop;
	public AudioClip audioStop;

	/// <summary>
	/// Cumulative travel times for each path corner, in seconds from the start of the cycle;
	/// thresholds[i] is when the platform reaches corner i.
	/// </summary>
	float[] thresholds;

	float animTimeTotal = 1f;
	float animTime = 0f;
	float animTimeNormalized = 0f;
	float animStartTime = 0f;
	float animStopTime = -1f;
	Vector3 centerPosition;
	bool reverseAnim = false;
	bool delayedStop = false;

	GameObject[] cans;
	/// <summary>
	/// Squared local distance of each child can from the platform at Init, used as the baseline for
	/// detecting that the can has been knocked off.
	/// </summary>
	float[] cans_distances;
	
	bool isPlatformPlaying;  

	void Awake()
	{
		AudioManager.LoadSFX(ref audioStart);
		AudioManager.LoadSFX(ref audioLoop);
		AudioManager.LoadSFX(ref audioStop);

		ShowEmitter(false);

		isPlatformPlaying = false;
		reverseAnim = false;
		delayedStop = false;
		animStopTime = -1f;
		// startTime is a fraction of the cycle; Init scales it once animTimeTotal is known.
		animTime = startTime;
		if (center)
			centerPosition = center.transform.position;
		else
			centerPosition = Vector3.zero;

		Init();
	}

	void Init()
	{
		RecalcAnimTime();
		animTime *= animTimeTotal;
		// Back-dates the start so that elapsed time equals startTime times the cycle, the same
		// offset that Play uses.
		animStartTime = Time.time - startTime * animTimeTotal;
		animTimeNormalized = animTime / animTimeTotal;
		TickAnim();

		// When not playing on awake, Stop does nothing here because isPlatformPlaying is still
		// false; the platform just sits at its start position.
		if (playOnAwake) 
			Invoke("Play", 0.1f);
		else
			Stop();

		// Collects the cans riding on this platform along with their rest distances so Update can
		// release them once they are pushed away.
		Puszka[] p = gameObject.GetComponentsInChildren<Puszka>();
		cans = new GameObject[p.Length];
		cans_distances = new float[p.Length];
		for (int i = 0; i < p.Length; i++)
		{
			cans[i] = p[i].gameObject;
			cans_distances[i] = p[i].transform.localPosition.sqrMagnitude;
		}
	}

	void OnActivate()
	{
		if (isPlatformPlaying)
		{
			Stop();
		}
		else
		{
			Invoke("Play", delay);
		}
	}

	void Play()
	{
		LaunchPlatform();

		// Subtracting PauseTime here cancels the same subtraction in TickAnim, so elapsed time
		// restarts at startTime times the cycle; with startTime 0.5 and a 4 s cycle it resumes at
		// 2 s, not where it stopped.
		animStartTime = Time.time - startTime * animTimeTotal - GameStatusSingleplayer.instance.PauseTime();
		TickAnim();
	}

	void Stop()
	{
		if (isPlatformPlaying)
		{
			TickAnim();
			
			// A non-negative animStopTime means a stopPoint was found, so the platform keeps
			// moving until TickAnim sees it cross that point.
			if (animStopTime >= 0)
			{
				delayedStop = true;
			}
			else
			{
				StopPlatform();
			}
		}
	}

	void LaunchPlatform()
	{
		isPlatformPlaying = true;
		PlaySound(true);
		ShowEmitter(true);
	}

	void StopPlatform()
	{
		isPlatformPlaying = false;
		PlaySound(false);
		ShowEmitter(false);
	}

	void ShowEmitter(bool show)
	{
		if (emitter)
		{
			// Uses the legacy particle emitter if present, otherwise the particle system's
			// emission, otherwise shows or hides the whole emitter object.
			if (emitter.particleEmitter)
				emitter.particleEmitter.emit = show;
			else
				if (emitter.particleSystem)
					emitter.particleSystem.enableEmission = show;
				else
					emitter.SetActive(show);
		}
	}
	
	void PlaySound(bool play)
	{
		if (audio)
		{
			if (play)
			{
				// The loop clip plays on the source itself while the start clip is layered on top
				// as a one-shot, only when sound is enabled.
				audio.clip = audioLoop;
				audio.Play();
				if (audioStart && GameSettings.IsSoundEnabled())
					audio.PlayOneShot(audioStart);
			}
			else
			{
				// The stop clip is played only if the loop was actually playing, so stopping an
				// idle platform stays silent.
				if (audio.isPlaying)
				{
					audio.Stop();
					if (audioStop && GameSettings.IsSoundEnabled())
						audio.PlayOneShot(audioStop);	
				}
			}
		}
	}

	void Update()
	{
		if (GameStatusSingleplayer.instance && !GameStatusSingleplayer.instance.IsPaused())
		{
			if (isPlatformPlaying)
				TickAnim();

			// A can is released to the platform's parent once its squared local distance exceeds
			// its rest value by more than 2, so it no longer rides with the platform after being
			// knocked off.
			for (int i = 0; i < cans.Length; i++) 
				if (cans[i])
					if (cans[i].transform.localPosition.sqrMagnitude > cans_distances[i] + 2)
						cans[i].transform.parent = transform.parent;
		}
	}

	void TickAnim()
	{
		float prevTime = animTime;
		float time = Time.time - animStartTime;
		if (GameStatusSingleplayer.instance)
			time -= GameStatusSingleplayer.instance.PauseTime();

		if (delayedStop)
		{
			// Forward travel stops when time crosses animStopTime; during the reverse half of a
			// ping-pong, the point lies at the mirrored time animTimeTotal minus animStopTime.
			if (!reverseAnim && prevTime <= animStopTime && time >= animStopTime || 
			    reverseAnim && prevTime <= animTimeTotal - animStopTime && time >= animTimeTotal - animStopTime)
			{
				animTime = animStopTime;
				StopPlatform();
				delayedStop = false;
			}
		}

		if (isPlatformPlaying)
		{
			switch (platformAnimType)
			{
			case PlatformAnimType.Once:
				if (time < animTimeTotal)
				{
					animTime = time;
				}
				else if (isPlatformPlaying)
				{
					// On finishing, every object in activateOnFinish receives OnActivate before
					// the platform stops at the end of its path.
					if (activateOnFinish.Length > 0)
					{
						foreach (GameObject go in activateOnFinish)
						{
							go.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
						}
					}
					animTime = animTimeTotal;
					StopPlatform();
				}
				break;
			
			case PlatformAnimType.OnceDestroy:
				if (time < animTimeTotal)
				{
					animTime = time;
				}
				else if (isPlatformPlaying)
				{
					if (activateOnFinish.Length > 0)
					{
						foreach (GameObject go in activateOnFinish)
						{
							go.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
						}
					}
					animTime = animTimeTotal;
					Destroy(gameObject);
				}
				break;
			
			case PlatformAnimType.PingPong:
				// On reaching the end, the start is shifted forward by one cycle and the direction
				// flips; with a 4 s cycle and time 5, time becomes 1 and reversed animTime is 3.
				if (time >= animTimeTotal)
				{
					animStartTime += animTimeTotal;
					time -= animTimeTotal;
					reverseAnim = !reverseAnim;
				}
				if (reverseAnim)
					animTime = animTimeTotal - time;
				else
					animTime = time;
				break;
			
			case PlatformAnimType.Loop:
			default:
				// Wraps by moving the start one cycle forward, so a 4 s cycle at time 4.5
				// continues at 0.5.
				if (time >= animTimeTotal)
				{
					animStartTime += animTimeTotal;
					time -= animTimeTotal;
				}
				animTime = time;
				break;
			}
		}

		animTimeNormalized = animTime / animTimeTotal;
		// Cosine easing maps the linear fraction to a value that starts at the end, reaches 0
		// halfway and returns: fraction 0 gives animTimeTotal, 0.25 gives half of it, 0.5 gives 0.
		if (platformAnimSmooth == PlatformAnimSmooth.Cosine)
		{
			animTime = (Mathf.Cos(animTimeNormalized * 2 * Mathf.PI) + 1) * 0.5f * animTimeTotal;
			animTimeNormalized = animTime / animTimeTotal;
		}

		switch (platformType)
		{
		case PlatformType.Circle:
			AnimateCircle();
			break;
		case PlatformType.Lines:
			AnimateLines();
			break;
		case PlatformType.Capsule:
			AnimateCapsule();
			break;
		case PlatformType.Scroll:
		default:
			AnimateScroll();
			break;
		}
	}

	void AnimateCircle()
	{
		// Because the cycle lasts 1/angularSpeed, one cycle is exactly one full turn; the extra 90
		// degrees starts the platform directly above the center.
		Quaternion windRot = Quaternion.Euler(0, 0, angularSpeed * animTime * 360 + 90);
		transform.position = centerPosition + windRot * (Vector3.right * radius);
	}

	void AnimateLines()
	{
		float dist = 0;
		float dstart = 0;
		Vector3 pstart = Vector3.zero;
		Vector3 pend = Vector3.zero;
		// Finds the first corner whose time is not before animTime and interpolates along the
		// segment leading to it; with thresholds 0, 2 and 5, animTime 3 lies a third of the way
		// from corner 1 to corner 2.
		for (int i = 1; i < thresholds.Length; i++)
		{
			if (thresholds[i] >= animTime)
			{
				pstart = linePoints[i - 1].transform.position;
				pend = linePoints[i].transform.position;
				dstart = thresholds[i - 1];
				dist = thresholds[i] - dstart; 
				break;
			}
		}

		float delta = 0;
		if (dist > 0)
			delta = (animTime - dstart) / dist;
		transform.position = Vector3.Lerp(pstart, pend, delta);
	}

	void AnimateCapsule()
	{
	}

	void AnimateScroll()
	{
		// Scrolling ignores animTime and moves by Predkosc units per second; the platform is
		// removed once it passes x = -15.
		transform.Translate(Vector3.right * Time.deltaTime * Predkosc);
		if (transform.position.x < -15)
		{
			Kill();
		}
	}

	void RecalcAnimTime()
	{
		animStopTime = -1f;
		animTimeTotal = 0;
		switch (platformType)
		{
		case PlatformType.Circle:
			// One cycle is one revolution, taking 1/angularSpeed seconds.
			animTimeTotal = 1 / angularSpeed;
			break;
		case PlatformType.Lines:
			thresholds = new float[linePoints.Length];
			thresholds[0] = 0;
			// A stopPoint equal to the first corner gives a stop time of 0.
			if (stopPoint == linePoints[0])
				animStopTime = animTimeTotal;
			
			for (int i = 1; i < linePoints.Length; i++)
			{
				Vector3 p1 = linePoints[i-1].transform.position;
				Vector3 p2 = linePoints[i].transform.position;

				// Each segment takes its length divided by Predkosc; points 4 and 6 units apart at
				// speed 2 give thresholds 0, 2 and 5.
				animTimeTotal += Vector3.Distance(p1, p2) / Predkosc;
				thresholds[i] = animTimeTotal;
				if (stopPoint == linePoints[i])
					animStopTime = animTimeTotal;
			}
			break;

		case PlatformType.Capsule:
			thresholds = new float[5];
			thresholds[0] = 0;
			// Two straight sides of length height and two half circles of length pi times radius;
			// with height 2, radius 1 and speed 1 the totals are 0, 2, 2+pi, 4+pi and 4+2pi.
			thresholds[1] = height / Predkosc;
			thresholds[2] = thresholds[1] + Mathf.PI * radius / Predkosc;
			thresholds[3] = thresholds[2] + height / Predkosc;
			thresholds[4] = thresholds[3] + Mathf.PI * radius / Predkosc;
			animTimeTotal = thresholds[4];
			break;

		case PlatformType.Scroll:
		default:
			
			float maxX = transform.position.x + 15;
			// Time needed to travel from the current x to 15 units beyond it, divided by speed.
			animTimeTotal = maxX / Predkosc;
			break;
		}
		// The absolute value keeps the cycle positive when a speed is negative.
		animTimeTotal = Mathf.Abs(animTimeTotal);
	}

	[ContextMenu("UpdateAnimPosition")]
	public void UpdateAnimPosition()
	{
		if (center)
			centerPosition = center.transform.position;
		else
			centerPosition = Vector3.zero;

		RecalcAnimTime();
		animStartTime = Time.time - startTime * animTimeTotal;
		animTimeNormalized = animTime / animTimeTotal;
		TickAnim();
	}

	public void Kill()
	{
		StopPlatform();
		// Stops sound and effects at once, then removes the object after 2.5 s.
		Destroy(gameObject, 2.5f);
	}

	void OnDrawGizmos()
	{
		if (platformType == PlatformType.Lines)
		{
			if (linePoints.Length >= 2)
			{
				// Looping paths are drawn in blue, others in the current gizmo color.
				if (platformAnimType == PlatformAnimType.Loop)
					Gizmos.color = Color.blue;
				
				for (int i = 1; i < linePoints.Length; i++)
				{
					Gizmos.DrawLine(linePoints[i-1].transform.position, linePoints[i].transform.position);
				}
				
				for (int i = 0; i < linePoints.Length; i++)
				{
					Gizmos.DrawSphere(linePoints[i].transform.position, 0.2f);
				}
			}
		}
	}
}
