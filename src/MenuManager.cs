/*
 * Runs the menu scene and the in-game GUI from one component, with one live instance reachable
 * through a static field. Each frame, Update raycasts the pointer to find a MenuButton, and
 * HandleButton passes each press to a handler picked by the current menu's type. Menu changes set
 * targetMenu and finish in OnFadeOutEnd, which makes it current and turns input back on. In the
 * menu scene that happens when the camera move ends; in-game it happens through an immediate call
 * or a timed camera spring. Leaving a level or the menu fades to black, and the fade callback
 * loads the target scene through a loading scene. Static fields such as finishedWorld and
 * quitPressed carry state from the game scene back into the menu's Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// PlayMusic and PauseMusic drive the attached audio source, so the attribute keeps it present.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Set through SetMultiplier and shown by DelayedLoadNextLevel only in classic mode and only
	/// when above 1; Awake resets it to 1.
	/// </summary>
	private int scoreMultiplier = 1;

	public GameObject guiCamera;
	public MenuObject currentMenu;
	public MenuObject mainMenu;
	public MenuButton buyFullButton;
	public MenuButton resetButton;
	public IDNews newsPage;
	public CameraFX cameraFX;
	public MenuObject worldSelector;
	public MenuObject levelSelector;
	public MenuObject unlockWorlds;
	/// <summary>
	/// Start hides every entry here, and DisableNotifyButton hides them again.
	/// </summary>
	public GameObject[] notificationsButtons;
	public CustomTextMesh collectedStars;
	public Light mainLight;
	public TouchFX touchFX;
	public CustomTextMesh scoreText;
	public CustomTextMesh scoreTextGlow;
	public GameObject scoreToBeatPivot;
	public CustomTextMesh scoreToBeatNick;
	public CustomTextMesh scoreToBeatValue;
	public CustomTextMesh scoreMyBest;
	/// <summary>
	/// Looked up once in Awake and may stay null; the score-to-beat code checks it before use.
	/// </summary>
	LocalizationTextMesh scoreToBeatNickLocText;
	[HideInInspector]
	public string scoreToBeatPlayerId;
	public TextMesh scoreMultiplierText;
	public Renderer scoreToBeatAvatar;
	public Texture2D scoreToBeatDefaultTexture;
	public MenuObject ballSelector;
	public MenuObject congratulationsMenu;
	/// <summary>
	/// Length of the in-game camera spring. springAnimTimer starts from this value and counts down
	/// to zero.
	/// </summary>
	public float cameraSpringAnimTime = 1.0f;
	public GameObject settingsPrefab;
	public GameObject menuShadowProjector;
	public GameObject credits;
	public GameObject newRecord;
	public GameObject unlockAll;
	public GameObject unlockEndless;
	public GameObject removeAdsButton;
	/// <summary>
	/// Default delay passed from touch input into HandleButton. It becomes currentPressedDelay,
	/// which later sets the camera-move delay and the wait before LoadLevelC.
	/// </summary>
	public float pressedDelay = 0.2f;
	public float pressAnimSpeed = 0.2f;
	public float releaseAnimSpeed = 0.05f;
	public float pressAnimDepth = 0.25f;
    public Rigidbody logoPlate;
    public AudioClip pressedSfx;
    public AudioClip lockedSfx;
    public AudioClip swapScreenSfx;
	/// <summary>
	/// Last delay given to the three-argument HandleButton; SwitchToMenu and the level-launch
	/// Invoke calls read it.
	/// </summary>
	float currentPressedDelay;
	/// <summary>
	/// Stays above zero while the in-game spring runs; Update counts it down and SwitchToMenu sets
	/// or zeroes it.
	/// </summary>
	float springAnimTimer;
    /// <summary>
    /// Object that receives "Detach" after a challenge is sent; kept so the alert's Send branch can
    /// message it again.
    /// </summary>
    GameObject detachObject;

	public Color whiteFontsColor;
	public Material[] whiteFonts;
	public Color redFontsColor;
	public Material[] redFonts;

    /// <summary>
    /// Button under the pointer at press-down; a release only fires a Released-type button if it is
    /// this same one.
    /// </summary>
    MenuButton buttonPressed;
    /// <summary>
    /// A deferred button and its pressed flag, stored together because the parameterless
    /// HandleButton run by Invoke takes no arguments; only one can wait at a time.
    /// </summary>
    MenuButton delayedButton;
    bool delayedButtonPressed;
    /// <summary>
    /// Pointer position at press-down; the release check measures the drag distance from here.
    /// </summary>
    Vector2 grabPosition;
	bool grabbed;
	/// <summary>
	/// While true, Update ignores all input and OnFadeOutEnd leaves input off. FinishWorld and
	/// UnlockSequenceFinish clear it.
	/// </summary>
	bool unlockSequence = false;
	public AnimationCurve cameraSpringAnim;
	[HideInInspector]
	public MenuObject targetMenu;
	/// <summary>
	/// Master input flag, written only through EnableInput; IsInputEnabled also checks
	/// unlockSequence.
	/// </summary>
	bool handleButtons = false;

	Camera raycastCamera;
	CameraAnimator cameraAnimator;
    GuiTogglePlate starsToggle;
    TouchFX localTouchFX;
    MenuWorld[] menuWorlds;
    /// <summary>
    /// Static, so it reflects the scene loaded last. Awake sets it from the scene name, and it
    /// decides the raycast camera and where event hooks are attached.
    /// </summary>
    public static bool isGame = false;

    /// <summary>
    /// Set by DelayedBack and acted on by the next Update frame that passes the input checks.
    /// </summary>
    bool delayedBack = false;

	public static MenuManager instance;
    /// <summary>
    /// Bit masks built in Awake for the raycast layers.
    /// </summary>
    int layerGUI, layerPlates, layerChains;
    /// <summary>
    /// Static so it lasts across scene loads. DelayedLoadMenu sets it, the menu's Start reads it to
    /// skip the unlock branch and then clears it.
    /// </summary>
    static bool quitPressed = false;
    /// <summary>
    /// Static; -1 means none. When the last level of a world is finished it holds that world's
    /// index plus one, for the menu's Start and FinishWorld.
    /// </summary>
    public static int finishedWorld = -1;
    /// <summary>
    /// Set for a classic next-level; the next SwitchToMenu(MenuObject) zeroes the spring timer and
    /// clears the flag, so only one switch is affected.
    /// </summary>
    public static bool freezedIngameGui = false;
    /// <summary>
    /// Set when a full-version purchase request is sent.
    /// </summary>
    public static bool buyPressed = false;

    static bool chartboostDisplayed = false;

    /// <summary>
    /// Run by the unlocked menu's Back button after its fade; ShowBuyFull and ShowCongratulations
    /// set it.
    /// </summary>
    Callback delayedCongratulationsFinish;

    void Awake()
	{
		// Set first so other components can reach this manager as soon as the object wakes.
		instance = this;

		if( worldSelector != null ) {
			// Collected once here; GetWorldUnlocked searches this array.
			menuWorlds = worldSelector.gameObject.GetComponentsInChildren<MenuWorld>();
		}

		currentPressedDelay = pressedDelay;
        layerGUI = 1 << LayerMask.NameToLayer("GUI");
        layerPlates = 1 << LayerMask.NameToLayer("Plates");
		layerChains = 1 << LayerMask.NameToLayer("Chain");

		// A scene whose name contains "Menu" runs menu mode and raycasts through Camera.main; any
		// other scene is a game scene and uses the GUI camera.
		if( !Application.loadedLevelName.Contains("Menu") ) {
			raycastCamera = guiCamera.camera;
			isGame = true;
		} else {
			raycastCamera = Camera.main;
			isGame = false;
		}

		springAnimTimer = 0.0f;
		grabbed = false;
		unlockSequence = false;
		scoreToBeatPlayerId = string.Empty;
        // Passed by reference, so each field ends up holding whatever clip AudioManager.LoadSFX
        // leaves in it.
        AudioManager.LoadSFX(ref pressedSfx);
        AudioManager.LoadSFX(ref lockedSfx);
        AudioManager.LoadSFX(ref swapScreenSfx);

		if( scoreToBeatNick != null ) {
			scoreToBeatNickLocText = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();
		}

		if( scoreMultiplierText ) {
			scoreMultiplierText.gameObject.SetActive(false);
		}
		scoreMultiplier = 1;
	}

	void Start()
	{
		// Menu mode attaches its event hooks here and detaches them in OnDestroy; game mode uses
		// OnEnable and OnDisable instead.
		if( !isGame ) {
			Enabled();
			SetAmbientColor(RenderSettings.ambientLight);

			if (unlockAll != null) {
				MenuButton button = unlockAll.GetComponent<MenuButton>();
				// With activateMenu null, HandleButton does not switch menus for this button;
				// HandleWorldSelector places the unlock-worlds menu itself.
				button.activateMenu = null;
			}
		}

		if( scoreToBeatValue != null ) {
			scoreToBeatValue.text = string.Empty;
		}
		if( scoreToBeatNick != null ) {
			scoreToBeatNick.text = string.Empty;
		}

        // Creates the touch particle effect if none exists yet.
        RecreateFX();

		if( guiCamera ) {
			cameraAnimator = guiCamera.gameObject.GetComponent<CameraAnimator>();
		}

		// Input stays off until OnFadeOutEnd runs, through StartMenu or the end of a camera move.
		EnableInput(false);

		GameObject go = GameObject.FindGameObjectWithTag("cameraFX");
		if( go ) {
			cameraFX = go.GetComponent<CameraFX>();
		}

		// A one-shot flag: read, then cleared at once, so only the first menu start after it was
		// set counts as coming from the title screen.
		bool startFromIntro = PlayerPrefs.GetInt("TitleScreen", 0) == 0 ? false : true;
		PlayerPrefs.SetInt("TitleScreen", 0);

		// With a selected world at or past commingSoonWorld and a level above 0, quitPressed is
		// forced on, which sends the branch below to the level-selector return instead of an
		// unlock.
		if( GameSettings.instance.selectedWorld >= GameSettings.instance.commingSoonWorld && GameSettings.instance.selectedLevel > 0 ) {
			quitPressed = true;
		}

		// A return to the menu with a world selected chooses the menu to land on; a start from the
		// title screen, or game mode, takes the else branch.
		if( !startFromIntro && !isGame && GameSettings.instance.selectedWorld >= 0 ) {
			// A pending unlock stored as a one-based world number; 0 means none.
			int unlock = PlayerPrefs.GetInt("UnlockWorld", 0);
			if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
				// Classic mode lands on the world selector. The camera is first placed at the
				// menu's x and y, keeping its own z, and then MoveCamera is started toward the
				// menu's target position.
				currentMenu = targetMenu = worldSelector;
				Vector3 pos = worldSelector.transform.position;
				pos.z = guiCamera.transform.position.z;
				guiCamera.transform.position = pos;
				cameraAnimator.MoveCamera(worldSelector.GetTargetPosition(), worldSelector.GetOffset(), worldSelector.rotation);
				worldSelector.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
			} else {
				// Normal mode with a pending world unlock or a just-finished world, unless the
				// player quit, shows the world selector with the unlock sequence running and input
				// blocked.
				if( ( unlock > 0 || finishedWorld > 0 ) && !quitPressed ) {
					EnableInput(false);
					UnlockSequence(true);
					currentMenu = targetMenu = worldSelector;
					Vector3 pos = worldSelector.transform.position;
					pos.z = guiCamera.transform.position.z;
					guiCamera.transform.position = pos;
					cameraAnimator.MoveCamera( worldSelector.GetTargetPosition(), worldSelector.GetOffset(), worldSelector.rotation );
					worldSelector.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
					// With no world unlock pending, the finished-world path runs. A pending
					// endless unlock is shown through MenuUnlockEndless with finishWorld set;
					// otherwise FinishWorld runs after 1.5 seconds and moves the slider to the
					// next world.
					if( unlock <= 0 ) {
						int unlockEnd = PlayerPrefs.GetInt("UnlockEndless", 0);
						if( unlockEnd > 0 ) {
							MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();
							mue.finishWorld = true;
						} else {
							Invoke("FinishWorld", 1.5f);
						}
					}
				} else { 
					// Otherwise the level selector is placed 15 units above the world selector's
					// target position, keeping its own z. For example, a target of (10, 0, 5) with
					// a level selector at z -2 gives (10, 15, -2). It is deactivated during the
					// move and activated again afterward.
					MenuLevel.delay = 0.2f;
					Vector3 offset = new Vector3(0, 15, 0);
					levelSelector.gameObject.SetActive(false);
					Vector3 pos = worldSelector.GetTargetPosition() + offset;
					pos.z = levelSelector.transform.position.z;
					levelSelector.transform.position = pos;
					levelSelector.gameObject.SetActive(true);
					currentMenu = targetMenu = levelSelector;
					pos = levelSelector.transform.position;
					pos.z = guiCamera.transform.position.z;
					guiCamera.transform.position = pos;
					cameraAnimator.MoveCamera( levelSelector.GetTargetPosition(), levelSelector.GetOffset(), levelSelector.rotation );
					levelSelector.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
				}
			}
		} else {
			// With no return path, the current menu stays as the target, and in menu mode the
			// camera moves to it.
			targetMenu = currentMenu;
			if( !isGame && targetMenu != null ) {
				cameraAnimator.MoveCamera( targetMenu.GetTargetPosition(), targetMenu.GetOffset(), targetMenu.rotation );
			}
		}

		// Cleared after use, so only the one menu start following a quit skips the unlock branch.
		quitPressed = false;

		Vector3 targetPosition = targetMenu.GetTargetPosition();

		// Without a Loader, the menu starts at once. Otherwise the Loader calls StartMenu once it
		// has loaded.
		if( !Loader.instance ) {
			StartMenu();
		}

		if( isGame ) {
			// Game mode fills the score and score-to-beat labels once at start.
			UpdateScores();
		} else {
			if( !GameSettings.fullVersion ) {
				// In the free version, Unlock All appears once unlockedWorld is 3 or more. Below
				// that its collider and renderer are turned off and the object is hidden.
				if( GameSettings.instance.unlockedWorld > 2 ) {
					ShowUnlockAll(true);
				} else {
					if( unlockAll.collider ) {
						unlockAll.collider.enabled = false;
					}
					if( unlockAll.renderer ) {
						unlockAll.renderer.enabled = false;
					}
					ShowUnlockAll(false);
				}
			} else {
				if( removeAdsButton ) {
					removeAdsButton.SetActive(false);
				}
			}
		}

		// The flag is fixed at false, so this loop hides every notifications button that is set.
		bool display_notifications_button = false;
		foreach( GameObject button in notificationsButtons ) {
			if( button ) {
				button.SetActive(display_notifications_button);
			}
		}
	}

	/// <summary>
	/// Subscribes the score-to-beat handler only in classic game mode, the no-ads handler only in
	/// menu mode, and the alert handler in both. Disabled uses the same conditions, so isGame and
	/// gameMode must match between the two calls for each subscription to be removed.
	/// </summary>
	void Enabled()
	{
		if( isGame && GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			GameCenterWrapper.EventUpdateScoreToBeat += EvUpdateScoreToBeat;
		}
		if( !isGame ) {
			IDGoogleIABEventListener.noAdsPurchasedEvent += EvNoAdsPurchased;
		}
		EtceteraAndroidManager.alertButtonClickedEvent += EvAlertButtonClicked;
	}

	void Disabled()
	{
		if( isGame && GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			GameCenterWrapper.EventUpdateScoreToBeat -= EvUpdateScoreToBeat;
		}
		if( !isGame ) {
			IDGoogleIABEventListener.noAdsPurchasedEvent -= EvNoAdsPurchased;
		}
		EtceteraAndroidManager.alertButtonClickedEvent -= EvAlertButtonClicked;

		// Also clears the static instance, cancels every pending Invoke on this component
		// (HandleButton, LoadLevelC, FinishWorld, SkipLevel), and forces a garbage collection.
		instance = null;
		CancelInvoke();
		System.GC.Collect();
	}

	/// <summary>
	/// In game scenes the hooks follow the component's enabled state; Awake has already set isGame
	/// by the time this runs.
	/// </summary>
	void OnEnable()
	{
		if( isGame ) {
			Enabled();
		}
	}

	void OnDisable()
	{
		if( isGame ) {
			Disabled();
		}
	}

	void OnDestroy()
	{
		if( !isGame ) {
			Disabled();
		}
		// The true argument includes inactive children, so every CustomPlane below this object is
		// cleaned up, whether shown or not.
		CustomPlane[] planes = gameObject.GetComponentsInChildren<CustomPlane>(true);
		foreach( CustomPlane plane in planes ) {
			plane.Cleanup();
		}
	}

	void Update () {
        bool emitFX = false;
		// The ratio is taken before the decrement and runs from 1 down to 0, and the camera's
		// local y is set to the curve at (1 - ratio) times 2. With cameraSpringAnimTime 1 and the
		// timer at 0.5, the curve is read at 0.5. The menu swap fires once the timer drops to 0.8
		// or less, which is 0.2 seconds in with the default length. After that targetMenu is null,
		// so it cannot fire again.
		if( isGame && springAnimTimer > 0.0f ) {
			float ratio = Mathf.Clamp01(springAnimTimer / cameraSpringAnimTime);
			springAnimTimer -= Time.deltaTime;
			if( targetMenu != null && springAnimTimer <= 0.8f ) {
				OnFadeOutEnd();
			}
			Vector3 campos = guiCamera.transform.localPosition;
			campos.y = cameraSpringAnim.Evaluate(1.0f - ratio) * 2.0f;
			guiCamera.transform.localPosition = campos;
		}

		// Input is handled only with fewer than two touches, so pinches are ignored. It also
		// requires input to be on, no unlock sequence, and no zoom in progress.
		if( Input.touches.Length < 2 && handleButtons && !unlockSequence && !CameraPivotMove.isZooming ) {
			MenuButton currentOver = null;
			// On press-down, an unlocked Pressed-type button fires at once. The early return also
			// skips the rest of the frame, including the particle emit call.
			if( Input.GetMouseButtonDown(0) ) {
				buttonPressed = GetButtonTouched();
				grabPosition = GetTouchPosition();
				grabbed = true;
				if( buttonPressed != null ) {
					if( !buttonPressed.locked && buttonPressed.handleTouch == HandleTouch.Pressed ) {
						HandleButton(buttonPressed, pressedDelay, true);
						return;
					}
				}
			}
			
			// While held (left after a press-down, or right at any time), menu mode plays the push
			// animation on the button under the pointer. A raycast against plates and chains then
			// pushes any rigidbody hit with a random force scaled by frame time, and moves the
			// touch effect to the hit point.
			if( ( grabbed && Input.GetMouseButton(0) ) || Input.GetMouseButton(1) ) {
				if( !isGame ) {
					currentOver = GetButtonTouched();
					if( currentOver && !currentOver.ignorePressAnim ) {
						currentOver.Push();
					}
				}
                RaycastHit hit;
                if( Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200, layerPlates|layerChains ) ) {
					if( hit.rigidbody ) {
                        hit.rigidbody.AddForceAtPosition(Vector3.forward*Random.Range(0.0f, 3000.0f)*Time.deltaTime, hit.point);
					}
                    // Puts the effect one unit from the surface toward the camera; a hit at
                    // (0,0,10) with the camera at the origin gives (0,0,9).
                    Vector3 spos = hit.point + (guiCamera.transform.position - hit.point).normalized;
					if( !localTouchFX ) {
						RecreateFX();
					}
					localTouchFX.transform.position = spos;
					localTouchFX.transform.rotation = Quaternion.LookRotation(hit.normal);
                    emitFX = true;
				}
			}
			// On the press frame only, a fixed extra push of 300 along the forward axis is applied
			// on top of the held-force push.
			if( Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ) {
				RaycastHit hit;
				if( Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200, layerPlates|layerChains ) ) {
					if( hit.rigidbody ) {
						hit.rigidbody.AddForceAtPosition(Vector3.forward*300.0f, hit.point);
					}
				}
			}

			// On release, a Released-type button fires only if it is the button pressed and the
			// pointer moved less than 50 pixels; a press at (100,100) and release at (130,140) is
			// exactly 50 and does nothing. A ReleasedSpecial button fires whenever the pointer is
			// released over it, and a locked button plays the locked sound instead.
			if( grabbed && Input.GetMouseButtonUp(0) ) {
				currentOver = GetButtonTouched();
				grabbed = false;
				float dist = Vector2.Distance(grabPosition, GetTouchPosition());
				if( currentOver != null && ( 
					( currentOver == buttonPressed && currentOver.handleTouch == HandleTouch.Released && dist < 50.0f )
				    || currentOver.handleTouch == HandleTouch.ReleasedSpecial
				) ) {
					if( currentOver.locked ) {
						AudioSource.PlayClipAtPoint(lockedSfx, Vector3.zero);
					} else {
						HandleButton(currentOver, pressedDelay, true);
					}
				}
			}
			// Back actions run only when no button is under the pointer this frame. A pending
			// delayedBack unpauses the game and returns from the ball selector; otherwise Escape
			// presses the current menu's back button with no delay.
			if( !currentOver ) {
				if( delayedBack ) {
					if( GameStatusSingleplayer.instance.IsPaused() ) {
						GameStatusSingleplayer.instance.Pause(false);
						CameraControl.instance.StartBlur(-2.5f);
					}
					SwitchToMenu(ballSelector.previousMenu.GetComponent<MenuObject>());
				} else if( Input.GetKeyUp(KeyCode.Escape) ) {
                    if (currentMenu && currentMenu.backButton) {
						HandleButton(currentMenu.backButton, 0.0f, true);
					}
				}
			}
			// Cleared on every frame that passes the input checks. A request made while input is
			// off waits for such a frame, and a request made while a button is under the pointer
			// is dropped.
			delayedBack = false;
		}
		if( localTouchFX ) {
			// Called every frame, so emission stops on any frame without a plate or chain hit.
			localTouchFX.Emit(emitFX);
		}
	}

	/// <summary>
	/// Called by Start when there is no Loader, or by the Loader once it has loaded. OnFadeOutEnd
	/// settles the starting menu and turns input on.
	/// </summary>
	public void StartMenu()
	{
		OnFadeOutEnd();

		if( logoPlate ) {
			// The trigger flag is set before the plate becomes non-kinematic and cleared after,
			// which hands the logo plate over to physics.
			logoPlate.collider.isTrigger = true;
			logoPlate.isKinematic = false;
			logoPlate.collider.isTrigger = false;
		}

		// The buy-full button appears only in the free version, with an ad manager that allows ads
		// and no ad loaded yet.
		if( !GameSettings.fullVersion && buyFullButton != null && ReklamyManaga.instance && ReklamyManaga.instance.AdsAllowed() && !ReklamyManaga.adLoaded ) { //show buy full button
			buyFullButton.gameObject.SetActive(true);
		}

		if( isGame ) {
				if( GameSettings.instance.iCloudKeysChanged ) {
					GameSettings.instance.MergeICloudData();
				}

			// Both modes take the physics step from the selected quality settings.
			Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;
			if( cameraFX ) {
				cameraFX.SetColor(Color.black);
			}
		} else {
			Time.fixedDeltaTime = QualityManager.selected.fixedDeltaTime;

			// Music plays unless the EnableMusic setting has been stored as something other than
			// 1; a missing setting counts as 1.
			if( PlayerPrefs.GetInt("EnableMusic", 1) == 1 ) {
				PlayMusic();
			}

            if (!chartboostDisplayed && !GameSettings.fullVersion)
            {
                chartboostDisplayed = true;

                Invoke("ShowChartboost", 0.7f);
            }
		}
	}

	void ShowChartboost()
	{
	}

	public void PlayMusic()
	{
		// Prefers the clip on the attached audio source and falls back to CustomAudioSource. The
		// volume is reset to 1 before either path.
		CustomAudioSource cas = GetComponent<CustomAudioSource>();
		audio.volume = 1.0f;
		if( audio.clip ) {
			audio.Play();
		} else if( cas ) {
			cas.Play();
		}
	}

	public void PauseMusic()
	{
		// Only pauses the attached source's clip; a CustomAudioSource started by PlayMusic is not
		// paused here.
		if( audio.clip ) {
			audio.Pause();
		}
	}

	/// <summary>
	/// Tries the GUI layer first and then the plates layer, each up to 200 units from the camera. A
	/// disabled button counts as none, and null means nothing was hit.
	/// </summary>
	MenuButton GetButtonTouched()
	{
		MenuButton mb = null;

		RaycastHit hit;
        if (Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200, layerGUI))
		{
			mb = (MenuButton)( hit.transform.gameObject.GetComponent(typeof(MenuButton)) );
		}

		if( mb == null ) {
			if( Physics.Raycast(raycastCamera.ScreenPointToRay(GetTouchPosition()), out hit, 200, layerPlates) ) {
				mb = (MenuButton)( hit.transform.gameObject.GetComponent(typeof(MenuButton)) );
			}
		}
		if( mb && !mb.enabled ) {
			mb = null;
		}
		return mb;
	}

	public void HandleButton(MenuButton button, float delay, bool pressed)
	{
		// A None-type button is dropped before the delay is stored or any sound plays.
		if( button.buttonType == ButtonType.None ) {
			return;
		}

		// Kept for later steps: SwitchToMenu uses it as the camera-move delay and the level launch
		// uses it as the Invoke delay.
		currentPressedDelay = delay;

		if( !button.ignorePressSfx && pressed ) {
			if( button.customSfx ) {
				button.PlayCustomSfx();
			} else {
				AudioSource.PlayClipAtPoint(pressedSfx, Vector3.zero);
			}
		}

		// A button with its own delay is stored and run later by the parameterless overload, with
		// input off until then. Only one button can wait at a time.
		if( button.delay > float.Epsilon ) {
            delayedButton = button;
            delayedButtonPressed = pressed;
            EnableInput(false);
            Invoke("HandleButton", button.delay);
        } else {
            delayedButton = null;
            HandleButton(button, pressed);
        }
	}

    /// <summary>
    /// Target of Invoke, which can only call a method by name without arguments. It turns input
    /// back on and runs the stored press.
    /// </summary>
    public void HandleButton()
    {
        if( delayedButton != null ) {
            EnableInput(true);
            HandleButton(delayedButton, delayedButtonPressed);
            delayedButton = null;
        }
    }

    /// <summary>
    /// Dispatches by the current menu's type, applies the generic Show, Hide and Back actions,
    /// tells the button it was pressed, and then switches to the button's target menu if it has
    /// one.
    /// </summary>
    public void HandleButton(MenuButton button, bool pressed)
    {
        if (button.buttonType == ButtonType.None) {
            return;
        }

        bool cancel_active_menu = false;

        switch (currentMenu.menuType) {
            case MenuType.Main:
                HandleMainMenu(button);
                break;
            case MenuType.SelectWorld:
                HandleWorldSelector(button);
                break;
            case MenuType.SelectLevel:
                HandleLevelSelector(button);
                break;
            case MenuType.Options:
                HandleOptionsMenu(button);
                break;
            case MenuType.Info:
                HandleInfo(button);
                break;
            case MenuType.UnlockWorlds:
                HandleUnlockWorlds(button);
                break;
            case MenuType.GUIMain:
                HandleGUIMain(button);
                break;
            case MenuType.GUIPause:
                cancel_active_menu = HandleGUIPause(button);
                break;
            case MenuType.GUISuccess:
                HandleGUISuccess(button);
                break;
            case MenuType.GUIFailed:
                HandleGUIFailed(button);
                break;
            case MenuType.GUIBalls:
                HandleGUIBalls(button);
                break;
            case MenuType.GUITutorial:
                HandleGUITutorial(button);
                break;
            case MenuType.GUIUnlocked:
                HandleGUIUnlocked(button);
                break;
        }

        if( button.buttonType == ButtonType.Show ) {
            button.Show();
        } else if( button.buttonType == ButtonType.Hide ) {
            button.Hide();
        } else if( button.buttonType == ButtonType.Back || cancel_active_menu ) {
            if( currentMenu.slider && currentMenu.menuType != MenuType.Main ) {
                currentMenu.slider.ActivateSlide(false);
            }
        }
        // Reaches the button and all its children; none of them has to handle the message.
        button.BroadcastMessage("OnPressed", SendMessageOptions.DontRequireReceiver);

        // The pause menu's Back already moved currentMenu, so the cancel flag stops a second menu
        // switch.
        if( button.activateMenu && !cancel_active_menu ) {
            if( currentMenu.slider ) {
                currentMenu.slider.ActivateSlide(false);
            }
            SwitchToMenu(button);
        }
	}

	void HandleMainMenu(MenuButton button)
	{
		// Every branch below assumes the main menu has a slider with a home icon.
		MenuSlider slider = currentMenu.slider;
		if( button.buttonType == ButtonType.Play ) {
            slider.homeIcon.Show(false);
            EnableInput(false);
			
			// A pending world unlock takes priority; an endless unlock is checked only when no
			// world unlock is stored.
			int unlock = PlayerPrefs.GetInt("UnlockWorld", 0);
			if( unlock > 0 ) {
				UnlockWorld(unlock);
			} else {
				unlock = PlayerPrefs.GetInt("UnlockEndless", 0);
				if( unlock > 0 ) {
					UnlockEndless(unlock);
				}
            }
		}
		if( button.buttonType == ButtonType.Options ) {
            slider.homeIcon.Show(false);
            EnableInput(false);
			MenuScroll mscroll = credits.GetComponent<MenuScroll>();
			mscroll.Reset();
		}
		if( button.buttonType == ButtonType.News ) {
            slider.homeIcon.Show(false);
		}
		// Back toggles the home icon, and Quit closes the application only while that icon is
		// showing.
		if( button.buttonType == ButtonType.Quit ) {
			if( slider.homeIcon.active ) {
				Application.Quit();
			}
		}
		if( button.buttonType == ButtonType.Back ) {
			if( slider.homeIcon.active ) {
				slider.homeIcon.Show(false);
			} else {
				slider.homeIcon.Show(true);
			}
		}
        if( button.buttonType == ButtonType.Achievements ) {
            slider.homeIcon.Show(false);
			// When the leaderboard service reports a signed-in player, achievements are merged and
			// shown; otherwise the button is stored in
			// IDPlayGameServices.singleton.requestedButton.
			if( GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged() ) {
				GameCenterWrapper.instance.mergeAchievements();
				GameCenterWrapper.instance.showAchievements();
			} else {
				IDPlayGameServices.singleton.requestedButton = button;
			}
		}
        if( button.buttonType == ButtonType.Leaderboards ) {
            slider.homeIcon.Show(false);
			if( GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged() ) {
				IDPlayGameServices.singleton.displayLeaderboards();
			} else {
				IDPlayGameServices.singleton.requestedButton = button;
			}
		}
		// Needs an internet connection before the purchase is started and logged.
		if( button.buttonType == ButtonType.GetFull && GameCenterWrapper.instance.checkInternetConnection() ) { //Buy full version
			PurchaseFullVersion();
			FlurryWrapper.logEvent("Button pressed: GetFull (MainMenu)", false);
		}
	}

	void HandleWorldSelector(MenuButton button)
	{
		MenuSlider slider = currentMenu.slider;
		if( button.buttonType == ButtonType.Back ) {
            EnableInput(false);
            slider.homeIcon.Show(false);
		}
		// Switches to normal mode and selects world intValue - 1, so button 1 selects world 0. The
		// level selector is then placed 15 units above the button's parent, keeping its own z.
		if( button.buttonType == ButtonType.World ) {
            GameStatusSingleplayer.gameMode = GameMode.Normal;

			EnableInput(false);
            slider.homeIcon.Show(false);
			int index = button.intValue-1;

            GameSettings.instance.selectedWorld = index;

			if( currentMenu.slider ) {
				currentMenu.slider.ActivateSlide(false);
			}

            Vector3 offset = new Vector3(0, 15, 0);
            MenuLevel.delay = 0.2f;
			Vector3 pos = button.transform.parent.position + offset;
			pos.z = levelSelector.transform.position.z;
			levelSelector.transform.position = pos;

            GameSettings.instance.WorldLaunched(index);
		}
		if( button.buttonType == ButtonType.Dot ) {
			// Dot presses move the slider only after its dotTimeout has run out.
			if( currentMenu.slider && currentMenu.slider.dotTimeout <= 0.0f ) {
				currentMenu.slider.SetSlot(button.intValue-1);
			}
		}
		// Classic starts a level directly. activateMenu is cleared so HandleButton does not also
		// switch menus, and the level loads after the stored press delay.
		if( !button.locked && button.buttonType == ButtonType.Classic ) {
			GameStatusSingleplayer.gameMode = GameMode.Classic;

			EnableInput(false);
            slider.homeIcon.Show(false);
			int index = button.intValue-1;
			GameSettings.instance.selectedWorld = index;

			if( currentMenu.slider ) {
				currentMenu.slider.ActivateSlide(false);
			}

			button.activateMenu = null;
            if (GameSettings.instance.randomClassicLevels) {
                // The integer overload excludes the upper bound, so this picks a level from 0 to
                // 19.
                GameSettings.instance.selectedLevel = Random.Range(0, 20);
            } else {
                GameSettings.instance.selectedLevel = 0;
            }
            GameSettings.instance.isNewGame = true;

            GameSettings.instance.EndlessLaunched(index);

            Invoke("LoadLevelC", currentPressedDelay);
		}
		// External links open only when an internet connection is reported, and each opening is
		// logged as an analytics event.
		if( button.buttonType == ButtonType.Facebook && GameCenterWrapper.instance.checkInternetConnection() ) { //FB link
			Application.OpenURL("https://social.example/fanpage");
			FlurryWrapper.logEvent("Button pressed: Facebook link (WorldSelector)", false);
		}
		if( button.buttonType == ButtonType.Twitter && GameCenterWrapper.instance.checkInternetConnection() ) { //TW link
			Application.OpenURL("https://microblog.example/games");
			FlurryWrapper.logEvent("Button pressed: Twitter link (WorldSelector)", false);
		}
        if( button.buttonType == ButtonType.News ) {
            PushNotifications.singleton.Register();
			FlurryWrapper.logEvent("Button pressed: Notify (WorldSelector)", false);
        }
		if( button.buttonType == ButtonType.Leaderboards ) {
			// The leaderboard id comes from the button's intValue through GetBoardName.
			string id = GameStatusSingleplayer.GetBoardName(button.intValue);
            if( GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged() ) {
				GameCenterWrapper.instance.showLeaderboards(id);
			} else {
				IDPlayGameServices.singleton.requestedButton = button;
			}
		}
		if( button.buttonType == ButtonType.GetFull && GameCenterWrapper.instance.checkInternetConnection() ) { //Buy full version
			PurchaseFullVersion();
			FlurryWrapper.logEvent("Button pressed: GetFull (WorldSelector)", false);
		}
		if( button.buttonType == ButtonType.Unlock ) {
			FlurryWrapper.logEvent("Button pressed: BuyFull (WorldSelector)", false);
			PurchaseFullVersion();
		}
		// Places the unlock-worlds menu 20 units below the button's parent, at its own z. It is
		// deactivated before the move and activated again after it.
		if( button.buttonType == ButtonType.UnlockAll ) {
			EnableInput(false);
            slider.homeIcon.Show(false);
			
			if( currentMenu.slider ) {
				currentMenu.slider.ActivateSlide(false);
			}

            Vector3 offset = new Vector3(0, -20, 0);
            MenuLevel.delay = 0.2f;
			unlockWorlds.gameObject.SetActive(false);
            Vector3 pos = button.transform.parent.position + offset;
			pos.z = unlockWorlds.transform.position.z;
			unlockWorlds.transform.position = pos;
			unlockWorlds.gameObject.SetActive(true);
		}
		if( button.buttonType == ButtonType.Trailer && GameCenterWrapper.instance.checkInternetConnection() ) {
			Application.OpenURL("https://video.example/trailer");
			FlurryWrapper.logEvent("Button pressed: Trailer (WorldSelector)", false);
		}
	}
	
	void HandleLevelSelector(MenuButton button)
	{
		// Back from the level selector starts a pending world unlock animation, or else a pending
		// endless unlock.
		if( button.buttonType == ButtonType.Back ) {
			int unlock = PlayerPrefs.GetInt("UnlockWorld", 0);
			if( unlock > 0 ) {
				UnlockSequence(false);
			} else {
				unlock = PlayerPrefs.GetInt("UnlockEndless", 0);
				if( unlock > 0 ) {
					UnlockEndless(unlock);
				}
			}
		}
		if( button.buttonType == ButtonType.Level ) {
            EnableInput(false);
            // Buttons are numbered from 1 and levels from 0, so button 3 selects level 2.
            GameSettings.instance.selectedLevel = button.intValue-1;
			GameSettings.instance.isNewGame = true;
            Invoke("LoadLevelC", currentPressedDelay);
		}
		if( button.buttonType == ButtonType.Scores ) {
			currentMenu.gameObject.BroadcastMessage("SwitchScore");
		}
        if( button.buttonType == ButtonType.News ) {
            PushNotifications.singleton.Register();
			FlurryWrapper.logEvent("Button pressed: Notify (LevelSelector)", false);
        }

		if( button.buttonType == ButtonType.Share && GameCenterWrapper.instance.checkInternetConnection() ) {
			// The localized text is a format string that gets the world score as {0} and the world
			// name as {1}.
			string shareText = GetSocialWorldScoreText( LocalizationManager.singleton.GetText("ID_SYS_031") );

			ShareScreenshot(shareText);
			FlurryWrapper.logEvent("Button pressed: Share (LevelSelector)", false);
		}
	}

	/// <summary>
	/// Returns the template filled with the selected world's normal-mode score and ": " followed by
	/// the world's full name.
	/// </summary>
	string GetSocialWorldScoreText(string source_txt)
	{
		int score = 0;
		string endText = string.Empty;
		int world = GameSettings.instance.selectedWorld;
		score = GameSettings.instance.GetWorldScore(world);
		endText = ": " + GameSettings.instance.GetFullName(world);
		return string.Format (source_txt, score, endText);
	}

	public void RecreateFX()
	{
		// Creates the effect only if none exists, and parents it to the level spawner when there
		// is one.
		if( localTouchFX == null ) {
            localTouchFX = (TouchFX)Instantiate(touchFX);
            if( LevelSpawner.instance ) {
                localTouchFX.transform.parent = LevelSpawner.instance.transform;
            }
		}
	}

	public void SetMultiplier(int multiplier)
	{
		scoreMultiplier = multiplier; 
	}

	public void ShowNewRecord(bool show)
	{
		if( newRecord ) {
			newRecord.SetActive(show);
		}
	}

	/// <summary>
	/// Stores the target scene for the Loading scene and then loads "Loading". Player avatars are
	/// released first. A scene name containing "Menu" also hides the banner and, in the free
	/// version, asks for an interstitial.
	/// </summary>
	void LoadLevel(string level_name)
	{
		Loading.loadLevel = level_name;
		
		if( GameCenterWrapper.instance ) {
			GameCenterWrapper.instance.ReleaseAvatars();
		}
		
		if( ReklamyManaga.instance && level_name.Contains("Menu") ) {
			ReklamyManaga.instance.HideBanner(true);
			
			if( !GameSettings.fullVersion ) {
				ReklamyManaga.instance.ShowInterstitialForMenu();
			}
		}
		
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Target of Invoke for level launches. It turns input off, prepares ads in the free version,
	/// and fades to black before DelayedLoadLevel runs.
	/// </summary>
	void LoadLevelC()
	{
		EnableInput(false);
		
		if( !GameSettings.fullVersion && ReklamyManaga.instance != null ) {
			ReklamyManaga.instance.InitializeAds();
		}
		
		cameraFX.FadeOut_Color(DelayedLoadLevel, Color.black);
	}

	void HandleOptionsMenu(MenuButton button)
	{
		if( button.buttonType == ButtonType.Restart ) {
			// Only shows a confirmation; EvAlertButtonClicked gets the answer and resets the save
			// when the confirm label comes back.
			EtceteraAndroid.showAlert(string.Empty, 
			                          LocalizationManager.singleton.GetText("ID_SYS_019"), 
			                          LocalizationManager.singleton.GetText("ID_SYS_021"), 
			                          LocalizationManager.singleton.GetText("ID_SYS_020"));
		}
		if( button.buttonType == ButtonType.SwitchLanguage ) { 
			LocalizationManager.singleton.SwitchLanguage();
		}
		if( button.buttonType == ButtonType.Unlock ) {
			PurchaseFullVersionBanner();
		}
		if( button.buttonType == ButtonType.RestoreIAP ) {
			EvBtnRestorePressed();
		}
	}

	/// <summary>
	/// Needs a connection. Input stays off during the query; if restorePurchases returns false,
	/// input is turned back on at once.
	/// </summary>
	public void EvBtnRestorePressed()
	{
		print("EvBtnRestorePressed");

		if(GameCenterWrapper.instance.checkInternetConnection())
		{
			EnableInput(false);
			buttonPressed = null;

			// The handlers are registered before the request so that neither outcome is missed.
			RegisterQueryPurchasesEvents();
			if( ! TSingleton< IDGoogleIABEventListener >.singleton.restorePurchases() ) {
				EnableInput(true);
			}
		}
	}

	void RegisterQueryPurchasesEvents()
	{
			GoogleIABManager.queryInventorySucceededEvent += EvQueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
	}

	void UnregisterQueryPurchasesEvents()
	{
			GoogleIABManager.queryInventorySucceededEvent -= EvQueryInventorySucceeded;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}

	/// <summary>
	/// Both outcomes remove the handlers and turn input on, so each restore attempt is handled
	/// once.
	/// </summary>
	void EvQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		UnregisterQueryPurchasesEvents();
		EnableInput(true);
		if( purchases.Count == 0 ) {
			EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_035"), false); //Nothing to restore.
		} else {
			EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_034"), false); //Purchased items restored.
		}
	}

	void queryInventoryFailedEvent(string error)
	{
		UnregisterQueryPurchasesEvents();
		EnableInput(true);
		EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("ID_SYS_033"), false);
	}

	void HandleInfo(MenuButton button)
	{
		// The global leaderboard id is the game prefix followed by "ScoreGlobal".
		string idGlobal = GameSettings.gameIDPrefix + "ScoreGlobal";
		
		if( button.buttonType == ButtonType.ChallengeFriends ) {
			int score = GameSettings.instance.totalScore;
			// A challenge is sent only for an unlocked button when none has yet been sent for this
			// score. The score is stored under "Challenge_" plus the id, and the button is told to
			// detach. The analytics event is logged either way.
			if( !button.locked && !GameCenterWrapper.instance.isChallengeSent(score, idGlobal) ) {
				PlayerPrefs.SetInt("Challenge_"+idGlobal, score);

				detachObject = button.gameObject;
				if( detachObject ) {
					detachObject.SendMessage("Detach");
				}
			}
            FlurryWrapper.logEvent("Button pressed: ChallengeFriends (global)", false);
		}
		if( button.buttonType == ButtonType.Leaderboards ) {
            if( GameCenterWrapper.instance && GameCenterWrapper.instance.checkGCLogged() ) {
                GameCenterWrapper.instance.showLeaderboards(idGlobal);
            } else {
				IDPlayGameServices.singleton.requestedButton = button;
			}
		}
		if( button.buttonType == ButtonType.News ) {
			if( newsPage != null ) {
				newsPage.OpenNewsPage();
			}
			FlurryWrapper.logEvent("Button pressed: News", false);
		}
		if( button.buttonType == ButtonType.Share && GameCenterWrapper.instance.checkInternetConnection() ) {
			string shareText = GetSocialGlobalScoreText( LocalizationManager.singleton.GetText("ID_SYS_031") );
			
			ShareScreenshot(shareText);
			FlurryWrapper.logEvent("Button pressed: Share (global)", false);
		}
	}
	
	void HandleUnlockWorlds(MenuButton button)
	{
	}
	
	/// <summary>
	/// Same template as the other share texts, with the total score as {0} and an empty {1}.
	/// </summary>
	string GetSocialGlobalScoreText(string source_txt)
	{
		int score = 0;
		string endText = string.Empty;
		score = GameSettings.instance.totalScore;
		return string.Format (source_txt, score, endText);
	}

	void HandleGUIMain(MenuButton button)
	{
		// Pausing turns input off and shows the pause button's menu.
		if( button.buttonType == ButtonType.Pause ) {
			EnableInput(false);
			GameStatusSingleplayer.instance.Pause(true);
			button.Show();
		}
		if( button.buttonType == ButtonType.Restart ) {
			// Raises the GUI camera's depth to 10 before the restart fade.
			if( GameStatusSingleplayer.gameMode == GameMode.Normal ) { //do not allow to restart in classic mode
				EnableInput(false);
				MenuManager.instance.guiCamera.camera.depth = 10;
				RequestRestartLevel();
			}
		}

		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersionBanner();
		}
	}

	bool HandleGUIPause(MenuButton button)
	{
		// Returning true tells HandleButton that currentMenu already changed, so it skips the
		// target-menu switch and turns the slider off instead.
		if( button.buttonType == ButtonType.Back ) {
			EnableInput(false);
			currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
			currentMenu = currentMenu.previousMenu.GetComponent<MenuObject>();
			button.Hide();
			CameraControl.instance.StartBlur(-2.0f);
			return true;
		}
		if( button.buttonType == ButtonType.Restart ) {
			EnableInput(false);
			currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
			currentMenu = currentMenu.previousMenu.GetComponent<MenuObject>();
			button.Hide();
			MenuManager.instance.guiCamera.camera.depth = 10;
			RequestRestartLevel();
		}
		if( button.buttonType == ButtonType.Quit ) {
			EnableInput(false);

            // In classic mode, the run's score replaces the stored best only when higher, and the
            // best is saved before the fade to the menu.
            if( GameStatusSingleplayer.instance && GameStatusSingleplayer.gameMode == GameMode.Classic ) {
                int score = GameStatusSingleplayer.instance.GetScore();
                if( score > GameSettings.instance.GetScoreClassic() ) {
                    GameSettings.instance.SetScoreClassic(score);
                }
			    GameSettings.instance.Save(GameSettings.instance.GetScoreClassic());
            }

			currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
			currentMenu = currentMenu.previousMenu.GetComponent<MenuObject>();
			button.Hide();
			MenuManager.instance.guiCamera.camera.depth = 10;
			cameraFX.EnableAudioFade(true);
			cameraFX.FadeOut_Color( DelayedLoadMenu, Color.black );
		}
		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersionBanner();
		}
		
		return false;
	}

	/// <summary>
	/// Goes to the congratulations menu, whose Back button later loads the main menu.
	/// </summary>
	public void ShowBuyFull()
	{
		delayedCongratulationsFinish = DelayedLoadMenu;
		SwitchToMenu(congratulationsMenu);
	}

	/// <summary>
	/// Stores the step to run after the congratulations screen, ends the current menu's sequence,
	/// and switches.
	/// </summary>
	void ShowCongratulations(Callback callback)
	{
		delayedCongratulationsFinish = callback;
		currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
		SwitchToMenu(congratulationsMenu);
	}

	/// <summary>
	/// Returns the selected world's stored score, from the classic table in classic mode and the
	/// normal table otherwise.
	/// </summary>
	int GetWorldScore()
	{
		int idx = GameSettings.instance.selectedWorld;
		int score = 0;
		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			score = GameSettings.instance.GetWorldScoreClassic(idx);
		} else {
			score = GameSettings.instance.GetWorldScore(idx);
		}

		return score;
	}

	void HandleGUISuccess(MenuButton button)
	{
		// After an unlock, each choice goes through the congratulations screen first, with the
		// chosen action stored as its callback.
		if( GuiSuccess.unlocked ) {
			if( button.buttonType == ButtonType.Next ) {
				EnableInput(false);
				ShowCongratulations(delegate {
					DelayedLoadNextLevel();
				});
			}
			if( button.buttonType == ButtonType.Restart ) {
				EnableInput(false);
				// A restart shows congratulations only when the selected world's index is below
				// the number of active worlds; otherwise it fades straight to the restart.
				if( GameSettings.instance.selectedWorld < GameSettings.instance.GetActiveWorldsNum() ) {
					ShowCongratulations(delegate {
						DelayedRestartLevel();
					});
				} else {
					currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
					cameraFX.FadeOut_Color( DelayedRestartLevel, Color.black );
				}
			}
			if( button.buttonType == ButtonType.Quit ) {
				EnableInput(false);
				ShowCongratulations(delegate {
					DelayedLoadMenu();
				});
			}
		} else {
			if( button.buttonType == ButtonType.Next ) {
				EnableInput(false);
				currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.FadeOut_Color( DelayedLoadNextLevel, Color.black );
			}
			if( button.buttonType == ButtonType.Restart ) {
				EnableInput(false);
				MenuManager.instance.guiCamera.camera.depth = 10;
				currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.FadeOut_Color( DelayedRestartLevel, Color.black );
			}
			if( button.buttonType == ButtonType.Quit ) {
				EnableInput(false);
				MenuManager.instance.guiCamera.camera.depth = 10;
				currentMenu.gameObject.BroadcastMessage("EndSequence", SendMessageOptions.DontRequireReceiver);
				cameraFX.EnableAudioFade(true);
				cameraFX.FadeOut_Color( DelayedLoadMenu, Color.black );
			}
		}
		if( button.buttonType == ButtonType.ChallengeFriends ) {
			// The board uses world index plus one, and the score comes from GetWorldScore for the
			// current mode. On a new challenge, the classic-finished GUI object is told to detach.
			string idEnd = GameStatusSingleplayer.GetBoardName(GameSettings.instance.selectedWorld + 1);

			GuiClassicFinished gcf = GameStatusSingleplayer.instance.guiClassic.gameObject.GetComponent<GuiClassicFinished>();
			int score = GetWorldScore();
		
			if( !button.locked && !GameCenterWrapper.instance.isChallengeSent(score, idEnd) ) {
				PlayerPrefs.SetInt("Challenge_"+idEnd, score);

				detachObject = gcf.gameObject;
				if( detachObject ) {
					detachObject.SendMessage("Detach");
				}
                FlurryWrapper.logEvent("Button pressed: ChallengeFriends (endless)", false);
			}
		}
		if( button.buttonType == ButtonType.Share && GameCenterWrapper.instance.checkInternetConnection() ) {
			
			string shareText = GetSocialLevelScoreText( LocalizationManager.singleton.GetText("ID_SYS_031") );
			
			ShareScreenshot(shareText);

			// The analytics label follows the game mode.
			if( GameStatusSingleplayer.gameMode == GameMode.Normal ) {
				FlurryWrapper.logEvent("Button pressed: Share (summary)", false);
			} else {
				FlurryWrapper.logEvent("Button pressed: Share (endless)", false);
			}
		}
        if (button.buttonType == ButtonType.News) {
            PushNotifications.singleton.Register();
			FlurryWrapper.logEvent("Button pressed: Notify (summary)", false);
        }
		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersionBanner();
		}
	}

	string GetSocialLevelScoreText(string source_txt)
	{
		int score = 0;
		string endText = string.Empty;
		int world = GameSettings.instance.selectedWorld;
		if( GameStatusSingleplayer.gameMode == GameMode.Normal ) {
			// Normal mode shows a one-based level with the world's levelNum; selectedLevel 4 with
			// levelNum 2 gives ": LEVEL 2-5". Classic mode shows the world name and a localized
			// label in parentheses.
			int level = GameSettings.instance.selectedLevel + 1;
			score = GameSettings.instance.GetLevelScore();
			endText = ": LEVEL " + string.Format(GameSettings.instance.worlds[world].levelNum + "-" + level.ToString());
		} else {
			score = GameSettings.instance.GetCurrentWorldScoreClassic();
			endText = string.Format(": {0} ({1})", GameSettings.instance.GetFullName(world), LocalizationManager.singleton.GetText("ID_M_024"));
		}
		return string.Format (source_txt, score, endText);
	}

	void HandleGUIFailed(MenuButton button)
	{
		// Restart and Quit both fade out the failed menu and step currentMenu back to its previous
		// menu before fading.
		if( button.buttonType == ButtonType.Restart ) {
			EnableInput(false);
			currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
			currentMenu = currentMenu.previousMenu.GetComponent<MenuObject>();
			button.Hide();
			RequestRestartLevel();
		}
		if( button.buttonType == ButtonType.Quit ) {
			EnableInput(false);
			currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
			currentMenu = currentMenu.previousMenu.GetComponent<MenuObject>();
			button.Hide();
			MenuManager.instance.guiCamera.camera.depth = 10;
			cameraFX.EnableAudioFade(true);
			cameraFX.FadeOut_Color( DelayedLoadMenu, Color.black );
		}
		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersionBanner();
		}
	}

	void HandleGUIBalls(MenuButton button)
	{
		bool doClose = false;
		// An upgrade costs 500 cans and raises ballsLevel at most to 4. The menu closes whether or
		// not the upgrade happened.
		if( button.buttonType == ButtonType.UpgradeBall ) {
			int baseCost = 500;
			if( GameSettings.instance.cansTotal >= baseCost && GameSettings.instance.ballsLevel < 4 ) {
				GameSettings.instance.ballsLevel++;
				GameSettings.instance.cansTotal -= baseCost;
			}
			doClose = true;
		}
		if( button.buttonType == ButtonType.SkipLevel ) {
			// Skipping costs 50 cans and runs SkipLevel after 2 seconds. This choice leaves
			// doClose false, so the menu stays open.
			int baseCost = 50;
			if( GameSettings.instance.cansTotal >= baseCost ) {
				GameSettings.instance.cansTotal -= baseCost;
                EnableInput(false);
                Invoke("SkipLevel", 2.0f);
			}
		}
		if( button.buttonType == ButtonType.Powerup ) {
            // Buttons are numbered from 1; the index is clamped so 0 maps to the first powerup and
            // anything past the end maps to the last.
            int powerup_idx = Mathf.Clamp(button.intValue - 1, 0, GameStatusSingleplayer.instance.ballPowerups.Length - 1);
            ShopItem powerup = GameStatusSingleplayer.instance.ballPowerups[powerup_idx];
            if (GameSettings.instance.cansTotal >= powerup.cost) {
				// the powerup goes to the first ball still on the platform
				GameStatusSingleplayer.instance.selectedBall = (Ball)GameStatusSingleplayer.instance.GetRegisteredObjects().Find(o => o && o.type == DynamicObjectType.Ball && !((Ball)o).IsThrown());
				GameStatusSingleplayer.instance.UpgradeBall(GameStatusSingleplayer.instance.selectedBall, powerup_idx);
				GameSettings.instance.cansTotal -= powerup.cost;
			}
			doClose = true;
		}
		// Closing unpauses the game, clears the blur, and switches back to the menu that opened
		// the ball selector.
		if( doClose ) {
			EnableInput(false);
			GameStatusSingleplayer.instance.Pause(false);
			CameraControl.instance.StartBlur(-2.5f);
			SwitchToMenu(ballSelector.previousMenu.GetComponent<MenuObject>());
		}
	}

	void HandleGUITutorial(MenuButton button)
	{
		if( button.buttonType == ButtonType.Back ) {

			button.Hide();
			EnableInput(false);
            // CreateBalls is passed as the blur's completion callback.
            CameraControl.instance.StartBlur(-2.5f, GameStatusSingleplayer.instance.CreateBalls);
		}
		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersionBanner();
		}
	}

	void HandleGUIUnlocked(MenuButton button)
	{
		if( button.buttonType == ButtonType.Back ) {
			EnableInput(false);
			
			// Runs the callback stored by ShowCongratulations or ShowBuyFull once the screen is
			// black.
			cameraFX.FadeOut_Color( delayedCongratulationsFinish, Color.black );
		}
		if( button.buttonType == ButtonType.GetFull ) {
			PurchaseFullVersion();
			FlurryWrapper.logEvent("Button pressed: GetFull (unlock)", false);
		}
		if( button.buttonType == ButtonType.Facebook && GameCenterWrapper.instance.checkInternetConnection() ) { //FB link
			EtceteraAndroid.showCustomWebView("https://social.example/fanpage", true, false);
			FlurryWrapper.logEvent("Button pressed: Facebook link (unlock)", false);
		}
		if( button.buttonType == ButtonType.Twitter && GameCenterWrapper.instance.checkInternetConnection() ) { //TW link
			EtceteraAndroid.showCustomWebView("https://microblog.example/games", true, false);
			FlurryWrapper.logEvent("Button pressed: Twitter link (unlock)", false);
		}
        if( button.buttonType == ButtonType.News ) {
            PushNotifications.singleton.Register();
			FlurryWrapper.logEvent("Button pressed: Notify (unlock)", false);
        }
	}

	public void SwitchToMenu(MenuObject menu)
	{
		EnableInput(false);
		// Unlike the button overload, this one does not hide the stars and does not use the camera
		// animator.
		targetMenu = menu;

		//jeżeli jest znaczna zamiana wysokości, to animuj
		Vector3 v0 = currentMenu.transform.position, v1 = targetMenu.transform.position;
		v0.z = v1.z = 0.0f;
		if( Vector3.Distance(v0, v1) > 2 ) {
			if( localTouchFX ) {
				localTouchFX.particleSystem.SetParticles(null, 0);
			}

			springAnimTimer = cameraSpringAnimTime;
		} else { //jeżeli nie, to nie animuj
			OnFadeOutEnd();
		}

		if( freezedIngameGui ) {
			springAnimTimer = 0.0f;
			freezedIngameGui = false;
		}
	}

	/// <summary>
	/// Hides the stars during the move. Game mode uses the same distance rule as the other
	/// overload. Menu mode plays the swap sound and starts a camera move delayed by
	/// currentPressedDelay that calls OnFadeOutEnd when done, after activating the target menu and
	/// fading it in.
	/// </summary>
	public void SwitchToMenu(MenuButton button)
	{
		EnableInput(false);
		targetMenu = button.activateMenu;

		ShowStars(false);

		if( isGame ) {
			//jeżeli jest znaczna zamiana wysokości, to animuj
			Vector3 v0 = currentMenu.transform.position, v1 = targetMenu.transform.position;
			v0.z = v1.z = 0.0f;
			if( Vector3.Distance(v0, v1) > 2 ) {
				if( localTouchFX ) {
					localTouchFX.particleSystem.SetParticles(null, 0);
				}

				springAnimTimer = cameraSpringAnimTime;
			} else { //jeżeli nie, to nie animuj
				OnFadeOutEnd();
			}
		} else {
			AudioSource.PlayClipAtPoint(swapScreenSfx, Vector3.zero);
			cameraAnimator.MoveCamera(targetMenu.GetTargetPosition(), targetMenu.GetOffset(), targetMenu.rotation, null, button.animationTimeModifier, 0.4f, currentPressedDelay, OnFadeOutEnd);
			if( !targetMenu.gameObject.activeSelf ) {
				targetMenu.gameObject.SetActive(true);
			}
			targetMenu.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void EnableInput(bool enable)
	{
		handleButtons = enable;
	}

	public bool IsInputEnabled()
	{
		// Reports the real input state, which also needs unlockSequence to be off.
		return handleButtons && !unlockSequence;
	}

	Vector2 GetTouchPosition()
	{
		// The first touch, when present, takes precedence over the mouse position.
		Vector2 pos = Input.mousePosition;
		if( Input.touches.Length > 0 ) {
			pos = Input.GetTouch(0).position;
		}
		return pos;
	}

	public void DelayedBack()
	{
		// Only sets the flag; the next Update frame that passes the input checks acts on it.
		delayedBack = true;
	}

	void DelayedLoadLevel()
	{
		if( isGame && GameStatusSingleplayer.instance ) {
			GameStatusSingleplayer.instance.LevelEnd();
		}

		string name = GameSettings.instance.GetSelectedWorldName();
        AudioManager.Clear();
        // A forced debug world builds its scene name with two digits; forceWorldIdx 2 gives "W03".
        if (DebugConsole.forceWorldIdx >= 0) {
            LoadLevel(string.Format("W{0:d2}", DebugConsole.forceWorldIdx + 1));
        } else {
		    LoadLevel( name );
        }
	}

	void RequestRestartLevel()
	{
        // The free version refreshes the banner before the restart fade.
        if (!GameSettings.fullVersion && ReklamyManaga.instance) {
            ReklamyManaga.instance.RefreshBanner();
        }
		cameraFX.FadeOut_Color( DelayedRestartLevel, Color.black );
	}

    void DelayedRestartLevel()
    {
        if (isGame && GameStatusSingleplayer.instance) {
            GameStatusSingleplayer.instance.LevelEnd();
        }

        // Classic mode picks the level again: a random one from 0 to the level count minus 1, or
        // the first one.
        if (GameStatusSingleplayer.gameMode == GameMode.Classic) {
            if (GameSettings.instance.randomClassicLevels) {
                GameSettings.instance.selectedLevel = Random.Range(0, GameSettings.instance.GetLevelsNum());
            } else {
                GameSettings.instance.selectedLevel = 0;
            }
        }

        GameStatusSingleplayer.instance.RestartLevel(true);
    }

    /// <summary>
    /// Runs after a fade. It ends the current level, then either restarts with the next level or,
    /// at the end of a world or in the free version's later worlds, saves and loads the menu.
    /// </summary>
    void DelayedLoadNextLevel()
	{
        EnableInput(false);

		if( isGame && GameStatusSingleplayer.instance ) {
			GameStatusSingleplayer.instance.LevelEnd();
		}
		 
		int world = GameSettings.instance.selectedWorld;
		// Holds the one-based number of the level just played, which is also the index of the next
		// one.
		int level = GameSettings.instance.selectedLevel+1;
		int levelsNum = GameSettings.instance.GetLevelsNum();

        UpdateScores();

		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			freezedIngameGui = true;
            if(scoreMultiplierText) {
                // A multiplier of 1 or less hides the label; a multiplier of 3 shows "3".
                if (scoreMultiplier <= 1) {
                    scoreMultiplierText.gameObject.SetActive(false);
                } else {
                    if(!scoreMultiplierText.gameObject.activeSelf) {
                        scoreMultiplierText.gameObject.SetActive(true);
                    }
                    scoreMultiplierText.text = scoreMultiplier.ToString();
                }
            }

            if (GameSettings.instance.randomClassicLevels) {
                // Set one below the target level because the shared step further down adds 1. For
                // example, Random.Range(0, 10) picking 3 gives 2, then 3 after the
                // increment.
                GameSettings.instance.selectedLevel = Random.Range(0, levelsNum) - 1;
            } else if (level >= levelsNum) {
                // In sequence mode, passing the last level wraps to -1, which becomes 0 after the
                // increment. Each wrap counts a loop, with achievements at loops 2, 3 and 5 and
                // another while endlessLoopTimer is above zero.
                GameSettings.instance.selectedLevel = -1;

                GameStatusSingleplayer.instance.endlessLoop++;
                if( GameStatusSingleplayer.instance.endlessLoop == 2 ) {
                    Achievements.instance.reportAchievement("EL1");
                } else if( GameStatusSingleplayer.instance.endlessLoop == 3 ) {
                    Achievements.instance.reportAchievement("EL2");
                } else if( GameStatusSingleplayer.instance.endlessLoop == 5 ) {
                    Achievements.instance.reportAchievement("EL3");
                }

                if (GameStatusSingleplayer.instance.endlessLoopTimer > 0.0f) {
                    Achievements.instance.reportAchievement("ER1");
                }
                
                GameStatusSingleplayer.instance.ResetEndlessLoop();
            }
            // Classic mode sets level to 1 so the world-finished check below never succeeds from
            // the level count, unless the world has only one level.
            level = 1;
		}

        bool load_menu = false;
        // In the free version, every level from world androidFreeWorlds - 1 onward returns to the
        // menu. With androidFreeWorlds 2, that is every world from index 1 on. finishedWorld is
        // left as it is in this case.
        if ( !GameSettings.fullVersion && GameSettings.instance.selectedWorld >= GameSettings.instance.androidFreeWorlds-1 ) {
			load_menu = true;
		}

        // With 10 levels and selectedLevel 9, level is 10, so the world counts as finished:
        // finishedWorld becomes world + 1 and the menu loads. Otherwise the level index steps
        // forward and the level restarts.
        if (load_menu || level >= levelsNum) {
            if (!load_menu) {
				finishedWorld = world+1;
			}
			Achievements.instance.Save();
			GameCenterWrapper.instance.SaveAll();
            AudioManager.Clear();
			
			if( ReklamyManaga.instance ) {
				ReklamyManaga.instance.HideBanner(true);
			}
			
			LoadLevel(GameSettings.menuSceneName);
		} else {
			GameSettings.instance.selectedLevel++;
			GameStatusSingleplayer.instance.RestartLevel(false);
		}
	}

	void DelayedLoadMenu()
	{
		if( isGame && GameStatusSingleplayer.instance ) {
			GameStatusSingleplayer.instance.LevelEnd();
		}

		// Makes the menu's next Start skip the unlock and finished-world branch.
		quitPressed = true;
		
		Achievements.instance.Save();
		GameCenterWrapper.instance.SaveAll();
		AudioManager.Clear();
		
		if( ReklamyManaga.instance ) {
			ReklamyManaga.instance.HideBanner(true);
		}
		
		LoadLevel(GameSettings.menuSceneName);
	}
    
    /// <summary>
    /// Invoke target used after a paid skip; it fades to black and then runs DelayedLoadNextLevel.
    /// </summary>
    public void SkipLevel()
    {
        EnableInput(false);
        cameraFX.FadeOut_Color(DelayedLoadNextLevel, Color.black);
    }

	/// <summary>
	/// Completes every menu transition, and needs targetMenu to be set when called. It retires the
	/// old menu, makes the target current, turns its slider on, shows stars as that menu asks, and
	/// turns input on unless an unlock sequence runs.
	/// </summary>
	void OnFadeOutEnd()
	{
		if( mainLight ) {
			mainLight.animation.Rewind();
		}

		if( !isGame ) {
			if( currentMenu != targetMenu ) {
				// In menu mode, a different previous menu gets a fade-out message and is
				// deactivated.
				currentMenu.gameObject.BroadcastMessage("OnFadeOut", SendMessageOptions.DontRequireReceiver);
				currentMenu.gameObject.SetActive(false);
			} else {
				//run menus on proper depth
				Vector3 cpos = guiCamera.transform.position;
				if( currentMenu != null ) {
					// When the target is already current, as at startup, each other sibling
					// MenuObject is rendered once from its own position before being deactivated.
					// The camera position is restored afterward.
					foreach( Transform t in currentMenu.transform.parent ) {
						//off loaded menus, but not the targeted one
						if( t.gameObject != currentMenu.gameObject && t.gameObject.GetComponent<MenuObject>() != null ) {
							Vector3 pos = t.position;
							Vector3 campos = guiCamera.transform.position;
							pos.z = campos.z;
							guiCamera.transform.position = pos;
							Camera.mainCamera.Render();
							t.gameObject.SetActive(false);
						}
					}
					guiCamera.transform.position = cpos;
				}
			}
		}

		currentMenu = targetMenu;
		targetMenu = null;

		if( isGame ) {
			// In game mode the camera snaps to the new menu's startPosition, keeping its own z.
			Vector3 endCamera = currentMenu.startPosition;
			endCamera.z = guiCamera.transform.position.z;
			guiCamera.transform.position = endCamera;
		}

		if( currentMenu.slider ) {
			currentMenu.slider.ActivateSlide(true);
		}

		ShowStars( currentMenu.showStars );
	
		if( !unlockSequence ) {
			EnableInput(true);
		}

		if( isGame ) {
			currentMenu.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
		} else {
			cameraFX.FadeIn(null);
		}
	}

	void ShowStars(bool show)
	{
		// Does nothing unless both collectedStars and starsToggle are set.
		if(collectedStars && starsToggle != null) {
			if(show) {
				starsToggle.Show();
			} else {
				starsToggle.Hide();
			}
		}
	}
    
    public void FinishWorld()
    {
		// finishedWorld holds the finished world's index plus one, so finishing world 1 selects
		// world 2. The slider moves there, the flag resets to -1, and input is unblocked.
		GameSettings.instance.selectedWorld = finishedWorld;
        worldSelector.slider.SetSlot(finishedWorld);
		worldSelector.slider.GetTargetPosition(false);
		finishedWorld = -1;
		EnableInput(true);
		unlockSequence = false;
    }

	/// <summary>
	/// Starts the padlock-break animation of the pending world, passing force_ambient on to the
	/// screen darkening. Input stays blocked even when no unlock is pending.
	/// </summary>
	public void UnlockSequence(bool force_ambient)
	{
		int unlock = PlayerPrefs.GetInt("UnlockWorld", 0);
		if( unlock > 0 ) {
			MenuWorld mw = GetWorldUnlocked(unlock);
			if( mw != null ) {
				mw.CreatePadlockDestroyed();
                mw.padlockDest.ScreenDarken(force_ambient);
			}
		}
		unlockSequence = true;
	}

	/// <summary>
	/// Public entry point: clears finishedWorld, unlocks the pending world, and moves the slider to
	/// it.
	/// </summary>
	public void UnlockWorld()
	{
		finishedWorld = -1;
		int unlock = PlayerPrefs.GetInt("UnlockWorld", 0);
		UnlockWorld(unlock);
		worldSelector.slider.SetSlot(unlock - 1);
	}

	/// <summary>
	/// Clears the stored unlock first so it plays only once. The unlock value is one-based, so
	/// world number 3 selects index 2. If no MenuWorld matches, unlockSequence is not set.
	/// </summary>
	void UnlockWorld(int unlock)
	{
		MenuWorld mw = GetWorldUnlocked(unlock);
		PlayerPrefs.SetInt("UnlockWorld", 0);
		GameSettings.instance.selectedWorld = unlock - 1;
		worldSelector.gameObject.SetActive(true);
		if( mw != null ) {
			unlockSequence = true;
			mw.Unlock();
			worldSelector.slider.GetTargetPosition(false);
		}
	}

	/// <summary>
	/// Matches the world whose first button's intValue equals the one-based unlock number, takes
	/// the first match, and returns null when none matches.
	/// </summary>
	MenuWorld GetWorldUnlocked(int unlock)
	{
		MenuWorld mw = null;
		for( int i=0; i<menuWorlds.Length; ++i ) {
			if( menuWorlds[i].buttons[0].intValue == unlock ) {
				mw = menuWorlds[i];
				break;
			}
		}
		return mw;
	}

	public void UnlockSequenceFinish()
	{
		unlockSequence = false;
	}

    public void ShowUnlockAll(bool show)
    {
        unlockAll.SetActive(show);
    }

	/// <summary>
	/// Blocks input even when MenuUnlockEndless is missing from the unlock-endless object.
	/// </summary>
	public void UnlockEndless()
	{
		MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();
		unlockSequence = true;
		if( mue != null ) {
			unlockEndless.SetActive(true);
			mue.Show(true);
		}
	}

	void UnlockEndless(int unlock)
	{
		MenuWorld mw = GetWorldUnlocked(unlock);
		MenuUnlockEndless mue = unlockEndless.GetComponent<MenuUnlockEndless>();
		// Runs only when both the world and the unlock component are found; otherwise nothing
		// changes.
		if( mw != null && mue != null ) {
			unlockSequence = true;
			GameSettings.instance.selectedWorld = unlock - 1;
			worldSelector.slider.SetSlot(unlock - 1);
			unlockEndless.SetActive(true);
			mue.Show(true);
		}
	}

    public void UnlockAllSequence()
    {
        Color flashColor = Color.black;
        cameraFX.Flash(flashColor, 0.4f);
        UnlockAll();
        // selectedWorld + 1 is the one-based number of the selected world itself, so its unlock
        // animation plays.
        UnlockWorld(GameSettings.instance.selectedWorld+1);
    }

	public void UnlockAll()
	{
		GameSettings.instance.UnlockAll();
		if( unlockAll ) {
			// The world selector gets a fresh fade-in message only while it is the current menu,
			// and the unlock-all object is hidden and made inert.
			if( currentMenu.menuType == MenuType.SelectWorld ) {
				worldSelector.gameObject.BroadcastMessage("OnFadeIn", SendMessageOptions.DontRequireReceiver);
			}
			unlockAll.renderer.enabled = false;
			unlockAll.renderer.collider.enabled = false;
			ShowUnlockAll(false);
		}
	}

    void PurchaseFullVersionBanner()
    {
		// Needs an internet connection before the purchase is started and logged as the banner
		// variant.
		if( GameCenterWrapper.instance.checkInternetConnection() ) {
			PurchaseFullVersion();
			FlurryWrapper.logEvent("Button pressed: GetFull (banner)", false);
		}
	}

	public void PurchaseFullVersion()
	{
		// Without billing support a toast is shown; otherwise a request is sent only if the full
		// version is not already owned.
		if (!IDGoogleIABEventListener.billingSupported)
			EtceteraAndroid.showToast("Billing not supported", true);
		else if( !GameSettings.fullVersion ) {
			buyPressed = true;
			GoogleIAB.purchaseProduct("pl.lorlarix.canknockdown3full");
		}
	}

	public void PurchaseUnlockAll()
	{
		print("PurchaseUnlockAll");
	}

	public void SetAmbientColor(Color color)
	{
		// Only the white font materials are tinted; redFonts and redFontsColor are not used here.
		foreach( Material mat in whiteFonts ) {
			mat.color = color;
		}
	}

	public void UpdateToBeatPhoto(string id)
	{
		// The same id changes nothing, so repeated score updates do not reload the photo.
		if( id == scoreToBeatPlayerId ) {
			return;
		}

		string prevId = scoreToBeatPlayerId;
		scoreToBeatPlayerId = id;
		Texture2D prevPhoto = (Texture2D)scoreToBeatAvatar.material.mainTexture;
		Texture2D newPhoto = null;
		// An empty id, or a player without a photo, falls back to the default texture.
		if( id != string.Empty ) {
			newPhoto = GameCenterWrapper.instance.GetPlayerPhoto(id);
		}
		if( newPhoto ) {
			scoreToBeatAvatar.material.mainTexture = newPhoto;
		} else {
			scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture;
		}
		
		// When the texture changed, the avatar animation plays and the previous photo is released
		// under the previous id, unless it was the default texture.
		if( scoreToBeatAvatar.material.mainTexture != prevPhoto ) {
			if( scoreToBeatAvatar.animation ) {
				scoreToBeatAvatar.animation.Play();
			}
			if( prevPhoto != null && prevPhoto != scoreToBeatDefaultTexture ) {
				GameCenterWrapper.instance.ReleasePhoto(prevId);
			}
		}
	}

	void EvUpdateScoreToBeat(string category)
	{
		// Event handler that picks the stored score for the current mode and passes it on.
		int w = GameSettings.instance.selectedWorld;
		int score =  0;
		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			score = GameSettings.instance.GetWorldScoreClassic( w );
		} else {
			score = GameSettings.instance.GetWorldScore( w );
		}

		UpdateScoreToBeat(category, score);
	}

	public void UpdateScoreToBeat(string category, int score)
	{
		int w = GameSettings.instance.selectedWorld;
		// Runs only while this object is active and the event's category is the selected world's
		// board, which is named by world index plus one.
		if( gameObject.activeSelf && category == GameStatusSingleplayer.GetBoardName(w+1) ) {
			HighScore hs = GameCenterWrapper.instance.GetHiscoreToBeat ( GameStatusSingleplayer.GetBoardName(w+1), score );
			if( hs != null ) {
				UpdateToBeatPhoto(hs.playerId);
				scoreToBeatNick.text = hs.alias;
				scoreToBeatValue.text = hs.score.ToString();
				if( scoreToBeatNickLocText != null ) {
					scoreToBeatNickLocText.SetForced(true);
					scoreToBeatNickLocText.UpdateCharacterSize();
				}
			}
		}
	}

	public void UpdateScores()
	{
		int score =  0;
		int world = GameSettings.instance.selectedWorld;
		// In classic mode the player's best is the stored best or the run's score, whichever is
		// higher; in-game this shows a new record before it is saved.
		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			score = GameSettings.instance.GetWorldScoreClassic( world );
		}

		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			if( isGame && GameStatusSingleplayer.instance ) {
				score = Mathf.Max(score, GameStatusSingleplayer.instance.GetScore());
			}
			scoreMyBest.text = score.ToString();
		}

		if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
			HighScore best = GameCenterWrapper.instance.GetHiscoreToBeat ( GameStatusSingleplayer.GetBoardName(world+1), score );
			if( best != null ) {
				UpdateToBeatPhoto(best.playerId);
				scoreToBeatNick.text = best.alias;
				scoreToBeatValue.text = best.score.ToString();
				if( scoreToBeatNickLocText != null ) {
					scoreToBeatNickLocText.SetForced(true);
					scoreToBeatNickLocText.UpdateCharacterSize();
				}
			} else {
				if( scoreToBeatNickLocText != null ) {
					scoreToBeatNickLocText.SetForced(false);
					scoreToBeatNickLocText.ResetText();
				}
				
				LocalizationTextMesh ltmNick = scoreToBeatNick.gameObject.GetComponent<LocalizationTextMesh>();
				if( ltmNick != null ) {
					ltmNick.ResetText();
				}
				scoreToBeatValue.text = string.Empty;
				scoreToBeatAvatar.material.mainTexture = scoreToBeatDefaultTexture; //clear avatar photo
			}
		} else {
			// Normal mode hides the whole score panel, which is the score text's grandparent, and
			// the score-to-beat group.
			scoreText.transform.parent.parent.gameObject.SetActive(false);
			scoreToBeatPivot.SetActive(false);
		}

	}

	void EvNoAdsPurchased()
	{
		if( removeAdsButton ) {
			removeAdsButton.SetActive(false);
		}
	}

    void EvAlertButtonClicked(string strTextButton)
    {
		print ("EvAlertButtonClicked: " + strTextButton);

		// The pressed alert button is recognised by comparing its text with the localized labels,
		// so those labels must match what the alerts show.
		if(strTextButton == LocalizationManager.singleton.GetText("ID_SYS_021")) //Reset button
		{
			// A reset turns off every OptionType.iCloud option on the current menu before wiping
			// the save. Unlock All gets its renderer and collider back but stays hidden.
			MenuOption[] options = currentMenu.GetComponentsInChildren<MenuOption>();
			foreach( MenuOption mo in options ) {
				if( mo.type == OptionType.iCloud ) {
					mo.ToggleOption(false);
				}
			}
			
			GameSettings.instance.ResetSave();
			
			unlockAll.renderer.enabled = true;
			unlockAll.renderer.collider.enabled = true;
			ShowUnlockAll(false);
		}
		else if(strTextButton == LocalizationManager.singleton.GetText("ID_SYS_004")) //Send
		{
			int idx = GameSettings.instance.selectedWorld;
			int score = 0;
			string idGlobal = GameSettings.gameIDPrefix + "ScoreGlobal";
			// In game mode the challenge uses the world's board and, in classic mode only, its
			// classic score, so normal mode sends 0. The menu uses the global board and the total
			// score.
			if( isGame ) {
				idGlobal = GameStatusSingleplayer.GetBoardName(idx+1);
				if( GameStatusSingleplayer.gameMode == GameMode.Classic ) {
					score = GameSettings.instance.GetWorldScoreClassic( idx );
				}
			} else {
				score = GameSettings.instance.totalScore;
			}
			
			GameCenterWrapper.instance.challengeFriends(score, 0, idGlobal, string.Empty);
			string[] buttons = new string[1];
			buttons[0] = LocalizationManager.singleton.GetText("ID_SYS_003");

			string mess = LocalizationManager.singleton.GetText("ID_SYS_028");
			EtceteraAndroid.showAlert(mess, LocalizationManager.singleton.GetText("ID_SYS_023"), "OK");

			if( detachObject ) {
				detachObject.SendMessage("Detach");
			}
		}
    }
    
    /// <summary>
    /// Listed in the component's context menu in the editor, for trying the flash effect.
    /// </summary>
    [ContextMenu("FlashTest")]
    void FlashTest()
    {
        Color flashColor = Color.black;
        cameraFX.Flash(flashColor, 0.8f);
    }
    
    void DisableNotifyButton()
    {
        bool show_color_effect = false;
		foreach( GameObject button in notificationsButtons ) {
			if( button != null ) {
				// Flashes only in menu mode and only when a button was visible; the secure setting
				// is written in every case.
				if( !isGame && button.activeSelf ) {
					show_color_effect = true;
				}
				button.SetActive(false);
			}
		}
        
        if( show_color_effect ) {
            Color flashColor = Color.black;
            cameraFX.Flash(flashColor, 0.8f);
        }

        PlayerPrefsWrapper.SetIntSecure("NotificationsEnabled", 1);
    }
    
    /// <summary>
    /// Runs as a coroutine so the save can be polled across frames.
    /// </summary>
    void ShareScreenshot(string strText)
    {
		StartCoroutine( ShareScreenshotC(strText) );
    }

    IEnumerator ShareScreenshotC(string text)
    {
		string file_name = "CK3_score.jpg";
		string path = Application.persistentDataPath + "/" + file_name;
		bool saved = true;
		// Input stays off and a progress dialog shows until sharing starts or fails.
		EnableInput(false);
		EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
		try {
			// An earlier share's file is removed, so only this capture can count as saved.
			File.Delete(path);
			CaptureScreenshot(path);
		} catch (System.Exception e) {
			// If the capture throws, saved stays false, so a file appearing later is still
			// reported as a failure.
			saved = false;
            Debug.LogError(e);
			EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}

		// Polls every 0.2 seconds for about 3 seconds; a file that appears at 0.4 seconds ends the
		// wait after the second poll.
		float timeout = 3.0f;
		float delta_time = 0.2f;
		while( timeout > 0.0f ) {
			yield return new WaitForSeconds(delta_time);
			timeout -= delta_time;

			if( File.Exists(path) ) {
				timeout = 0.0f;
			}
			else if( timeout <= 0.0f ) {
				saved = false;
			}
		}

		if( saved ) {
			// The share runs with the given text; both completion handlers are empty.
			Util.ShareImage(path, string.Empty, string.Empty, string.Empty, text, "http://share.example/game", EvShareCanceled, EvShareCompleted);
		} else {
			EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
		EnableInput(true);
		EtceteraAndroid.hideProgressDialog();
    }

	void EvShareCanceled()
	{
		
	}
	
	void EvShareCompleted(string text)
	{
	}

	/// <summary>
	/// This can return without writing anything: on Low or VeryLow quality, or with no network. The
	/// polling loop in ShareScreenshotC then times out and reports the save as failed.
	/// </summary>
	void CaptureScreenshot(string pathToScreenshot)
	{
		// Low and very low quality skip the capture entirely.
		if( QualityManager.currentQualityLevel == CustomQualityLevel.Low || QualityManager.currentQualityLevel == CustomQualityLevel.VeryLow ) {
			return;
		}

		if(Application.internetReachability != NetworkReachability.NotReachable) {
			int res = Screen.width;
			int resHeight = Screen.height;
			int max_res = 1024;

			// The height is capped at 1024 pixels and the width scaled in integer steps; a
			// 1920x1080 screen gives 1820x1024.
			if( resHeight > max_res ) {
				res = (res * max_res) / resHeight;
				resHeight = max_res;
			}
			
			Texture2D tex = new Texture2D(res, resHeight, TextureFormat.ARGB32, false);
			RenderTexture rt = RenderTexture.GetTemporary(res, resHeight, 16,
				QualityManager.renderTextureDefaultFormat);
			Camera cam = Camera.mainCamera;
			
			// Game mode first renders the render-layers camera into the texture with a colour
			// clear, then restores its clear mode and target. The GUI camera then renders on top.
			if( isGame ) {
				Camera rlc = RenderLayers.instance.camera;
				rlc.targetTexture = rt;
				rlc.clearFlags = CameraClearFlags.Color;
				rlc.Render();
				
				rlc.clearFlags = CameraClearFlags.Depth;
				rlc.targetTexture = null;

				cam = MenuManager.instance.guiCamera.camera;
			}

			cam.targetTexture = rt;
			cam.Render();
			
			// ReadPixels reads from the active render texture, so rt must be active here. The
			// image is encoded as JPEG at quality 50.
			RenderTexture.active = rt;
			tex.ReadPixels(new Rect(0, 0, res, resHeight), 0, 0);
			JPGEncoder jpg = new JPGEncoder(tex, 50);
			jpg.doEncoding();
			byte[] bytes = jpg.GetBytes();

			// The temporary texture and camera targets are reset before the bytes are written, so
			// the file appears only once complete.
			RenderTexture.ReleaseTemporary(rt);
			RenderTexture.active = null;
			cam.targetTexture = null;

			Destroy( tex );
			File.WriteAllBytes(pathToScreenshot ,bytes);
		}	
	}
}
