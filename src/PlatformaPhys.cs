/*
 * Holds a start and end point and gives them no behaviour, since Start and Update are empty.
 */
using UnityEngine;

public class PlatformaPhys : MonoBehaviour
{
	public Vector3 startPoint;
	public Vector3 endPoint;

	void Start()
	{
	
	}

	void Update()
	{
		
	}
}
