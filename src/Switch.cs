/*
 * Toggles a switch when an object with the activation tag, or the activation object itself,
 * touches it by trigger or collision. Each toggle flips the on flag, plays the matching clip,
 * pauses or resumes animations on the listed objects (or sends them OnActivate), and swaps the
 * displayed texture. The hit flag together with oneTime limits the switch to one toggle until
 * Reset, while hitObjects stops the same object from toggling it twice. Separately, distinct Ball
 * components are counted, and an achievement is reported when the second one arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class Switch : MonoBehaviour 
{
	public GameObject[] activateObjects;
	bool hit;
	public bool oneTime = true;
	public bool activateOnHit;
	public bool activateOnDestroy = true;					// Activate this switch on destroyed?
	// Conditions to check with activated objects (as they are GameObjects)
	public string	activationTag;
	public GameObject activationObject;
	public bool	on;
	public GameObject switchObject;							// The visual object to be changed
	public GameObject switchBroken;							// The visual object to be changed when switchBroken is destroyed
	public Material materialOn;
	public Material materialOff;
	public AudioClip audioOn;
	public AudioClip audioOff;

	/// <summary>
	/// Objects that have already toggled the switch. Nothing here removes entries, so each object
	/// can toggle it only once for the component's lifetime.
	/// </summary>
	List<GameObject> hitObjects;
	/// <summary>
	/// Distinct balls that have touched the switch, whether or not they matched the activation
	/// rules.
	/// </summary>
	List<Ball> ballsHit;

	void Awake()
	{
		hitObjects = new List<GameObject>();
		ballsHit = new List<Ball>();

		Material m;
		if(materialOn)
		{
			m = (Material)Instantiate(materialOn);
			Destroy(m);
		}
		if(materialOff)
		{
			m = (Material)Instantiate(materialOff);
			Destroy(m);
		}

		if(materialOn && materialOff && !switchObject)
			switchObject = gameObject;		// If materials are set and switchObject object is not set, let's set it to this object

		AudioManager.LoadSFX(ref audioOn);
		AudioManager.LoadSFX(ref audioOff);

		// Applies the texture for the initial on value, so the switch looks right before the first
		// hit.
		UpdateMaterial();
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Ball counting runs before the activation checks, so a ball still counts toward the pair
		// when the switch is spent or the ball has already toggled it.
		bool _wasHit = false;

		foreach(GameObject obj in hitObjects)
		{
			if(obj == other.gameObject)
			{
				_wasHit = true;
				break;
			}
		}

		// Ball additions
		Ball _ball = other.gameObject.GetComponent<Ball>();
		// Contains stops a ball that touches again from counting twice. Because the list only
		// grows and is shared with OnCollisionEnter, the count reaches 2 at most once.
		if(_ball != null && !ballsHit.Contains(_ball))
		{
			ballsHit.Add(_ball);

			if(ballsHit.Count == 2)			// Two given balls hit switch
				Achievements.instance.reportAchievement("G6");
		}

		// With oneTime set, a switch already hit ignores every contact until Reset clears hit. The
		// tag must be non-empty, so an empty activationTag never matches by tag.
		if ((!oneTime || !hit) && !_wasHit) {
			//Achievement
			if(other.gameObject.tag.Length>0 && other.gameObject.tag == activationTag
            || other.gameObject == activationObject )
            {
				// The counter rises only when the switch is configured for the ball tag, even if
				// the match came through activationObject.
				if(activationTag=="ball"){
					Achievements.instance.HitSwitchNo++;
			}
                    hitObjects.Add(other.gameObject);
				TurnOn();
			}
		}
	}

	/// <summary>
	/// Runs the same sequence as OnTriggerEnter for physical contacts, reading the object from the
	/// collision's collider.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		bool _wasHit = false;

		foreach(GameObject obj in hitObjects)
		{
			if(obj == collision.collider.gameObject)
			{
				_wasHit = true;
				break;
			}
		}

		// Ball additions
		Ball _ball = collision.collider.gameObject.GetComponent<Ball>();
		if(_ball != null && !ballsHit.Contains(_ball))
		{
			ballsHit.Add(_ball);
			
			if(ballsHit.Count == 2)			// Two given balls hit switch
				Achievements.instance.reportAchievement("G6");
		}
		
		if ((!oneTime || !hit) && !_wasHit)
		{
            if (collision.collider.gameObject.tag.Length > 0 && collision.collider.gameObject.tag == activationTag
               || collision.collider.gameObject == activationObject)
			{
				if(activationTag=="ball")
					Achievements.instance.HitSwitchNo++;

                hitObjects.Add(collision.collider.gameObject);
				TurnOn();
			}
		}
	}

	/// <summary>
	/// Toggles to the opposite of the current state. Callers that need an explicit value use the
	/// overload.
	/// </summary>
	public void TurnOn()
	{
		TurnOn(!on);
	}

	public void TurnOn(bool option)
	{
		// on and the sound change even when the oneTime guard below blocks the rest. A spent
		// switch therefore still clicks, but it keeps its old texture and leaves the targets
		// untouched.
		on = option;
		PlaySwitchSound();
		
		if (!oneTime || !hit) {
			hit = true;
			
			// Each target is toggled rather than set. A playing animation is paused or stopped, an
			// idle one is resumed or played, and objects with neither component get OnActivate
			// broadcast to them and their children. AnimControl takes precedence over Animation.
			foreach (GameObject obj in activateObjects)
			{
				if (obj)
				{
					AnimControl anim = (AnimControl) obj.GetComponent(typeof(AnimControl));
					Animation regularAnim = (Animation) obj.GetComponent(typeof(Animation));
					
					if (anim) {
						if (anim.IsPlaying()){
							anim.Pause();
						}
						else{
							anim.Resume();
						}
					}
					else if (regularAnim) {
						if (regularAnim.isPlaying) {
							regularAnim.Stop();
						}
						else {
							regularAnim.Play();
						}
					}
					else
					{
						obj.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
					}
					
				}
			}
			
			UpdateMaterial();
		}
	}

	void UpdateMaterial()
	{
		// Only the main texture is copied from the on and off materials; the renderer keeps its
		// own materials. switchObject uses its last material slot and switchBroken its first.
		if(switchObject && switchObject.renderer)
		{
			int materialIndex = switchObject.renderer.materials.Length-1;
			if(on && materialOn)
				switchObject.renderer.materials[materialIndex].mainTexture = materialOn.mainTexture;
			else if(!on && materialOff)
				switchObject.renderer.materials[materialIndex].mainTexture = materialOff.mainTexture;
		}

		if(switchBroken && switchBroken.renderer)
		{
			int materialIndex = 0;
			if(on && materialOn)
				switchBroken.renderer.materials[materialIndex].mainTexture = materialOn.mainTexture;
			else if(!on && materialOff)
				switchBroken.renderer.materials[materialIndex].mainTexture = materialOff.mainTexture;
		}
	}

	void LaunchFx()
	{
		foreach (GameObject obj in activateObjects)
		{
			if (!obj)
				continue;
			ParticleSystem fx = obj.GetComponent<ParticleSystem>();
			if (fx) 
			{
				fx.Clear();
				fx.Play();
			}
		}
	}

	public void Reset()
	{
		// Stops animations on each target. Objects with no Animation and no Launcher receive
		// OnActivate again, including objects that only have AnimControl.
		foreach (GameObject obj in activateObjects)
		{
			if (!obj)
				continue;
			AnimControl anim = (AnimControl) obj.GetComponent(typeof(AnimControl));
			Animation regularAnim = (Animation) obj.GetComponent(typeof(Animation));
			
			if (anim) {
				anim.Stop();
			}
			
			if (regularAnim) {
				regularAnim.Stop();
			}
			else {
				//for objects controlled by switch, tryout version bridge do not have these
				Launcher launcher = obj.GetComponent<Launcher>();
				if(launcher == null)
					obj.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// The sound plays before on flips, so it matches the state being left.
		PlaySwitchSound();
		
		on = !on;
		UpdateMaterial();
		// Clearing hit lets a oneTime switch toggle again, although objects already in hitObjects
		// still cannot toggle it.
		hit = false;
	}

	void PlaySwitchSound()
	{
		// Sound needs an AudioSource on this object; without one the method does nothing.
		if(!audio)
			return;

		audio.Stop();
		// Clearing the clip first means that a missing clip for the new state leaves the source
		// silent instead of replaying the previous clip.
		audio.clip = null;
		
		if(on)	audio.clip = audioOn;
		else	audio.clip = audioOff;

		if(audio.clip)
			audio.Play();
	}
}
