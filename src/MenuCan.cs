/*
 * Makes a menu can react to a click with a random impulse and leave its parent once it is moving.
 * It plays sounds on hits and on passing y = -30, and deactivates below y = -40.
 */
using UnityEngine;

public class MenuCan : MonoBehaviour
{
    private int dynamicLayer;
    private bool floor;
    private CustomAudioSource customAudioSource;

    void Awake()
    {
        dynamicLayer = 1 << LayerMask.NameToLayer("Dynamic");
        customAudioSource = gameObject.GetComponent<CustomAudioSource>();
    }

    void Update()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(Camera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, 100))
        {
            // The push direction is away from the camera minus the surface normal. Viewed head-on
            // with normal (0, 0, -1), this gives (0, 0, 1) - (0, 0, -1) = (0, 0, 2), halved to (0,
            // 0, 1), then scaled by 60 to 100.
            Vector3 forceDirection = (rigidbody.position - Camera.mainCamera.transform.position).normalized - hit.normal;
            forceDirection *= 0.5f;
            Vector3 force = forceDirection * UnityEngine.Random.Range(60.0f, 100.0f);
            rigidbody.AddForceAtPosition(force, hit.point, ForceMode.Impulse);

            if (customAudioSource != null)
            {
                customAudioSource.Play();
            }
        }

        // Unparented once its speed passes about 1.41, the square root of 2.
        if (rigidbody.velocity.sqrMagnitude > 2.0f && transform.parent != null)
        {
            transform.parent = null;
        }

        if (rigidbody.position.y <= -40.0f)
        {
            rigidbody.gameObject.SetActive(false);
        }
        else if (rigidbody.position.y <= -30.0f)
        {
            // floor makes the landing sound play once per fall; it resets when the can is back
            // above -30.
            if (floor == false && customAudioSource != null)
            {
                floor = true;
                customAudioSource.Play();
            }
        }
        else
        {
            floor = false;
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (customAudioSource != null)
        {
            if (collision.impactForceSum.sqrMagnitude > 1.0f)
            {
                customAudioSource.Play();
            }
        }
    }
}
