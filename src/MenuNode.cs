/*
 * Holds references to the menu nodes linked to this one.
 */
using UnityEngine;

public class MenuNode : MonoBehaviour
{
	public MenuNode[] connectedNodes;
}
