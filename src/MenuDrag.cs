/*
 * Turns a drag across this object's collider into a button press. The hit point at mouse-down is
 * the anchor; once the drag along its larger axis exceeds activationDistance, the button for that
 * direction goes to MenuManager.HandleButton.
 */
using UnityEngine;

public class MenuDrag : MonoBehaviour
{
    public Camera guiCamera;

    public float activationDistance = 0.25f;

    public MenuButton activateLeft;
    public MenuButton activateRight;
    public MenuButton activateUp;
    public MenuButton activateDown;

    private Vector3 grabPosition;
    private bool grabbed;

    private bool playSfx;

    void Start()
    {
    }

    void Update()
    {
        // Disabled input drops any grab, so a drag started before input was turned off cannot fire
        // later.
        if (!MenuManager.instance || MenuManager.instance.IsInputEnabled() == false)
        {
            grabbed = false;
            return;
        }
   
        if (Input.GetMouseButtonUp(0))
        {
            grabbed = false;
        }
        
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0f))
        {
            grabbed = true;
            grabPosition = hit.point;
        }

        if (!grabbed)
        {
            return;
        }
        
        // Points off the collider give no hit, so the drag only counts while the pointer stays
        // over it.
        if (grabbed && Input.GetMouseButton(0) && collider.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0f))
        {
            Vector3 mouseDelta = hit.point - grabPosition;
            
            // The larger axis wins. With activationDistance 0.25, a delta of (-0.3, 0.1) picks
            // left, while (0.2, 0.1) picks nothing yet.
            if (Mathf.Abs(mouseDelta.x) > Mathf.Abs(mouseDelta.y))
            {
                if (mouseDelta.x < -activationDistance)
                {
                    ActivateButton(activateLeft);
                }
                else if (mouseDelta.x > activationDistance)
                {
                    ActivateButton(activateRight);
                }
            }
            else
            {
                if (mouseDelta.y < -activationDistance)
                {
                        ActivateButton(activateDown);
                }
                else if (mouseDelta.y > activationDistance)
                {
                    ActivateButton(activateUp);
                }
            }
        }
    }
    
    private void ActivateButton(MenuButton button)
    {
        // Clearing grabbed makes one drag fire one button; a missing button leaves the drag going.
        if (button != null)
        {
            grabbed = false;
            MenuManager.instance.HandleButton(button, 0, false);
        }
    }
}
