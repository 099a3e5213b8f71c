/*
 * Pushes body with direction times force, applied at this object's position.
 */
using UnityEngine;

public class PushObject : MonoBehaviour {
    public float force;
    public Vector3 direction = Vector3.forward;
    public Rigidbody body;

	private void Push() {
        if (body) {
            // Applying at a point rather than the centre of mass can also spin the body.
            body.AddForceAtPosition(direction * force, transform.position);
        }
    }
}
