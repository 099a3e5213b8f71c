/*
 * On destruction, destroys the materials of its renderer and of its particle system's renderer,
 * where present.
 */
using UnityEngine;

public class DestroyMaterial : MonoBehaviour 
{
	void OnDestroy()
	{
		if(renderer && renderer.material)
			UnityEngine.Object.Destroy(renderer.material);
		if(particleSystem && particleSystem.renderer.material)
			UnityEngine.Object.Destroy(particleSystem.renderer.material);
	}
}
