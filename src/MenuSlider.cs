/*
 * Drags the GUI camera across a world select menu and snaps it to slots spaced step apart, from
 * the start position to range further along x. LateUpdate reads drags on this collider and locks
 * each drag to horizontal or vertical once it passes 0.15 units. During the drag it picks the next
 * slot by direction. On release it eases targetPosition to that slot, triggers an edge button on
 * overscroll and highlights the matching dot. The camera then follows targetPosition plus the
 * offset from MenuObject. Worlds are found by their first button's intValue, which is one above
 * the slot index.
 */
using UnityEngine;

public class MenuSlider : MonoBehaviour {	
	public float step;
	public float range;
	public GameObject guiCamera;
	public GameObject arrowRight;
	public GameObject arrowLeft;
	public GuiDot[] dots;
	public MenuWorld[] worldList;

	private bool isSliding;
	private bool grabbed;
	private Vector3 grabPoint;
	private Vector3 startPosition;
	public Vector3 targetPosition;
	private Vector3 endPosition;
	private Vector2 invScreenSize;
	/// <summary>
	/// This is the slot under the camera when the drag began. A drag can move the chosen slot at
	/// most one slot away from it.
	/// </summary>
	private int activeSlot;
	/// <summary>
	/// A value of -1 means no slot is chosen yet.
	/// </summary>
	private int selectedSlot;
	private Vector2 speed;

	Camera raycastCamera;
	private Renderer[] dotRenderers;

	/// <summary>
	/// While this is positive, new grabs and drags are ignored; SetSlot sets it to 0.35 s.
	/// </summary>
	[HideInInspector]
	public float dotTimeout;

	private bool playSlideSfx = false;
	public AudioClip customSlideSfx;

	MenuSlideState slideState;

	[HideInInspector]
	public bool acticated = false;
	public float slidingSpeed = 0.4f;

	MenuObject localMenu;

	void Awake() {
		localMenu = gameObject.GetComponent<MenuObject>();
		slideState = MenuSlideState.None;
		grabbed = false;
		acticated = false;

		isSliding = false;
		startPosition = transform.position;
		// targetPosition inherits this z, but the camera keeps its own z when it is positioned.
		startPosition.z = -5f;
		targetPosition = startPosition;
		endPosition = startPosition;
		endPosition.x += range;
		selectedSlot = -1;

		dotTimeout = 0f;
		raycastCamera = Camera.main;
		invScreenSize = new Vector3(1f/Screen.width, 1f/Screen.height, 1f);

		AudioManager.LoadSFX(ref customSlideSfx);

		playSlideSfx = false;

		// A step below 1 falls back to 10, which also keeps the divisions by step away from zero.
		if (step < 1f) {
			step = 10f;
		}
	}

	public MenuButton activateLeft;
	public MenuButton activateRight;
	public MenuButton activateUp;
	public MenuButton activateDown;

	public void ActivateSlide(bool enable) {
		acticated = enable;
	}

	void LateUpdate () {
		// Release is handled before the activation check, so the grab ends and a queued slide
		// sound plays even when sliding is off.
		if (Input.GetMouseButtonUp(0)) {
			grabbed = false;

			if (playSlideSfx) {
				playSlideSfx = false;
				AudioSource.PlayClipAtPoint(customSlideSfx, Vector3.zero);
			}
		}

		if (acticated == false)
			return;
		if (guiCamera == null) {
			return;
		}

		if (dotTimeout > 0f) {
			dotTimeout -= Time.deltaTime;
		}

		if (MenuManager.instance.IsInputEnabled() && !MenuScroll.scroll && !CameraPivotMove.isZooming) {
			RaycastHit hit = new RaycastHit();
			if (dotTimeout <= 0f && Input.GetMouseButtonDown(0)) {
				if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f)) {
					grabPoint = hit.point;
					// The slot is taken from the camera x minus the menu offset, relative to the
					// start. For example, with step 10, a camera 23 units past the start gives
					// 2.3, which rounds to slot 2.
					activeSlot = Mathf.RoundToInt((guiCamera.transform.position.x - localMenu.GetOffset().x - startPosition.x)/step);

					speed = Vector2.zero;
					grabbed = true;
				}
			}

