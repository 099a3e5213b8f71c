/*
 * Deactivates its GameObject the first time Start runs.
 */
using UnityEngine;

public class MenuHide : MonoBehaviour
{
	void Start() 
	{
		gameObject.SetActive(false);
	}
}
