/*
 * Runs the padlock-breaking sequence. Awake collects the rigidbodies of direct children. Explode
 * starts a coroutine that fades in the camera ambient effect, disables menu input, plays the
 * animation, shakes the camera, spawns effects and pushes the children apart. One second later it
 * finishes the unlock sequence, re-enables input and fades the ambient out. It then waits
 * destroyDelay, resets the background shader LOD and destroys itself. Calling ScreenDarken first
 * makes the coroutine skip its own darkening.
 */
using UnityEngine;
using System.Collections;

public class PadlockExplosion : MonoBehaviour
{
    public GameObject unlockFx;
    public GameObject explosionFx;
    public GameObject explosionFxPivot;
    public float animationDelay = 0.0f;
    public float explosionDelay = 0.0f;
    public float destroyDelay;
    public Vector3 explosionPosition;
    public float explosionForce;
    public float explosionRadius;

    Rigidbody[] rigidbodies;

    CameraPivotMove cameraPivot;

    bool screenDarken = false;

    void Awake()
    {
        screenDarken = false;

        // A LOD of 100 is the normal background state; darkening lowers it to 50, and the end of
        // the sequence restores 100.
        MenuLight.instance.backgroundPlane.renderer.material.shader.maximumLOD = 100;

        cameraPivot = Camera.mainCamera.gameObject.GetComponent<CameraPivotMove>();

        System.Collections.Generic.List<Rigidbody> rbList = new System.Collections.Generic.List<Rigidbody>();
        // Iterating a Transform visits only direct children, so deeper rigidbodies are not pushed
        // by the explosion.
        foreach (Transform t in transform)
        {
            if (t.rigidbody)
            {
                rbList.Add(t.rigidbody);
            }
        }
        rigidbodies = rbList.ToArray();
        rbList.Clear();
    }

    

    public void ScreenDarken(bool force_ambient)
    {
        if (Application.isPlaying)
        {
            screenDarken = true;
            MenuLight.instance.backgroundPlane.renderer.material.shader.maximumLOD = 50;
            if (force_ambient)
            {
                MenuManager.instance.cameraFX.FadeInAmbient(0.5f, 0.0f);
            }
            else
            {
                MenuManager.instance.cameraFX.FadeInAmbient(0.5f, 3.0f);
            }
        }
    }

    [ContextMenu("Explode")]
    public void Explode()
    {
        if (Application.isPlaying)
        {
            // The coroutine is started by name, so renaming ExplodeC breaks this call.
            StartCoroutine("ExplodeC");
        }
    }

    IEnumerator ExplodeC()
    {
        if (!screenDarken)
        {
            screenDarken = true;
            MenuLight.instance.backgroundPlane.renderer.material.shader.maximumLOD = 50;
            MenuManager.instance.cameraFX.FadeInAmbient(0.5f, 0.5f);
        }

        MenuManager.instance.EnableInput(false);

        yield return new WaitForSeconds(animationDelay);

        animation.Play();

        yield return new WaitForSeconds(explosionDelay);

        if (cameraPivot)
        {
            cameraPivot.ShakeCamera();
        }

        Instantiate(unlockFx, explosionFxPivot.transform.position, Quaternion.identity);
        Instantiate(explosionFx, explosionFxPivot.transform.position, Quaternion.identity);

        // explosionPosition is local and is rotated into world space, matching the point drawn by
        // OnDrawGizmos.
        Vector3 pos = transform.position + transform.rotation * explosionPosition;

        foreach (Rigidbody rigidbody in rigidbodies)
        {
            // Pieces are made dynamic, with colliders on, only at this point, so they stay still
            // until the blast.
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.isKinematic = false;
            rigidbody.collider.enabled = true;

            rigidbody.AddExplosionForce(explosionForce, pos, explosionRadius);
        }


        yield return new WaitForSeconds(1.0f);

        MenuManager.instance.UnlockSequenceFinish();
        MenuManager.instance.EnableInput(true);
        MenuManager.instance.cameraFX.FadeOutAmbient(1.0f, 2.0f);

        yield return new WaitForSeconds(destroyDelay);

        MenuLight.instance.backgroundPlane.renderer.material.shader.maximumLOD = 100;
        screenDarken = false;

        yield return 0;

        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector3 pos = transform.position + transform.rotation * explosionPosition;
        Gizmos.DrawWireSphere(pos, explosionRadius);

        Gizmos.DrawCube(pos, Vector3.one * 0.1f);
    }
}
