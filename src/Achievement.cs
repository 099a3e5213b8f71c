/*
 * Holds an achievement's identifier and its completion percentage, starting at zero.
 */
using UnityEngine;
using P31RestKit;

public class Achievement
{
	public string identifier;
	public float percentComplete = 0.0f;

}
