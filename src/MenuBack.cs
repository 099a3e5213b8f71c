/*
 * Shows or hides a back control by playing animIn or animOut on the pivot. The pivot starts
 * inactive and is only deactivated again by Hide.
 */
using UnityEngine;

public class MenuBack : MonoBehaviour
{
	public AnimationClip animIn;
	public AnimationClip animOut;
	public GameObject pivot;
	public float backPositionMultipier = 0.02f;

	[HideInInspector]
	public bool active = false;
	private Vector3 startPosition;

    void Awake()
    {
		active = false;
		startPosition = pivot.transform.localPosition;
        pivot.gameObject.SetActive(false);
    }

    public void Show(bool show)
    {
        if (show)
        {
            // Each clip plays only on a real change of state, so repeated calls do not restart it.
            if (!pivot.gameObject.activeSelf)
            {
                pivot.gameObject.SetActive(true);

                animation.clip = animIn;
                animation.Play();
            }
        }
        else
        {
            if (pivot.gameObject.activeSelf)
            {
                animation.clip = animOut;
                animation.Play();
            }
        }

		// Records the latest request even when no animation played.
		active = show;
    }

    private void Hide()
    {
        pivot.gameObject.SetActive(false);
    }
}
