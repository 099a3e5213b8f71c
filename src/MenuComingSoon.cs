/*
 * On fade-in, shows comingSoonWorld instead of normalWorld when the selected world is the
 * coming-soon world. It does nothing unless comingSoonWorld is assigned.
 */
using UnityEngine;

public class MenuComingSoon : MonoBehaviour {

	public GameObject normalWorld;
	public GameObject comingSoonWorld;

	void OnFadeIn()
	{
		if (comingSoonWorld) {
			if ( GameSettings.instance.selectedWorld == GameSettings.instance.commingSoonWorld) {
				normalWorld.SetActive(false);
				comingSoonWorld.SetActive(true);
			} else {
				normalWorld.SetActive(true);
				comingSoonWorld.SetActive(false);
			}
		}
	}
}
