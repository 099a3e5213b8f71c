/*
 * Each Update tilts the camera from a base rotation by a smoothed, clamped accelerometer reading
 * that is mapped per screen orientation. A two-finger pinch moves local z to zoom, and an active
 * shake adds an offset. The static isZooming reports whether a pinch is in progress.
 */
using UnityEngine;

/*
 * Module klasy CameraPivotMove.cs
 * 
 * Plugin służy do przesuwania osi kamery oraz płynnego jej zmniejszania i powiększania za pomocą 2 palców. Umożliwia również nadania wstrząsu kamerze.
* */

public class CameraPivotMove : MonoBehaviour {

    /// <summary>
    /// This is the lerp factor per frame toward the newest reading: 0.2 covers 20% of the gap each
    /// frame.
    /// </summary>
    public float Bezwladnosc = 0.2f;
    public float ClampX = 1.0f;
    public float ClampY = 0.4f;
    Vector3 accel_lerp;
    public float MultX = 13f, MultY = 20f;
    public Vector3 baseRotation = Vector3.zero;
    Vector3 tilt;
    public bool debugRange = false;

	private float fingerDistance;
	private float startFingerDistance;
	private Quaternion startRotation;
	private Vector3 startPosition;

    private float targetZoom;
    private float zoom;
    public float zoomMin = 0.5f;
    public float zoomMax = 2.0f;
    void Start()
    {
        isZooming = false;
		startFingerDistance = fingerDistance = -1;
        zoom = targetZoom = 1;
        startPosition = transform.localPosition;
        // Each frame resets to this rotation before applying tilt, so tilt never accumulates.
        startRotation = Quaternion.Euler(baseRotation) * transform.rotation;
    }
    void Update()
    {
        float ClampXn = -ClampX;
        float ClampXp = ClampX;
        Vector3 accel = Vector3.zero;

        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {

            // In landscape the x tilt comes from 1 + z, so a reading of z = -1 gives no x tilt.
            accel.x = -(1f + Input.acceleration.z);
            accel.y = -Input.acceleration.x;
            accel.z = Input.acceleration.z;
        }
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {

            accel.x = -(1f + Input.acceleration.z);
            accel.y = Input.acceleration.x;
            accel.z = Input.acceleration.z;
        }
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            accel.x = (Input.acceleration.x);
            accel.y = (Input.acceleration.y);
            accel.z = Input.acceleration.z;
        }
        if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            accel.x = -(Input.acceleration.x);
            accel.y = -(Input.acceleration.y);
            accel.z = Input.acceleration.z;
        }
        accel_lerp = Vector3.Lerp(accel_lerp, accel, Bezwladnosc);
        // For example, a smoothed x of 0.5 gives 0.5 × 13 = 6.5 degrees. A y of 0.6 is clamped to
        // 0.4 and gives 8 degrees.
        tilt = new Vector3(Mathf.Clamp(accel_lerp.x, ClampXn, ClampXp) * MultX, Mathf.Clamp(accel_lerp.y, -ClampY, ClampY) * MultY, 0f);

        transform.rotation = startRotation;
        transform.Rotate(tilt.x, tilt.y, tilt.z);

        float scale = GameSettings.dpi;
        if (Input.touches.Length > 1)
        {
            Vector2 hand = Input.touches[0].position;
            Vector2 handH = Input.touches[1].position;
            isZooming = true;

            // Dividing by the DPI setting measures finger spread independently of pixel density.
            fingerDistance = Vector2.Distance(hand, handH) / scale;

            float zoomAlpha = 0;

            // The first pinch frame records the baseline spread. After that, spreading the fingers
            // makes zoomAlpha negative.
            if (startFingerDistance > 0)
            {
                zoomAlpha = -(fingerDistance - startFingerDistance);
            }
            else
                startFingerDistance = fingerDistance;
            // Negative (and zero) values are halved. For example, a spread of 0.6 gives -0.6, then
            // -0.3, so targetZoom is 0.7.
            if (zoomAlpha < float.Epsilon)
                zoomAlpha *= 0.5f;
            zoomAlpha = Mathf.Clamp(zoomAlpha, -1, +1);


            targetZoom = 1 + zoomAlpha;
            // While pinching the bounds are wider, zoomMin × 0.5 to zoomMax × 10. After release
            // the target is clamped back to zoomMin..zoomMax and eased toward.
            targetZoom = Mathf.Clamp(targetZoom, zoomMin * 0.5f, zoomMax * 10);
            if (zoomAlpha < 0)
                zoom = Mathf.Lerp(zoom, targetZoom, 0.25f);
            else
                zoom = Mathf.Lerp(zoom, targetZoom, 0.5f);
        }
        else
        {
            startFingerDistance = -1;
            fingerDistance = -1;
            isZooming = false;

            targetZoom = Mathf.Clamp(targetZoom, zoomMin, zoomMax);
            if (zoom < targetZoom)
                zoom = Mathf.Lerp(zoom, targetZoom, 0.2f);
            else if (zoom > targetZoom)
                zoom = Mathf.Lerp(zoom, targetZoom, 0.4f);

        }
        if (shakeTimer > 0 && shakeTime > 0)
        {
            // Progress runs from 0 when a shake starts toward 1 as shakeTimer counts down.
            float t = 1.0f - shakeTimer / shakeTime; 
            UpdateShake(t);
        }
		Vector3 position = startPosition;
        // For example, a start z of -10 at zoom 2 becomes -5, and at zoom 0.5 it becomes -20.
        position.z /= zoom;
        transform.localPosition = position + shakeCamOffset;
    }

    public static bool isZooming;
	public AnimationCurve shakeModifier;
    public Vector3 shakeAmplitude = new Vector3(2.0f, 1.0f, 0.1f);
    public float shakeTime = 2.0f;
    public float shakeFrequency = 20;
    public float shakeOffsetZ = 0;
    private Vector3 shakeCamOffset = Vector3.zero;
    private float shakeTimer;
    [ContextMenu("Shake Camera")]
    public void ShakeCamera()
    {
        StartShake();
    }
    private void StartShake()
    {
        // Update then counts the timer down through UpdateShake.
        shakeTimer = shakeTime;

    }
    private void StopShake()
    {
        UpdateShake(0);
        shakeTimer = 0;
    }
    private void UpdateShake(float time)
    {
        Vector3 rot = Vector3.zero;
        shakeTimer -= Time.deltaTime;
        if (shakeTimer > 0)
        {
            float shakeFactor = 0.6f;
            float multi = shakeFrequency;
            // A sine and cosine wobble at factor 0.6 is followed by two random jitters at 0.3 and
            // 0.15. Each is scaled per axis by shakeAmplitude and by the curve at the given
            // progress.
            rot += Vector3.Scale(shakeAmplitude, new Vector3(Mathf.Sin(Time.time * multi) * shakeFactor, Mathf.Cos(Time.time * multi) * shakeFactor, Mathf.Sin(Time.time * multi) * shakeFactor)) * shakeModifier.Evaluate(time);
            

            shakeFactor *= 0.5f;

            rot += Vector3.Scale(shakeAmplitude, new Vector3(UnityEngine.Random.Range(-shakeFactor, shakeFactor), UnityEngine.Random.Range(-shakeFactor, shakeFactor), UnityEngine.Random.Range(-shakeFactor, shakeFactor))) * shakeModifier.Evaluate(time);

            shakeFactor *= 0.5f;

            rot += Vector3.Scale(shakeAmplitude, new Vector3(UnityEngine.Random.Range(-shakeFactor, shakeFactor), UnityEngine.Random.Range(-shakeFactor, shakeFactor), UnityEngine.Random.Range(-shakeFactor, shakeFactor))) * shakeModifier.Evaluate(time);


        }
        // On the call where the timer runs out, only this z term is left. Update no longer calls
        // UpdateShake after that, so the offset stays.
        rot.z -= shakeModifier.Evaluate(time) * 5;
        shakeCamOffset = rot;
    }
}
