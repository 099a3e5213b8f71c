/*
 * Shows, hides and "pushes" an object through timed states. Show turns the renderer on and starts
 * a forward pop timer. Hide starts the same timer in reverse, and Push starts a separate timer
 * that only runs while the object is visible. Update advances the running timers each frame and
 * holds the scale at the size captured in Start. A reverse pop ends by collapsing the scale to
 * zero and turning the renderer off.
 */
using UnityEngine;

public class ButtonPop : MonoBehaviour {

	public bool BeginHidden = true;
	
	private Vector3 org_scale;
	private float pop_timer = 0;
	private float pop_dir = 0;
	private float push_timer = 0;
	private bool pop = false;
	private bool push = false;
	
	private float delta_time;
	private bool visible = false;	

	// Use this for initialization
	void Start ()
	{
		org_scale = this.transform.localScale;

		if( BeginHidden == true )
		{
			this.transform.localScale = Vector3.zero;
			if( this.renderer != null )
				this.renderer.enabled = false;
			visible = false;
		}
		else 
		{
			visible = true;
		}
		
		// This is a fixed step that ignores real frame time, so a timer running from 0 to 1
		// finishes after about 45 frames.
		delta_time = 1.0f / 45.0f;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( pop == true )
		{
			transform.localScale = org_scale;
			pop_timer += pop_dir * delta_time;

			if( pop_dir > 0.0f )
			{
				if( pop_timer > 1.0f )
				{
					pop = false;
					transform.localScale = org_scale;
				}
			}
			else 
			{
				if( pop_timer < 0.0f )
				{
					pop = false;
					transform.localScale = Vector3.zero;
					this.renderer.enabled = false;
				}
			}
		}
		
		if( push == true )
		{
			this.transform.localScale = this.org_scale;
			push_timer += delta_time;
			
			if( push_timer > 1.0f )
			{
				push = false;
				this.transform.localScale = this.org_scale;
			}
		}
	}
	
	void Show()
	{
		if( visible == false )
		{
			visible = true;
			this.renderer.enabled = true;
			
			pop = true;
			pop_timer = 0.0f;
			pop_dir = 1.0f;
		}
	}
	
	void Hide()
	{
		if( visible == true )
		{
			pop = true;
			pop_timer = 1.0f;
			pop_dir = -1.0f;
			
			visible = false;
		}
	}
	
	void Push()
	{
		if( this.visible == true )
		{
			push = true;
			push_timer = 0;
		}
	}
}
