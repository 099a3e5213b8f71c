/*
 * Shows the congratulations plate for at most one unlock when faded in, chosen in this order:
 * full-version purchase, coming soon, then a newly unlocked world. Flags on the game status decide
 * which plate appears, and its icon texture is loaded from Resources before it is shown.
 */
using UnityEngine;

public class GuiCongratulations : MonoBehaviour
{
    public GameObject pivot;
    public TextMesh unlockWorldNameText;
    public TextMesh unlockEndlessNameText;
    public GameObject unlockWorld;
    public GameObject unlockEndless;
    public GameObject unlockComingSoon;
	public GameObject unlockBuyFull;
    public Renderer worldIcon;
    public Renderer endlessIcon;
    public Renderer comingSoonIcon;
	public Renderer buyFullIconL;
	public Renderer buyFullIconR;

    private void OnFadeIn()
    {
        // All unlock plates start hidden so only the chosen one is visible, even when this screen
        // is shown again.
        unlockWorld.SetActive(false);
        unlockEndless.SetActive(false);
        unlockComingSoon.SetActive(false);
        unlockBuyFull.SetActive(false);
        MenuManager.instance.menuShadowProjector.SetActive(true);

		if(GameStatusSingleplayer.instance.unlockedBuyFull)
		{
			// The flag is cleared here so the plate shows only once; the coming-soon flag is
			// handled the same way.
			GameStatusSingleplayer.instance.unlockedBuyFull = false;
			
			string resourceStr = "Textures/Plates/menu_screenL";
            Texture2D texture = (Texture2D)Resources.Load(resourceStr, typeof(Texture2D));
            buyFullIconL.material.mainTexture = texture;
			
			resourceStr = "Textures/Plates/menu_screenR";
            texture = (Texture2D)Resources.Load(resourceStr, typeof(Texture2D));
            buyFullIconR.material.mainTexture = texture;
			
			unlockBuyFull.SetActive(true);
		}
        else if(GameStatusSingleplayer.instance.unlockedComingSoon)
        {
            GameStatusSingleplayer.instance.unlockedComingSoon = false;

            string resourceStr = "Textures/Plates/menu_plate_w05";
            Texture2D texture = (Texture2D)Resources.Load(resourceStr, typeof(Texture2D));
            comingSoonIcon.material.mainTexture = texture;

            unlockComingSoon.SetActive(true);
        }
        else if(GameStatusSingleplayer.instance.unlockedWorld > 0)
        {
            // unlockedWorld counts from 1, so a value of 1 reads world index 0; this flag is not
            // cleared here.
            string worldName = GameSettings.instance.GetWorldName(GameStatusSingleplayer.instance.unlockedWorld - 1).ToLower();

            // World icon
			string resourceStr = "Textures/Plates/menu_plate_" + worldName;
            // The texture path ends with the lower-cased world name.
            Texture2D texture = (Texture2D)Resources.Load(resourceStr, typeof(Texture2D));
            worldIcon.material.mainTexture = texture;

            unlockWorld.SetActive(true);
			if(unlockWorldNameText != null)
			{
                unlockWorldNameText.text = GameSettings.instance.GetFullName(GameStatusSingleplayer.instance.unlockedWorld - 1);
			}

			// The name text and its localization component are both optional.
			LocalizationTextMesh loc = unlockWorldNameText != null ? unlockWorldNameText.gameObject.GetComponent<LocalizationTextMesh>() : null;
			if(loc != null)
			{
				loc.SetForced(true);
				loc.UpdateCharacterSize();
			}
        }
        
        // The pivot animates in even when no unlock plate was chosen.
        pivot.SetActive(true);
        pivot.animation.Play();
    }
}
