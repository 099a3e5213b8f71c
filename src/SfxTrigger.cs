/*
 * Plays a random hit sound from hitAudio when something enters this trigger or collides with it.
 * With hitWithBall set, only a "ball"-tagged object moving faster than 1 unit per second makes a
 * sound.
 */
using UnityEngine;

public class SfxTrigger : MonoBehaviour {
    public CustomAudioSourceData hitAudio;
    public bool hitWithBall = true;

    void Awake() {
        // Adds an AudioSource when none exists, so the audio property used for playback is not
        // null.
        if (!audio) {
            gameObject.AddComponent<AudioSource>();
        }
    }
    void OnTriggerEnter(Collider other) {
        bool play = true;
        if (hitWithBall) {
            // The squared speed is compared with 1, e.g. velocity (0.6, 0.6, 0) gives 0.72 and
            // stays silent.
            if (other.gameObject.CompareTag("ball") && other.rigidbody.velocity.sqrMagnitude > 1f) {
                play = true;
            } else {
                play = false;
            }
        }
        if (play) {
            hitAudio.PlayRandom(audio);
        }
    }
    void OnCollisionEnter(Collision collision) {
        // Only the first contact is checked.
        Collider collider = collision.contacts[0].otherCollider;
        bool play = true;
        if (hitWithBall) {
            if (collider.gameObject.CompareTag("ball") && collider.rigidbody.velocity.sqrMagnitude > 1f) {
                play = true;
            } else {
                play = false;
            }
        }
        if (play) {
            hitAudio.PlayRandom(audio);
        }
    }
}
