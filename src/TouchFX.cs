/*
 * Switches a touch effect on and off: Start saves the particle system's emission rate and sets it
 * to zero, and Emit restores or clears that rate and shows or hides the "flare" child.
 */
using UnityEngine;

public class TouchFX : MonoBehaviour {
    private bool emit;
    private GameObject flare;
    private float rate;
    private ParticleSystem particleSystem;
	// Use this for initialization
	void Start () {
        // A child named "flare" is required; without one, .gameObject throws.
        flare = transform.FindChild("flare").gameObject;
        flare.active = false;
        emit = false;
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        rate = particleSystem.emissionRate;
        particleSystem.emissionRate = 0;
	}

    public void Emit(bool em) {
        // Only a change of state acts, so repeated Emit(true) calls do not restart the sound.
        if (particleSystem && emit != em) {
            emit = em;
            if (emit) {
                particleSystem.emissionRate = rate;
                flare.active = true;
                // The sound starts only if it is not already playing, so a quick toggle does not
                // cut it off.
                if (!flare.audio.isPlaying) {
                    flare.audio.Play();
                }
            } else {
                particleSystem.emissionRate = 0;
                flare.active = false;
            }
        }
    }
}
