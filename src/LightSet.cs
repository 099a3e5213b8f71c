/*
 * Holds inspector-edited animation settings for a light set; Convert copies only the curve, the
 * duration and the wrap mode into a new LightConfig for SetLightSetup.
 */
using System;
using UnityEngine;

public class LightSet : MonoBehaviour {
	public string primaryLightSetupID;
	public string secondaryLightSetupID;
	public AnimationCurve lerpAnim;
	public float animTime;
	public WrapMode wrapMode;
	public float minValue;
	public float random;
	public int samples = 200;
	public float amplitude = 1f;
	public Vector2 offset = Vector2.zero;
	public float maxValue = 1f;
	public float frequency = 1f;
	public float frequency2 = 1f;
	public LightAnim lightAnim;
	private void OnActivate ()
	{
	}

	public LightConfig Convert ()
	{
		return new LightConfig {
			lerpAnim = lerpAnim,
			animTime = animTime,
			wrapMode = wrapMode
		};
	}
}
