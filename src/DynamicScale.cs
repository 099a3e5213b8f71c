/*
 * Removes the object when it is marked as a helper platform; otherwise it widens its box collider
 * to match the screen's aspect ratio.
 */
using UnityEngine;

public class DynamicScale : MonoBehaviour {

	public bool helperPlatform = true;
	
	// Use this for initialization
	
	void Awake()
	{
	
	}
	
	void Start () 
	{
	
		if( helperPlatform == true )
		{
			Destroy( this.gameObject );
		}
	
		BoxCollider box = (BoxCollider)collider;
		Vector3 vector_temp = box.size;
		
		// Width grows with aspect ratio and depth: at 1920x1080 and z = 4, 1.778 × 9.8 + 1 ≈ 18.4.
		vector_temp.x = Screen.width/(float)Screen.height * 9.8f + transform.localPosition.z * 0.25f;
		
		box.size = vector_temp;
		
		
	
	}
}
