/*
 * Holds a menu button's settings and visual behaviour: a pulse for newly unlocked world buttons, a
 * short press-in along local z, lock state, sound and a physics detach. Push sets a 0.1 s timer
 * that Update turns into press depth. A button with a parentButton forwards its pushes to that
 * parent and resets its scale when Lock is called. Show and Hide are sent by message to the pivot
 * object, which GuiTogglePlate assigns for its child buttons. Awake caches the start position,
 * scale and rotation that Update, Lock and OnDisable restore.
 */
using UnityEngine;
using System;

public class MenuButton : MonoBehaviour
{
    public ButtonType buttonType;
    public int intValue;
    public bool locked;
    public GameObject lockIcon;
    public MenuObject activateMenu;
    public bool backupPosition = true;
    public AnimationClip animationClip;
	public AnimationCurve animationTimeModifier;
    public float delay;
    public HandleTouch handleTouch;
    public bool ignorePressAnim;
    public bool ignorePressSfx;
    public bool oneTime;

    public Transform buttonBody;

    public AudioClip customSfx;

    public MenuButton parentButton;

    public GameObject pivot;

    private bool isShowed;
    private bool isKinematic;

    [HideInInspector]
    public bool isSelected;

    private float pushTimer;
    private float pushDepth;

    private bool detached;

	public GameObject googleIcon;

    public Transform icon; 

    public AnimationCurve unlockedAnimation;
    public float unlockedAnimationTime;

    private Vector3 startLocalPosition;
    private Vector3 startlocalScale;
    private Quaternion startRotation;

    public void Awake()
    {
        if (buttonType == ButtonType.UnlockAll)
        {
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs for
            // this button.
            Destroy(gameObject);
        }

        if (buttonType == ButtonType.Facebook || buttonType == ButtonType.Twitter)
        {
            delay = 0.25f;
        }

        if (googleIcon)
		{
            // The Google icon shows while not signed in and then follows the event. The handler is
            // removed in OnDestroy under the same googleIcon check.
            googleIcon.SetActive(!IDPlayGameServices.isAuthenticated);
            IDPlayGameServices.ShowGooglePlusIconsEvent += EvShowGooglePlusIcons;
		}

        if (buttonType == ButtonType.Leaderboards)
        {
            // Leaderboard buttons take intValue from a MenuButton on their parent object, when one
            // exists.
            MenuButton button = transform.parent.gameObject.GetComponent<MenuButton>();
            if (button)
            {
                intValue = button.intValue;
            }
        }

        // buttonBody defaults to this transform; it is what the press motion moves.
        if (buttonBody == null)
        {
            buttonBody = transform;
        }

        startLocalPosition = buttonBody.localPosition;

        if (icon != null)
        {
            startlocalScale = icon.localScale;
        }
        else
        {
            startlocalScale = buttonBody.localScale;
        }

        startRotation = buttonBody.rotation;

        detached = false;

        AudioManager.LoadSFX(ref customSfx);
    }

    void OnDestroy()
    {
        if (googleIcon)
        {
            IDPlayGameServices.ShowGooglePlusIconsEvent -= EvShowGooglePlusIcons;
        }
    }

    private void EvShowGooglePlusIcons(bool show)
    {
        if (googleIcon)
        {
            googleIcon.SetActive(show);
        }
    }

    void Update()
    {
        if (unlockedAnimationTime > float.Epsilon)
        {
            // newly unlocked worlds pulse animation
            float factor = (Mathf.Sin(Time.time / (unlockedAnimationTime / (Mathf.PI * 2.0f))) * 0.1f) + 0.9f;

            if (icon != null)
            {
                icon.localScale = startlocalScale * factor;
            }
            else
            {
                transform.localScale = startlocalScale * factor;
            }
        }

        // Returns while detached so that physics, not the press motion, moves the button. It also
        // returns while idle so buttonBody keeps any position set elsewhere.
        if(detached || (pushTimer <= 0.0f && pushDepth <= 0.0f))
        {
            return;
        }

        // While the timer runs, depth eases toward 1 by pressAnimSpeed each frame; afterwards it
        // eases back toward 0 by releaseAnimSpeed.
        if (pushTimer > 0.0f)
        {
            pushTimer -= Time.deltaTime;
            if (pushDepth < 1.0f)
            {

                pushDepth = Mathf.Lerp(pushDepth, 1.0f, MenuManager.instance.pressAnimSpeed);
            }
        }
        else if (pushDepth > 0.0f)
        {
            pushDepth = Mathf.Lerp(pushDepth, 0.0f, MenuManager.instance.releaseAnimSpeed);
        }

        pushDepth = Mathf.Clamp01(pushDepth);

        Vector3 absolutePosition = startLocalPosition;
        // Depth 1 moves the body pressAnimDepth along local z from its start.
        absolutePosition.z += pushDepth * MenuManager.instance.pressAnimDepth;
        buttonBody.localPosition = absolutePosition;
    }

