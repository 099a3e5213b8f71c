/*
 * Moves the camera's transform to a target position whose z is fixed at -5 before an offset is
 * added. The move is instant when the time is zero; otherwise it runs over time after an optional
 * delay. LateUpdate advances the timer and UpdatePosition lerps along the anim curve. The stored
 * callback fires once when the move ends.
 */
using UnityEngine;

/*
 * Module klasy CameraAnimator
 * 
 * Plugin służy do animowania ruchu kamery.
 * 
 * */

public class CameraAnimator : MonoBehaviour {
    public AnimationClip idleAnimation;
    public AnimationCurve anim;
    public AnimationCurve animFov;
    public AnimationCurve animAmbient;

	private AnimationClip fadeAnim;
	private AnimationCurve timeModifier;
	public CameraFX cameraFX;
    bool fade = false;
    Vector3 startPosition;
    Vector3 targetPosition;
    Quaternion startRotation;
    Quaternion targetRotation;
    float fadeTimer;
    float animTime;
    private float fieldOfView;
    private Callback onFinish;

    void Start()
    {
        fieldOfView = Camera.main.fieldOfView;
    }
    void LateUpdate()
    {
        if (fade)
        {
            fadeTimer += Time.deltaTime;
		
            // The timer is clamped so the last UpdatePosition samples the curve at exactly 1.
            // Finish, and its callback, runs before that final position write.
            if(fadeTimer >= animTime)
            {
                fadeTimer = animTime;
                fade = false;
                Finish();
            }
            UpdatePosition();
        }
    }

    /// <summary>
    /// Przesunięcie kamery
    /// </summary>
    /// <param name="position">Pozycja docelowa kamery, kordynaty X, Y</param>
    /// <param name="offset">Przesynięcie kamery</param>
    /// <param name="rotation">Rotacja, aktualnie nieobsługiwane ;x</param>
    /// <param name="anim">Klip animacji</param>
    /// <param name="time_modifier">Krzywa animacji</param>
    /// <param name="time">Czas trwania animacji</param>
    /// <param name="delay">Opóźnienie animacji</param>
    /// <param name="callback">Wywołanie funkcji po zakończeniu animacji</param>
    public void MoveCamera(Vector3 position, Vector3 offset, Vector3 rotation, AnimationClip anim = null, AnimationCurve time_modifier = null, float time = 0, float delay = 0, Callback callback = null)
    {
        // With zero time the camera jumps at once and the callback runs synchronously before
        // MoveCamera returns.
        if (Mathf.Abs(time) <= float.Epsilon)
        {
            fade = false;
            startPosition = transform.position;
            targetPosition = position;
            // z is forced before the offset is added, so offset.z still shifts it. For example,
            // position (3,2,0) with offset (0,1,-1) gives (3,3,-6).
            targetPosition.z = -5;
            targetPosition += offset;
            transform.position = targetPosition;
            onFinish = callback;
            Finish();
            return;
        }

		timeModifier = time_modifier;
        startPosition = transform.position;
        targetPosition = position;
        targetPosition.z = -5;
        targetPosition += offset;

        startRotation = transform.rotation;
        targetRotation = Quaternion.Euler(rotation);
        
        animTime = time;

        fadeAnim = anim;

        // A delay is stored as a negative timer. For example, a delay of 0.5 starts the timer at
        // -0.5, and UpdatePosition holds t at 0 until the timer passes zero.
        if (delay <= float.Epsilon)
        {
            fadeTimer = 0;
        }
        else
            fadeTimer = -delay;
        fade = true;
        onFinish = callback;

        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // The field curve anim is sampled, not the clip argument. animTime is nonzero here because
        // zero-time moves return early. For example, timer 0.25 with time 1 gives
        // anim.Evaluate(0.25).
        float time = fadeTimer / animTime;
        if (fadeTimer < 0.0f)
            time = 0.0f;

        time = anim.Evaluate(time);

        transform.position = Vector3.Lerp(startPosition, targetPosition, time);
    }

    /// <summary>
    /// Lets a running move finish without calling its callback.
    /// </summary>
    public void ResetCallback()
    {
        onFinish = null;
    }
    private void Finish()
    {
        if (onFinish != null)
        {
            onFinish.Invoke();
            // The callback is cleared after it is called, so it fires only once.
            onFinish = null;
        }
    }
}
