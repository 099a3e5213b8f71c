/*
 * A can that sets its type back to Default before the base destroy handling runs.
 */
using UnityEngine;

public class PuszkaENDless : Puszka
{
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		type = DynamicObjectType.Default;
		base.OnDestroy();
	}
}
