/*
 * Turns on the whole failure screen and plays its plate animation when faded in.
 */
using UnityEngine;

public class GuiFailed : MonoBehaviour 
{
    public GameObject plate;
    
    private void Start()
    {
    }
	
	private void OnFadeIn()
	{
        gameObject.SetActiveRecursively(true);

        plate.animation.Play();
    }
}