    void OnDisable()
    {
        // Undoes Detach when the object is disabled: removes the added rigidbody and restores the
        // start position and rotation.
        if(detached)
        {
            Destroy(rigidbody);
            transform.localPosition = startLocalPosition;
            transform.rotation = startRotation;
            detached = false;
        }

        if (gameObject.active && rigidbody && backupPosition)
        {
            transform.localPosition = startLocalPosition;
        }
    }

    public void Lock(bool val)
    {
        // locked only changes when a lockIcon is assigned; without one, the call leaves locked as
        // it was.
        if (lockIcon)
        {
            locked = val;
            if (locked)
            {
                lockIcon.active = true;
            }
            else
            {
                lockIcon.active = false;
            }
        }

        if (parentButton != null)
        {
			
            if (icon != null)
            {
                icon.localScale = startlocalScale;
            }
            else
            {
                transform.localScale = startlocalScale;
            }

            // intValue is one-based, so 3 refers to world index 2.
            int worldId = intValue - 1;

            // The pulse stops for good once the world is locked, already launched or has a score,
            // so only fresh unlocked worlds keep pulsing.
            if (buttonType == ButtonType.World)
            {
                if (locked || GameSettings.instance.IsWorldLaunched(worldId) || GameSettings.instance.GetWorldScore(worldId) > 0)
                {
                    unlockedAnimationTime = 0.0f;
                }
            }
            else if (buttonType == ButtonType.Classic)
            {
                if (locked || GameSettings.instance.IsEndlessLaunched(worldId) || GameSettings.instance.GetWorldScoreClassic(worldId) > 0)
                {
                    unlockedAnimationTime = 0.0f;
                }
            }
        }
    }

	
    public void Show()
    {
        if(pivot)
        {
            pivot.SendMessage("Show", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Hide()
    {
        if (pivot)
        {
            pivot.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Push()
    {
        // A press on a child button animates the parent instead.
        if (parentButton != null)
        {
            parentButton.Push();
        }
        else
        {
            pushTimer = 0.1f;
        }
    }

    public void PlayCustomSfx()
    {
        // Uses the button's own AudioSource when present; otherwise plays a one-shot at the
        // button's position.
        if (audio)
        {
            audio.enabled = true;
            audio.clip = customSfx;
            audio.Play();
        }
        else
        {
            AudioSource.PlayClipAtPoint(customSfx, transform.position);
        }
    }

    public void Detach()
    {
        // Runs once, because the added rigidbody blocks later calls until OnDisable removes it.
        if (!rigidbody)
        {
            detached = true;
            locked = true;
            gameObject.AddComponent<Rigidbody>();
            rigidbody.drag = 0.0f;
            rigidbody.angularDrag = 0.35f;
            rigidbody.mass = 10.0f;

            // insideUnitCircle lies in the x-y plane; the 90° turn about x moves it into x-z, so
            // the random torque, up to 3 long, is horizontal.
            Vector3 torque = Quaternion.Euler(90.0f, 0.0f, 0.0f) * UnityEngine.Random.insideUnitCircle * 3.0f;
            Vector3 force = UnityEngine.Random.insideUnitSphere * 10.0f;

            rigidbody.AddTorque(torque, ForceMode.Impulse);
            rigidbody.AddForce(force, ForceMode.Impulse);
        }
    }
}
