/*
 * Shows the tutorial plate. SelectTutorial puts a texture from Resources on the plate and hangs
 * the level's tutorial prefab from the pivot. OnFadeIn slides the pivot in through GuiTogglePlate,
 * and OnFadeOut turns off the shadow projector that SelectTutorial turned on.
 */
using UnityEngine;

public class GuiTutorial : MonoBehaviour
{
    public GameObject plate;
    public GameObject pivot;

    private void OnFadeIn()
    {
        gameObject.SetActiveRecursively(true);
        GuiTogglePlate plate_pivot = pivot.GetComponent<GuiTogglePlate>();
        plate_pivot.Show();
    }

    private void OnFadeOut()
    {
        MenuManager.instance.menuShadowProjector.SetActive(false);
    }

    public bool SelectTutorial(string texture_name)
    {
        Texture2D texture = (Texture2D)Resources.Load("Textures/Tutorials/" + texture_name, typeof(Texture2D));
        // Applied even when the load fails, which leaves the plate without a texture.
        plate.renderer.material.mainTexture = texture;

        GameObject tutorialPrefab = GameStatusSingleplayer.instance.levelConfig.tutorialPrefab;

        if (tutorialPrefab)
        {
            MenuManager.instance.menuShadowProjector.SetActive(true);
            GameObject obj = LevelSpawner.instance.SpawnObject(tutorialPrefab);
            // The prefab is parented under the pivot, and its chains spring joint is tied to the
            // pivot's rigidbody, so it moves with the sliding plate.
            obj.transform.parent = pivot.transform;
            Transform chain_obj = obj.transform.Find("chains");
            if (chain_obj)
            {
                SpringJoint joint = chain_obj.gameObject.GetComponent<SpringJoint>();
                if (joint)
                {
                    joint.connectedBody = pivot.rigidbody;
                }
            }
        }


        // The result reports only whether the texture was found; the prefab is spawned either way.
        if (texture == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
