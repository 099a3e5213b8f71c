/*
 * On fade in, fills the location text with the selected world's full name through a localized
 * format string. It then shows how many more stars that world needs, computed as required minus
 * total, and resets the localized text component.
 */
using UnityEngine;
using System;

public class MenuUnlockWorlds : MonoBehaviour {
	public CustomTextMesh locationName;
	public CustomTextMesh starsRequired;

	private LocalizationTextMesh locLocationName;

	void Awake() {
		locLocationName = locationName.gameObject.GetComponent <LocalizationTextMesh>();
	}

	void OnFadeIn() {
		int world = GameSettings.instance.selectedWorld;

		string stringLocked = LocalizationManager.singleton.GetText("ID_M_003");
		string name = GameSettings.instance.GetFullName(world);
		locationName.text = String.Format(stringLocked, name);
		 
		starsRequired.text = (GameSettings.instance.GetWorldStarsRequired(world) - GameSettings.instance.totalStars).ToString();
		locLocationName.ResetText();
	}
}
