/*
 * Switches the menu manager to the assigned menu, skipping when either is missing.
 */
using UnityEngine;

public class MenuLauncher : MonoBehaviour
{
    public MenuObject menu;

    void SwitchMenu()
    {
        if (MenuManager.instance && menu != null)
        {
            MenuManager.instance.SwitchToMenu(menu);
        }
    }
}
