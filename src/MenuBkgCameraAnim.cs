/*
 * Moves the background camera by a fraction of the main camera's position, giving a parallax
 * offset, and assigns rising render queues to the listed objects.
 */
using UnityEngine;

public class MenuBkgCameraAnim : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 startPositionMainCamera;
    private Transform mainCamera;

    public GameObject[] renderQueue;

    public float speed = 0.1f;

    void Start()
    {
        startPosition = transform.position;
        mainCamera = Camera.main.transform;
        startPositionMainCamera = Vector3.zero;

        if (RenderLayers.instance)
        {
            RenderLayers.instance.backgroundCamera = camera;
        }

        // Queues start at 1000 and rise by one per array entry. An object without a renderer gives
        // its queue to each direct child instead.
        int idx = 1000;
        foreach (GameObject go in renderQueue)
        {
	        if (go.renderer)
	        {
	        	go.renderer.material.renderQueue = idx;
	        }
	        else 
	        {
	        	foreach (Transform child in go.transform) 
	    		{
					child.renderer.material.renderQueue = idx;
	    		}
	        }
	        idx++;
        }
     }

    void Update()
    {
        Vector3 delta = mainCamera.position - startPositionMainCamera;
        // Example: with speed 0.1 and the main camera at (10, 0, 0), this camera sits 1 unit right
        // of its start.
        transform.position = startPosition + delta * speed;
    }
}
