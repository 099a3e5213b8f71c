/*
 * Slides a plate in or out with a matching sound. It points every child MenuButton's pivot at this
 * object so that their Show and Hide messages reach it.
 */
using UnityEngine;

public class GuiTogglePlate : MonoBehaviour
{
    public AnimationClip slideIn;
    public AudioClip audioSlideIn;

    public AnimationClip slideOut;
    public AudioClip audioSlideOut;

    void Awake()
    {
        AudioManager.LoadSFX(ref audioSlideIn);
        AudioManager.LoadSFX(ref audioSlideOut);

        var buttons = gameObject.GetComponentsInChildren<MenuButton>();
        foreach (var button in buttons)
        {
            button.pivot = gameObject;
        }
        // Cleared so the first Show or Hide always plays, since each of them only acts when the
        // current clip differs.
        animation.clip = null;
    }

    public void Show()
    {
        // Repeated Show calls while slideIn is already the clip do nothing, so the animation and
        // sound do not restart.
        if (animation.clip != slideIn)
        {
            animation.clip = slideIn;
            animation.Play();

            if (audioSlideIn)
            {
                AudioSource.PlayClipAtPoint(audioSlideIn, Vector3.zero);
            }
        }
    }

    public void Hide()
    {
        if (animation.clip != slideOut)
        {
            animation.clip = slideOut;
            animation.Play();

            if (audioSlideOut)
            {
                AudioSource.PlayClipAtPoint(audioSlideOut, Vector3.zero);
            }
        }
    }

    private void Back()
    {
        MenuManager.instance.DelayedBack();
        gameObject.SetActiveRecursively(false);
    }
}
