/*
 * Describes one menu screen. On Awake it records its start position, gathers its MenuLevel
 * children when it is a level select, and picks up a MenuSlider on the same object. On fade in it
 * quickly hides the GuiPause of each object in hideMenus, and on fade out it shows them again.
 * GetTargetPosition and GetOffset give where the camera should go, with the offset blended by
 * screen aspect.
 */
using UnityEngine;

public class MenuObject : MonoBehaviour
{
	public bool disableOnAwake = true;
	public MenuType menuType;
	public Vector3 offset = Vector3.zero;
	public Vector3 offsetWideScreen;
	public Vector3 rotation;
	public GameObject previousMenu;
	public MenuButton backButton;
	public bool showStars;
	public GameObject[] hideMenus;
	public GameObject[] pivots;

	public Color lightColor;
	public float lightIntensity;
	public float lightRange;
	public Vector3 lightOffset;
	public Vector3 lightOffsetSelection;
	public bool ignoreLightSetup;

	[HideInInspector]
	public MenuSlider slider;
	private MenuLevel[] levels;

	[HideInInspector]
	public Vector3 startPosition;

	void Awake() {
		startPosition = transform.position;

		if (menuType == MenuType.SelectLevel) {
			levels = gameObject.GetComponentsInChildren<MenuLevel>();
		}

		slider = gameObject.GetComponent<MenuSlider>();
	}

	void OnFadeIn() {
		foreach (GameObject menu in hideMenus) {
			GuiPause guiPause = menu.GetComponent<GuiPause>();

			if (guiPause) {
				guiPause.HideQuick();
			}
		}
	}

	void OnFadeOut() {
		foreach (GameObject menu in hideMenus) {
			GuiPause guiPause = menu.GetComponent<GuiPause>();

			if (guiPause) {
				guiPause.ShowQuick();
			}
		}
	}

	public void ShowPlates(bool show) {
		foreach (GameObject pivot in pivots) {
			if (pivot) {
				if (!pivot.activeSelf) {
					pivot.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Only a world select menu takes its position from the slider. Any other menu that has a
	/// slider resets the slider to the current transform and keeps its own position.
	/// </summary>
	public Vector3 GetTargetPosition() {
		Vector3 targetPosition = transform.position;

		if (slider != null) {
			if (menuType == MenuType.SelectWorld) {
				targetPosition = slider.GetTargetPosition();
			} else {
				slider.ResetPosition();
			}
		}
		return targetPosition;
	}

	public Vector3 GetOffset() {
		// This is height over width. A ratio of 1.333 gives the plain offset and 1.778 gives
		// offsetWideScreen; 1.555 lands about half way (0.222/0.445 ≈ 0.5). Ratios outside that
		// range are clamped to the nearer end.
		float aspectRatio = (float)Screen.height/(float)Screen.width;
		float d = Mathf.InverseLerp(1.333f, 1.778f, aspectRatio);

		return Vector3.Lerp(offset, offsetWideScreen, d);
	}

	[ContextMenu("DefaultRotation")]
	void DefaultRotation() {
		rotation = Camera.main.transform.rotation.eulerAngles;
	}
}
