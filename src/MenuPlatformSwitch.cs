/*
 * On Awake, hides the ios object and shows the android object, whichever of them is assigned.
 */
using UnityEngine;

public class MenuPlatformSwitch : MonoBehaviour {
	public GameObject android;
	public GameObject ios;

	void Awake() {
		if (ios) {
			ios.SetActive(false);
		}

		if (android) {
			android.SetActive(true);
		}
	}
}
