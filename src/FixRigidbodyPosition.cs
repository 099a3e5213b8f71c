/*
 * Records the starting pose on Awake and restores it when the component is disabled while its
 * object stays active.
 */
using UnityEngine;

public class FixRigidbodyPosition : MonoBehaviour {
			
	private Vector3 startPosition;
	private Quaternion startRotation;	
	
	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}
	
	void OnDisable()
	{
		if(gameObject.activeSelf){
			transform.position = startPosition;
			transform.rotation = startRotation;
		}
	}
}
