using UnityEngine;

/// <summary>
/// The camera that composes the game's layers (background camera, scene, bloom) on screen. After
/// the scene it draws CameraControl's blend of the sharp and blurred frame, and UpdateBlur there
/// moves the blur on and ends the un-blur.
/// </summary>
[RequireComponent(typeof(Camera))]
public class RenderLayers : MonoBehaviour
{
	public static RenderLayers instance;
	public bool renderBloom = true;
	public Camera backgroundCamera;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	void OnPostRender()
	{
		CameraControl cc = CameraControl.instance;
		// A blend alpha above zero means the blurred frame stands in for the scene.
		if(cc && cc.UpdateBlur() > 0.0f)
		{
			Graphics.Blit(cc.renderTexture, null, cc.blendMaterial, 0);
		}
	}
}
