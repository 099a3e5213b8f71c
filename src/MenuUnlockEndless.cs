/*
 * Plays the endless unlock plate. Its meshes stay hidden until Show plays the in or out animation.
 * After the in animation ends, a mouse release plays the out animation. When the out animation
 * ends, menu input returns and the unlock sequence finishes. Then a pending world unlock, or else
 * a finished world, is handled before the object deactivates.
 */
using UnityEngine;

public class MenuUnlockEndless : MonoBehaviour {

	private double timer;
	private bool isPlaying;
	private bool isFadeOut;
	MeshRenderer[] renderers;
	int unlockWorld;

	[HideInInspector]
	public bool finishWorld;

	void Awake() {
		renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mesh in renderers) {
			mesh.enabled = false;
		}
		// This is read once on Awake, and decides what follows the out animation.
		unlockWorld = PlayerPrefs.GetInt("UnlockWorld", 0);
	}
	
	public void Show(bool show) {
		timer = Time.realtimeSinceStartup;
		if (show) {
			animation.Play("UnlockEndless");
			isFadeOut = false;
		} else {
			animation.Play("UnlockEndless_out");
			isFadeOut = true;
		}
		foreach (MeshRenderer mesh in renderers) {
			mesh.enabled = true;
		}
		isPlaying = true;
	}
	
	void Update() {
		if (!isPlaying && Input.GetMouseButtonUp(0)) {
			Show(false);
		}
		bool fade_out = false;
		if (isPlaying) {
			foreach (AnimationState state in animation) {
				// Any animation state that reaches its end stops the playing phase.
				if (state.normalizedTime >= 1f) {
					isPlaying = false;
					if (isFadeOut) {
						fade_out = true;
					}
				}
			}
			
		}

		if (fade_out) {
			MenuManager.instance.EnableInput(true);
			MenuManager.instance.UnlockSequenceFinish();
			isFadeOut = false;

			if (unlockWorld > 0) {
				MenuManager.instance.UnlockWorld();
			} else if (finishWorld) {
				MenuManager.instance.FinishWorld();
			}

			gameObject.SetActive(false);
		}
	}
}
