/*
 * Runs one settings toggle for sound, music, iCloud or Google Plus. It loads its state from
 * PlayerPrefs under "Enable" plus the type name. When pressed it applies the state through
 * GameSettings or the game services, then saves it back. It shows the state with the on or off
 * icon, or with an animation. While enabled, the iCloud and Google Plus toggles listen for the
 * game services icon event and then reread their state from authentication.
 */
using UnityEngine;

public class MenuOption : MonoBehaviour
{	
	public OptionType type = OptionType.Sound;
	public bool on = false;
	public GameObject iconOn;
	public GameObject iconOff;
	public AnimationClip animOn;
	public AnimationClip animOff;
	public MenuOption connectedOption;
	MenuButton button;

	void Awake() {
		// Both icons' renderers are switched on here; UpdateOption then decides which icon shows,
		// either by activating the icon objects or through the animations.
		iconOn.renderer.enabled = true;
		iconOff.renderer.enabled = true;

		button = gameObject.GetComponent<MenuButton>();

			string prefsString = "Enable" + type.ToString();
			if (PlayerPrefs.HasKey(prefsString)) {
				int result = PlayerPrefs.GetInt(prefsString);

				// Any stored value above zero counts as on. Without a key, the inspector value of
				// on stays.
				on = result > 0;
			}
		UpdateOption();
	}

	void OnEnable() {
		if (type == OptionType.iCloud || type == OptionType.GooglePlus) {
			IDPlayGameServices.ShowGooglePlusIconsEvent += EvShowGooglePlusIcons;
		}
	}
	
	void OnDisable() {
		if (type == OptionType.iCloud || type == OptionType.GooglePlus) {
			IDPlayGameServices.ShowGooglePlusIconsEvent -= EvShowGooglePlusIcons;
		}		
	}

	void EvShowGooglePlusIcons(bool show) {
		CheckOption();
		SaveOption();
		UpdateOption();
	}

	void OnFadeIn() {
		if (type == OptionType.Sound) {
			if (animation.isPlaying) {
				animation.Stop();
			}
			// For sound, any running animation is stopped and the icon alphas are set directly to
			// match the current state.
			if (on && iconOff != null) {
				Color col = iconOff.renderer.material.color;
				col.a = 0f;
				iconOff.renderer.material.color = col;

				col = iconOn.renderer.material.color;
				col.a = 1f;
				iconOn.renderer.material.color = col;
			} else if (!on && iconOn != null) {
				Color col = iconOn.renderer.material.color;
				col.a = 0f;
				iconOn.renderer.material.color = col;

				col = iconOff.renderer.material.color;
				col.a = 1f;
				iconOff.renderer.material.color = col;
			}
		}
		// CheckOption changes nothing for Sound or Music, so for those types this only saves and
		// redraws.
		CheckOption();
		SaveOption();
		UpdateOption();
	}
	
	public void OnPressed() {
		ToggleOption();
	}

	private void SaveOption() {
		string prefsString = "Enable" + type.ToString();
		int result = on ? 1 : 0;
		PlayerPrefs.SetInt(prefsString, result);
	}

	private void CheckOption() {
		switch(type) {
		case OptionType.Sound:
			//nothing to do here
			break;
		case OptionType.GooglePlus:
			// Google Plus counts as on exactly when the services report authentication; iCloud
			// also needs the cloud to be enabled.
			on =  IDPlayGameServices.isAuthenticated;
			break;
		case OptionType.iCloud:
			on = IDPlayGameServices.isAuthenticated && iCloudPrefsWrapper.CloudEnabled;
			break;
		}
	}

	private void ToggleOption() {
		ToggleOption(!on);
	}

	public void ToggleOption(bool turn_on) {
		on = turn_on;
			switch(type) {
			case OptionType.Sound:
				GameSettings.instance.EnableSound(on);
				break;
			case OptionType.Music:
				GameSettings.instance.EnableMusic(on);
				break;
			case OptionType.iCloud:
				// Turning iCloud on is refused when offline or when not logged in to Game Center.
				// In the second case this button is also stored as requestedButton on the services
				// singleton.
				if (on) {
					if (Application.internetReachability == NetworkReachability.NotReachable) {
						on = false;
					}
					if (!GameCenterWrapper.instance.checkGCLogged()) {
						on = false;
						IDPlayGameServices.singleton.requestedButton = button;
					}
				} else {
					if (iCloudPrefsWrapper.CloudEnabled) {
						iCloudPrefsWrapper.Save();
					}
				}
				GameSettings.instance.EnableICloud(on);
				break;
			case OptionType.GooglePlus:
				if (on) {
					if (Application.internetReachability == NetworkReachability.NotReachable) {
						on = false;
					}
					// Reinit runs even when offline, although on has then already been set back to
					// false.
					IDPlayGameServices.singleton.Reinit();
				} else {
					// Turning Google Plus off also turns the connected option off, saves cloud
					// prefs if the cloud is enabled, and then signs out.
					if (connectedOption) {
						connectedOption.ToggleOption(false);
					}

					if (iCloudPrefsWrapper.CloudEnabled) {
						iCloudPrefsWrapper.Save();
					}

					IDPlayGameServices.singleton.signOut();
				}
				break;
			}
			
			SaveOption();
		UpdateOption();
	}

	private void UpdateOption() {
		// With an animation clip, the button is disabled and DelayedActivate turns it back on
		// after 0.5 s. Without a clip, the icon objects are swapped at once.
		float delayTime = 0.5f;
		if (on) {
			if (animOn) {
				animation.Stop();
				animation.clip = animOn;
				animation.Play();
				button.enabled = false;
				Invoke("DelayedActivate", delayTime);
			} else {
				iconOff.active = false;
				iconOn.active = true;
			}
		} else {
			if (animOff) {
				animation.Stop();
				animation.clip = animOff;
				animation.Play();
				button.enabled = false;
				Invoke("DelayedActivate", delayTime);
			} else {
				iconOff.active = true;
				iconOn.active = false;
			}
		}
	}

	private void DelayedActivate() {
		if (button) {
			button.enabled = true;
		}
	}
}
