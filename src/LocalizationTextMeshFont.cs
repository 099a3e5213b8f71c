/*
 * Text mesh whose language events leave its text, style and case untouched.
 */
using UnityEngine;

public class LocalizationTextMeshFont : LocalizationTextMesh 
{
	protected override void UpdateText()
	{
		
	}
}