			if (dotTimeout <= 0f && grabbed && Input.GetMouseButton(0)) {
				if (collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f)) {
					Vector3 passPos = hit.point;
					speed = passPos - grabPoint;

					if (slideState == MenuSlideState.None) {
						// The axis is chosen once per drag by the larger component. It is kept
						// until the release path resets slideState to None.
						if (Mathf.Abs(speed.x) > Mathf.Abs(speed.y)) {
							if (Mathf.Abs(speed.x) > 0.15f) {
								slideState = MenuSlideState.Horizontal;
							}
						} else {
							if (Mathf.Abs(speed.y) > 0.15f) {
								slideState = MenuSlideState.Vertical;
							}
						}
					}

					isSliding = true;
					Vector3 newPosition = guiCamera.transform.position - localMenu.GetOffset();
					if (slideState == MenuSlideState.Horizontal) {
						newPosition.x -= speed.x;
						// Beyond either end the position moves only half way past the limit. For
						// example, with start 0 and range 30, a raw x of 34 becomes 32.
						if (newPosition.x < startPosition.x) {
							newPosition.x = (newPosition.x + startPosition.x)*0.5f;
						} else if (newPosition.x > (startPosition.x + range)) {
							newPosition.x = (newPosition.x + startPosition.x + range)*0.5f;
						}
					} else if (slideState == MenuSlideState.Vertical) {
						newPosition.y -= speed.y;
						// Vertical drags are always pulled half way back toward the start y.
						newPosition.y = (newPosition.y + startPosition.y)*0.5f;
					}
					targetPosition = newPosition;
				}
			} else {
				isSliding = false;
			}
		}

		float positionOnSlotX = targetPosition.x;
		float positionOnSlotY = targetPosition.y;

		// Only a horizontal drag faster than 0.2 picks a slot. Positive speed.x takes the ceiling
		// minus one, and negative speed.x takes the floor plus one, clamped to within one of
		// activeSlot. For example, with step 10 and x 14, positive speed gives 2−1=1 and negative
		// speed gives 1+1=2.
		if (slideState == MenuSlideState.Horizontal && isSliding && Mathf.Abs(speed.x) > 0.2f) {
			float selectedSlotMath = Mathf.Round((positionOnSlotX-startPosition.x)/step);
			if (speed.x > 0f) {
				selectedSlotMath = Mathf.Ceil ((positionOnSlotX-startPosition.x)/step);
				selectedSlotMath--;
			} else {
				selectedSlotMath = Mathf.Floor ((positionOnSlotX-startPosition.x)/step);
				selectedSlotMath++;
			}
			selectedSlotMath = Mathf.Clamp(selectedSlotMath, activeSlot-1, activeSlot+1);
			
			int slot = Mathf.RoundToInt(selectedSlotMath);
			if (selectedSlot != slot) {
				// On the world select menu, a new slot sets the light from its world and sets
				// activateUp to that world's first button if it is unlocked. The slide sound is
				// queued only for slots that have a dot.
				if (MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) {
					MenuWorld world = GetWorld(slot+1);

					activateUp = null;
					activateDown = null;

					if (world != null) {
						MenuLight.instance.SetupLight(world.lightColor, world.lightIntensity, world.lightRange);					
						if (!world.buttons[0].locked) {
							activateUp = world.buttons[0];
						}
					} else {
						ShowUnlockAll(false);
					}

					if (slot >= 0 && slot < dots.Length) {
						playSlideSfx = true;
					}
				}			
				selectedSlot = slot;
			}
		}

		if (!isSliding) {
			Vector3 camPosition = guiCamera.transform.position - localMenu.GetOffset();
			if (slideState == MenuSlideState.Horizontal) {
				// When released more than 0.5 past an end, the matching edge button is passed to
				// MenuManager. Vertically, endPosition.y equals startPosition.y.
				if (camPosition.x < startPosition.x - 0.5f) {
					ActivateButton(activateLeft);
				} else if (camPosition.x > endPosition.x + 0.5f) {
					ActivateButton(activateRight);
				}
			} else if (slideState  == MenuSlideState.Vertical) {
				if (camPosition.y < startPosition.y - 0.5f) {
					ActivateButton(activateDown);
				} else if (camPosition.y > endPosition.y + 0.5f) {
					ActivateButton(activateUp);
				}
			}

			// The release target is the chosen slot's x clamped to the range; y always returns to
			// the start.
			positionOnSlotX = startPosition.x + selectedSlot * step;
			positionOnSlotX = Mathf.Clamp(positionOnSlotX, startPosition.x, endPosition.x);
	
			// SmoothDamp here updates speed.x, and targetPosition is then advanced by that
			// velocity times deltaTime; y below works the same way.
			Mathf.SmoothDamp(targetPosition.x, positionOnSlotX, ref speed.x, slidingSpeed);
			targetPosition.x = targetPosition.x + speed.x*Time.deltaTime;
			

			positionOnSlotY = startPosition.y;
			positionOnSlotY = Mathf.Clamp(positionOnSlotY, startPosition.y, endPosition.y);
			
			Mathf.SmoothDamp(targetPosition.y, positionOnSlotY, ref speed.y, slidingSpeed);
			targetPosition.y = targetPosition.y + speed.y*Time.deltaTime;

			int selectedDot = -1;
			// A dot lights only once the position is within 0.2 of the slot, with the slot clamped
			// to the dot count. Every other dot is cleared.
			if (Mathf.Abs(positionOnSlotX-targetPosition.x) <= 0.2f && dots.Length > 0 && selectedSlot >= 0) {
				selectedDot = Mathf.Clamp(selectedSlot, 0, dots.Length-1);
				dots[selectedDot].Select(true);
			}

			for (int i = 0; i < dots.Length; i++) {
				if (selectedDot != i) {
					dots[i].Select(false);
				}
			}
			slideState = MenuSlideState.None;
		}

		if (localMenu != null) {
			Vector3 offset = localMenu.GetOffset();
			// If any component is NaN, the camera keeps its last position.
			if (!float.IsNaN(targetPosition.x) && !float.IsNaN(targetPosition.y) && !float.IsNaN(targetPosition.z)) {
				Vector3 newPosition = targetPosition + offset;
				newPosition.z = guiCamera.transform.position.z;
				guiCamera.transform.position = newPosition;
			}
		}
	}

	private void ActivateButton(MenuButton button) {
		if (button != null) {
			MenuManager.instance.HandleButton(button, 0f, false);
		}
	}

	public Vector3 GetTargetPosition() {
		return GetTargetPosition(true);
	}

	public Vector3 GetTargetPosition(bool move_camera) {
		Vector3 position = targetPosition;
		// GetSlotPosition also updates selectedSlot, the light and activateUp, so this is more
		// than a read.
		position.x = startPosition.x + GetSlotPosition(move_camera)*step;
		position.y = startPosition.y;
		return position;
	}

	public void ResetPosition() {
		startPosition = transform.position;
		targetPosition = startPosition;
		endPosition = startPosition;
		endPosition.x += range;
	}

	public MenuBack homeIcon;

	void OnFadeIn() {
		playSlideSfx = false;

		foreach (GuiDot dot in dots) {
			dot.Reset();
		}

		// The home icon shows unless the menu being opened is the main menu.
		if (homeIcon && MenuManager.instance.targetMenu && MenuManager.instance.targetMenu.menuType != MenuType.Main) {
			homeIcon.Show(true);
		}

		// UnlockWorld above zero plays an unlock after a delay (with an endless unlock pending,
		// MenuUnlockEndless plays it after the endless plate); below zero plays the all worlds
		// sequence once and clears the flag.
		int worldUnlocked = PlayerPrefs.GetInt("UnlockWorld", 0);
		int endlessUnlocked = PlayerPrefs.GetInt("UnlockEndless", 0);
		if (worldList.Length > 0) {
			if (worldUnlocked > 0) {
				if (endlessUnlocked <= 0) {
					Invoke("DelayedUnlock", 2f);
				}
			} else if (worldUnlocked < 0) {
				Invoke("DelayedUnlockWorlds", 0f);
				PlayerPrefs.SetInt("UnlockWorld", 0);
			}
		}

		// This recomputes the selected world's slot and moves targetPosition there; the returned
		// position is discarded.
		if (MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) {
			GetTargetPosition(true);
		}
	}

	void OnFadeOut() {
		ActivateSlide(false);
		selectedSlot = -1;
		// Clears the chosen slot and aligns targetPosition.x with the camera, so a later
		// activation starts from the camera's current place.
		targetPosition.x = guiCamera.transform.position.x;
	}

	private int GetSlotPosition(bool move_camera) {		
		int selected_slot = 0;
		// selectedWorld counts from zero while intValue counts from one, hence the +1. A world not
		// in the list leaves slot 0.
		int world_to_activate = GameSettings.instance.selectedWorld+1;

		for (int i = 0; i < worldList.Length; i++) {
			if (worldList[i].buttons[0].intValue == world_to_activate) {
				selected_slot = i;
				break;
			}
		}

		// When the camera is not moved and the search yields slot 0 for a world above 1 on the
		// world select menu, the returned slot becomes the world number itself and selectedSlot is
		// left unchanged.
		if (!move_camera && world_to_activate > 1) {
			if (selected_slot == 0 && MenuManager.instance.currentMenu.menuType == MenuType.SelectWorld) {
				selected_slot = world_to_activate;
			} else {
				selectedSlot = selected_slot;
			}
		} else {
			selectedSlot = selected_slot;
		}

		MenuWorld world = GetWorld(Mathf.RoundToInt(selected_slot)+1);
		if (world != null) {
			if (!world.buttons[0].locked) {
				activateUp = world.buttons[0];
			}

			MenuLight.instance.SetupLight(world.lightColor, world.lightIntensity, world.lightRange);
		} else {
			ShowUnlockAll(false);
		}

		if (move_camera) {
			// Only with move_camera does targetPosition go straight to the slot; the camera
			// follows in the next LateUpdate.
			targetPosition.x = startPosition.x + selected_slot * step;
			targetPosition.y = startPosition.y;
		}

		return selected_slot;
	}

	public void SetSlot(int slot) {
		// Choosing a slot directly blocks drag input for 0.35 s, queues the slide sound for the
		// next release and clears every dot. LateUpdate then eases to the slot while not sliding.
		if (selectedSlot == slot)
			return;

		selectedSlot = slot;
		dotTimeout = 0.35f;

		playSlideSfx = true;

		foreach (GuiDot dot in dots) {
			dot.Select(false);
		}

		MenuWorld world = GetWorld(Mathf.RoundToInt(slot)+1);

		activateUp = null;
		activateDown = null;

		if (world != null) {
			if (!world.buttons[0].locked) {
				activateUp = world.buttons[0];
			}
		} else {
			ShowUnlockAll(false);
		}
	}

	private void ShowUnlockAll(bool show) {

	}

	private MenuWorld GetWorld(int slot) {
		// Returns null when no world's first button has that value.
		MenuWorld result = null;
		foreach (MenuWorld world in worldList) {
			if (world.buttons[0].intValue == slot) {
				result = world;
				break;
			}
		}

		return result;
	}

	private void DelayedUnlock() {
		MenuManager.instance.UnlockWorld();
	}

	private void DelayedUnlockWorlds() {
		MenuManager.instance.UnlockAllSequence();
	}
}
