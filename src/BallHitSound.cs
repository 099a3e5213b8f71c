/*
 * Plays the attached audio source whenever an object tagged "ball" collides with this one.
 */
using UnityEngine;

public class BallHitSound : MonoBehaviour {

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "ball") {
			this.audio.Play();
		}
	}
}
