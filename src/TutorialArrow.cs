/*
 * Animates a tutorial arrow: the head slides out along a line whose tip fades in with distance,
 * and KillMe fades the line out before destroying the arrow.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	public GameObject ArrowHead;
	public LineRenderer Line;
	
	private float fade = 1;					// For fade control
	private float fade_dir;
	
	private Vector3 Target;
	private float target_timer = 0.0F;
	
	void Awake()
	{
		// The head's authored position becomes the target, and the head restarts from the origin.
		this.Target = this.ArrowHead.transform.localPosition;
		this.ArrowHead.transform.localPosition = Vector3.zero;
	}
	
	void Update ()
	{
		this.ArrowHead.transform.localPosition = 
			Vector3.Lerp(Vector3.zero, this.Target*1.9F, target_timer);
		// The timer grows by 0.05 per frame and Lerp clamps, so the head reaches 1.9 times the
		// authored offset after 20 frames, whatever the frame time.
		target_timer+=0.05F;
		this.Line.SetPosition(1, this.ArrowHead.transform.localPosition);
		
		//Set transparency
		float tipAlpha = this.ArrowHead.transform.localPosition.magnitude;
		// Tip alpha scales with head distance up to 25, so at 10 units it is 0.4. The line's start
		// stays fully transparent.
		tipAlpha = Mathf.Clamp(tipAlpha, 0.0F, 25.0F)/25.0F;
		Color pc = Color.white;
		Color sc = Color.white;
		pc.a = (0.0F)*fade;
		sc.a = (tipAlpha)*fade;
		this.Line.SetColors(pc, sc);
		fade+= fade_dir;
		fade = Mathf.Clamp01(fade);
	}
	public void KillMe()
	{
		// fade then falls by 0.05 per frame and reaches zero after 20 frames.
		this.fade_dir = -0.05F;
		Destroy(this.gameObject, 1.0F*Time.timeScale);
	}
	
}
