/*
 * Marks its object as a solid prop by setting the dynamic-object type in Awake.
 */
using UnityEngine;

public class PropSolid : DynamicObject
{
	void Awake()
	{
		type = DynamicObjectType.PropSolid;
	}
}
