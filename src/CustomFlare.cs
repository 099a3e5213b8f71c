/*
 * Eases a flare's scale toward 10 while nothing on layerMask lies between the camera and the
 * flare, and toward 0 while something does.
 */
using UnityEngine;

public class CustomFlare : MonoBehaviour {

	public Camera camera;
	private float scale;
	public LayerMask layerMask;

	private void Awake () {

		if (this.camera == null) {
			this.camera = Camera.mainCamera;
		}

		this.scale = 0;
	}

	private void Update () {
		var v = this.transform.position - this.camera.transform.position;
		var ray = new Ray(this.camera.transform.position, v.normalized);
		// Only colliders on layerMask between the camera and the flare can hide it.
		var raycast = Physics.Raycast(ray, v.magnitude, this.layerMask);

		if (!raycast) {
			// Moves 1% of the remaining distance per frame, so from 0 the first frame gives 0.1;
			// the speed depends on frame rate.
			this.scale = Mathf.Lerp(this.scale, 10f, 0.01f);
		}
		else {
			this.scale = Mathf.Lerp(this.scale, 0f, 0.01f);
		}

		this.transform.localScale = Vector3.one * this.scale;
	}
}
