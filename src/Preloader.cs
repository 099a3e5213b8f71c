using UnityEngine;

/// <summary>
/// The boot splash shown until the menu loads; Loader destroys it through instance.
/// </summary>
public class Preloader : MonoBehaviour
{
	public static Preloader instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
}
