/*
 * Drives a hanging padlock from camera motion. Each physics step measures how far the main camera
 * moved since the last step, turns that into a speed and direction, and pushes the rigidbody at an
 * anchor point offset from its pivot. When the camera is more than 10 units away in the XY plane,
 * the body is made kinematic and hidden. It is made dynamic and shown again once the camera comes
 * back within range.
 */
using UnityEngine;

/// <summary>
/// Swings a padlock physically in response to camera motion, pushing it along the camera's
/// travel, capped at forceMax.
/// </summary>
public class PadlockAnimator : MonoBehaviour
{
    public float forceMultiplier = 1.0f;
    public float forceMax = 1000.0f;
    public float forceRandomMin = 0.9f;
    public float forceRandomMax = 1.1f;
    public Vector3 anchor = Vector3.zero;
    public bool freezePositionX = false;
    public bool freezePositionY = false;
    public bool freezePositionZ = false;

    private Camera guiCamera;
    private Vector3 prevPosition;
    private float prevTime;

    void Start()
    {
        guiCamera = Camera.main;
        prevPosition = guiCamera.transform.position;
        prevTime = Time.time;

        // The body is briefly made dynamic so the moves take its current transform. It is then
        // left kinematic until the camera first comes within range.
        rigidbody.isKinematic = false;
        rigidbody.MovePosition(transform.position);
        rigidbody.MoveRotation(transform.rotation);
        rigidbody.isKinematic = true;
    }

    void FixedUpdate()
    {
        Vector3 nextPosition = guiCamera.transform.position;
        // Inside FixedUpdate, Unity reports the fixed timestep here.
        float dt = Time.deltaTime;
        Vector3 positionDelta = nextPosition - rigidbody.position;
        // Z is dropped, so only XY distance decides visibility.
        positionDelta.z = 0;

        bool visible = true;
        if (positionDelta.magnitude > 10.0f)
        {
            visible = false;
            // out of camera visibility
        }

        if (visible)
        {
            if (rigidbody.isKinematic)
            {
                rigidbody.isKinematic = false;
                this.renderer.enabled = true;
            }

            if (dt > 0)
            {
                positionDelta = (nextPosition - prevPosition);
                // speed
                float speed = positionDelta.magnitude / dt;
                // normalized direction
                positionDelta.Normalize();

                if (freezePositionX)
                    positionDelta.x = 0.0f;
                if (freezePositionY)
                    positionDelta.y = 0.0f;
                if (freezePositionZ)
                    positionDelta.z = 0.0f;

                // For example, a camera moving 5 units per second with a multiplier of 1 and a
                // random factor of 1.1 gives 5.5 before the forceMax cap.
                float magnitude = speed * forceMultiplier * Random.Range(forceRandomMin, forceRandomMax);
                magnitude = Mathf.Min(magnitude, forceMax);

                // The anchor is local, so it is rotated into world space before it is used as the
                // force point; OnDrawGizmos draws the same point.
                Vector3 pos = transform.position + transform.rotation * anchor;
                if (magnitude > float.Epsilon)
                {
                    rigidbody.AddForceAtPosition(positionDelta * magnitude, pos, ForceMode.Force);
                }
            }
        }
        else
        {
            if (!rigidbody.isKinematic)
            {
                rigidbody.isKinematic = true;
                this.renderer.enabled = false;
            }
        }

        // Updated even while hidden, so the first visible step measures only one step of camera
        // motion.
        prevPosition = nextPosition;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position + (transform.rotation * anchor), new Vector3(0.1f, 0.1f, 0.1f));
    }


} // class
