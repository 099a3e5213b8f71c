using System;
using UnityEngine;

/// <summary>
/// A level's light animation: the two light setups it blends between, the blend curve over
/// animTime seconds and how it wraps.
/// </summary>
[Serializable]
public class LightConfig
{
	public LightSetup primaryLightSetup;
	public LightSetup secondaryLightSetup;
	public AnimationCurve lerpAnim;
	public float animTime;
	public WrapMode wrapMode;
}
