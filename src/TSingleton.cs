using UnityEngine;

// Base of the game's service objects: the one live instance of T, found in the scene or made on first use, kept across scenes.
public class TSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T singleton {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}
