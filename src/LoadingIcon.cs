/*
 * Spins an icon about the Z axis and scales it. When loading finishes or a level loads, the scale
 * shrinks from 1 toward 0.
 */
using UnityEngine;

public class LoadingIcon : MonoBehaviour {
	public float angularSpeed = 1f;
	public float startRotation;
	public AnimationCurve scaleAnim;
	public float scaleAnimSpeed;
	public float scaleDownSpeed;
	private float angle;
	private float animTimer;
	private Vector3 startScale;
	private Transform m_Transform;
	private void Awake ()
	{
		angle = startRotation;
		m_Transform = base.transform;
		startScale = m_Transform.localScale;
		Loader.EventLoadingFinished += EvGameLaunched;
		Loading.EventLevelLoaded += EvGameLaunched;
	}

	private void OnDestroy ()
	{
		// Unsubscribes so the static events stop calling a destroyed icon.
		Loader.EventLoadingFinished -= EvGameLaunched;
		Loading.EventLevelLoaded -= EvGameLaunched;
	}

	private void Update ()
	{
		float scale = 1f;
		if (scaleAnimSpeed > 0f) {
			scale = scaleAnim.Evaluate (animTimer);
		} else {
			// With no positive scale speed the timer itself is the scale, clamped to 0..1; after
			// EvGameLaunched with scaleDownSpeed 2, the icon shrinks from 1 and vanishes after 0.5
			// s.
			scale = Mathf.Clamp01 (animTimer);
		}
		m_Transform.localScale = startScale * scale;
		animTimer += scaleAnimSpeed * Time.deltaTime;
		angle += angularSpeed * Time.deltaTime;
		m_Transform.rotation = Quaternion.Euler (0f, 0f, angle);
	}

	private void EvGameLaunched ()
	{
		animTimer = 1f;
		scaleAnimSpeed = -scaleDownSpeed;
	}
}
