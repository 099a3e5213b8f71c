/*
 * A star that switches between its on and off children. Toggle with a rigid body also pops a
 * particle effect, plays the star's animation and pushes the body, but only when switching an off
 * star on. Disabling the star stops the animation and restores the scale cached in Awake.
 */
using UnityEngine;

public class GuiStar : MonoBehaviour 
{
    public GameObject fx;
    public Transform on;
    public Transform off;
    public Transform glow;
    
    public bool activateOnAwake;
    

    private Vector3 startScale;
    
    void Awake()
    {
        startScale = transform.localScale;
        
        // Children named "on" and "off" are looked up only when not assigned; "on" must exist,
        // since it is used without a check.
        if(on == null) on       = transform.FindChild("on");
        if(off == null) off     = transform.FindChild("off");
        
        if(activateOnAwake)
        {
            on.gameObject.active = true;
            if(glow)
                glow.gameObject.active = false;
            if(off) 
                off.gameObject.active = false;
        }
        else
        {
            on.gameObject.active = false;
        }

        // The off child always starts hidden, whichever branch ran.
        if(off) off.gameObject.active = false;
    }
    
    private void OnDisable()
    {
        if(animation)
        {
            animation.Stop();
        }
        // Clears any scale the animation left, so a re-enabled star starts at its original size.
        transform.localScale = startScale;
    }

    public void Toggle(bool enable)
    {
        if(enable)
        {
            on.gameObject.active = true;
            if(off) off.gameObject.active = false;
        }
        else
        {
            on.gameObject.active = false;
            if(off) off.gameObject.active = true;

            if(glow != null)
            {
                glow.renderer.enabled = false;
            }
        }
    }

    public void Toggle(bool enable, Rigidbody rigid_body, Vector3 force)
    {
        if(enable)
        {
            // Acts only when the star is off, so repeat calls play no effect and apply no force.
            if(on.gameObject.active == false)
            {
                on.gameObject.active = true;
                if(off) off.gameObject.active = false;

                if(glow != null)
                {
                    glow.renderer.enabled = true;
                }
                    
                if(fx)
                {
                    GameObject popFx = null;

					// With a level spawner, the effect comes from the spawner and only when the
					// quality setting allows summary particles; without one, it is instantiated
					// directly.
					if(LevelSpawner.instance)
					{
						if(QualityManager.selected.summaryParticles)
						{
                            popFx = LevelSpawner.instance.SpawnObject(fx, transform.position, transform.rotation);
						}
					}
					else
					{
						popFx = (GameObject)Instantiate(fx, transform.position, transform.rotation);
					}

                    if(popFx)
                    {
                        // The effect is parented to the star so it moves with it.
                        popFx.transform.parent  = transform;
                    }
                }
                    
                // Play animation
                if(animation)
                {
                    animation.Play();
                }
                
                // Apply explosion force
                if(rigid_body)
                {
                    // Pushes at the star's position, which also adds spin when the star is off the
                    // body's center.
                    rigid_body.AddForceAtPosition(force, transform.position);
                    rigid_body = null;
                }
            }
        }
        else
        {
            on.gameObject.active = false;
            if(off) off.gameObject.active = true;

            if(glow != null)
            {
                glow.renderer.enabled = false;
            }
        }
    }
}
