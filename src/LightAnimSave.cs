using System;
using UnityEngine;

/// <summary>
/// One saved level light animation: setup IDs, the curve file under Resources/LightAnimations and
/// its timing.
/// </summary>
[Serializable]
public class LightAnimSave
{
	public string primaryLightSetupID;
	public string secondaryLightSetupID;
	public string animPath;
	public float animTime;
	public WrapMode wrapMode;
}
