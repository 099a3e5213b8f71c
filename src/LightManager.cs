/*
 * Blends two lighting setups, a primary and a secondary, by a weight and pushes the result into
 * the scene's light probes, the background materials, the shadow projector, bloom, ambient light
 * and a specular light for the balls. Awake gathers the setups under the "LightSetups" child and
 * the materials of objects tagged "background". LoadLightAnim or SetLightSetup then choose the two
 * setups and a LightConfig, and SetLightConfig loads their lightmaps and binds them to the
 * background materials. Once a config exists, LateUpdate re-applies the blend every frame and
 * advances the animation time that Play starts. A non-null lockedSetup replaces both setups at
 * full weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read back from XML in LoadLightAnim; of its fields, LightManager reads only lerpAnim.
/// </summary>
[Serializable]
public class LightAnim
{
	public string primaryLightSetupID;
	public string secondaryLightSetupID;
	public UnityEngine.AnimationCurve lerpAnim;
	public float animTime;
	public WrapMode wrapMode;
	public string name;
	public float minValue;
	public float random;
	public bool isGenerated;
	public float cosDensity;
	public float constValue;
	public int samples = 200;
	public float amplitude = 1f;
	public Vector2 offset = Vector2.zero;
	public float maxValue = 1f;
	public float frequency = 1f;
	public float frequency2 = 1f;
}
public class LightManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the last LightManager to wake is the one other code reaches.
	/// </summary>
	public static LightManager instance;
	public LightSet[] lightSets;
	public LightProbeGroup probes;
	public ShadowProjector shadowProjector;
	public CustomProjector lightmapProjector;
	public Material[] backgroudMaterials;
	public RenderTexture backgroundLightTexture;
	public RenderTexture backgroundLightTextureNoShadow;
	public Light ballsSpecularLight;
	public GameObject[] backgroundObjects;
	public LightSetup defaultSetup;
	public LightSetup lockedSetup;
	public bool disableBallsSpecular;
	public LightAnimSave[] lightAnimSave;
	/// <summary>
	/// Keyed by each setup's GameObject name, not its id field; two children with the same name
	/// make Add throw in Awake.
	/// </summary>
	public Dictionary<string, LightSetup> lightSetups;
	private LightConfig levelLightConfig;
	private LightConfig lightConfigPrevious;
	private LightSet nextLightSet;
	private WrapMode wrapMode;
	/// <summary>
	/// Reused buffer for the blended probe coefficients, sized to the scene's probe data so it can
	/// be assigned back whole.
	/// </summary>
	private float[] coefficients;
	private string primaryID;
	private string secondaryID;
	private LightSetup primarySetup;
	private LightSetup secondarySetup;
	/// <summary>
	/// Weight of the primary setup: 1 is fully primary, 0 is fully secondary, or black when both
	/// setups are the same.
	/// </summary>
	private float lerpVal = 1f;
	/// <summary>
	/// Runs between 0 and animTimeTotal; the sign of animSpeed gives the direction, and a speed of
	/// 0 holds it still.
	/// </summary>
	private float animTime;
	private float animSpeed;
	private float animTimeTotal;
	private Color particleColor;

	private void Awake ()
	{
		instance = this;
		animTime = 0f;
		animSpeed = 0f;
		lockedSetup = null;
		if (coefficients == null) {
			// Sized once here; ShowProbes may resize it later.
			coefficients = new float[LightmapSettings.lightProbes.coefficients.Length];
		}
		if (lightSetups == null) {
			lightSetups = new Dictionary<string, LightSetup> ();
			Transform setups = transform.FindChild ("LightSetups");
			foreach (Transform setup in setups) {
				LightSetup component = setup.GetComponent<LightSetup> ();
				if (component != null) {
					lightSetups.Add (component.name, component);
				}
			}
		}
		backgroundObjects = GameObject.FindGameObjectsWithTag ("background");
		// Kept parallel to backgroundObjects; entries for objects without a renderer stay null,
		// and UpdateProbes skips them.
		backgroudMaterials = new Material[backgroundObjects.Length];
		ballsSpecularLight.color = Color.white;
		ballsSpecularLight.enabled = true;
		ballsSpecularLight.gameObject.active = true;
		Color dk = Color.gray;
		dk.a = 0f;
		for (int i = 0; i < backgroundObjects.Length; i++) {
			if (backgroundObjects [i].renderer) {
				// Reading renderer.material gives each object its own material instance, so later
				// texture and color changes touch only that object.
				backgroundObjects [i].renderer.material.color = dk;
				backgroudMaterials [i] = backgroundObjects [i].renderer.material;
			}
		}
	}

	private void Start ()
	{
	}

	private void LateUpdate ()
	{
		if (levelLightConfig != null) {
			// Probes and colors are refreshed every frame, but only after a config has been
			// loaded.
			UpdateProbes ();
		}
		if (animTimeTotal > 0f && GameStatusSingleplayer.instance && !GameStatusSingleplayer.instance.IsPaused ()) {
			// Time advances with the game's real-time delta scaled by animSpeed, and only while a
			// singleplayer game exists and is not paused.
			animTime += GameStatusSingleplayer.realtimeDelta * animSpeed;
			WrapMode fWrapMode = wrapMode;
			if (wrapMode == WrapMode.Once) {
				fWrapMode = WrapMode.Once;
			}
			// With animTimeTotal 4 and animTime 4.3: Once and ClampForever clamp to 4 and stop,
			// PingPong clamps to 4 and reverses, and any other mode wraps to 0.3.
			if (animTime >= animTimeTotal) {
				switch (fWrapMode) {
				case WrapMode.ClampForever:
				case WrapMode.Once:
					animTime = animTimeTotal;
					animSpeed = 0f;
					break;
				case WrapMode.PingPong:
					animTime = animTimeTotal;
					animSpeed *= -1f;
					break;
				case WrapMode.Default:
				default:
					animTime -= animTimeTotal;
					break;
				}
			} else if (animTime < 0f && fWrapMode == WrapMode.PingPong) {
				// Going backward under PingPong, dropping below 0 clamps to 0 and turns forward
				// again.
				animTime = 0f;
				animSpeed *= -1f;
			}
		}
	}

	public void LoadLightAnim (int idx)
	{
		// Index 25 becomes 19 and -1 becomes 0, so lightAnimSave needs at least 20 entries.
		idx = Mathf.Clamp (idx, 0, 19);
		LightAnimSave savedAnim = lightAnimSave [idx];
		string resName = "LightAnimations/" + savedAnim.animPath;
		TextAsset textAnim = (TextAsset)Resources.Load (resName, typeof(TextAsset));
		LightAnim lightAnim = null;
		// On a load or parse failure the exception is logged and lightAnim stays null: the level
		// then gets its setups without the animation curve.
		try {
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer (typeof(LightAnim));
			using (System.IO.StringReader sr = new System.IO.StringReader(textAnim.ToString())) {
				lightAnim = (LightAnim)serializer.Deserialize (sr);
			}
		} catch (Exception e) {
			Debug.Log (e);
		}

		if (levelLightConfig == null) {
			levelLightConfig = new LightConfig ();
		}
		levelLightConfig.animTime = savedAnim.animTime;
		// An unknown setup ID logs a warning and falls back to defaultSetup, so both setups are
		// always assigned.
		if (lightSetups.ContainsKey (savedAnim.primaryLightSetupID)) {
			levelLightConfig.primaryLightSetup = lightSetups [savedAnim.primaryLightSetupID];
		} else {

			Debug.LogWarning (savedAnim.primaryLightSetupID + " not found !!!");
			levelLightConfig.primaryLightSetup = defaultSetup;
		}
		if (lightSetups.ContainsKey (savedAnim.secondaryLightSetupID)) {
			levelLightConfig.secondaryLightSetup = lightSetups [savedAnim.secondaryLightSetupID];
		} else {
			Debug.LogWarning (savedAnim.secondaryLightSetupID + " not found !!!");
			levelLightConfig.secondaryLightSetup = defaultSetup;
		}
		levelLightConfig.wrapMode = savedAnim.wrapMode;
		levelLightConfig.lerpAnim = lightAnim != null ? lightAnim.lerpAnim : null;
		// SetLightConfig reads these two fields, so they must be set before the call.
		primarySetup = levelLightConfig.primaryLightSetup;
		secondarySetup = levelLightConfig.secondaryLightSetup;
		SetLightConfig (LightSetupType.Custom, 1f, levelLightConfig);
	}

	public void SetLightConfig (LightSetupType type, float time_scale, LightConfig light_config)
	{
		shadowProjector.Reset ();
		// Duration is levelLightConfig.animTime times time_scale, e.g. 5 s at scale 2 gives 10 s;
		// from light_config only wrapMode is read.
		animTimeTotal = levelLightConfig.animTime * time_scale;
		primarySetup.LoadLightmap ();
		secondarySetup.LoadLightmap ();
		for (int i = 0; i < backgroundObjects.Length; i++) {
			if (backgroundObjects [i] != null && backgroundObjects [i].renderer) {
				// Each background material gets both setups' lightmaps plus the merged render
				// textures, and the shader mixes them.
				backgroudMaterials [i].SetTexture ("_LightTex1", primarySetup.bkgLightmap);
				backgroudMaterials [i].SetTexture ("_LightTex2", secondarySetup.bkgLightmap);
				backgroudMaterials [i].SetTexture ("_LightMergedTex", backgroundLightTexture);
				backgroudMaterials [i].SetTexture ("_LightMergedTexNoShadow", backgroundLightTextureNoShadow);
			}
		}
		if (primarySetup.dynamicLight) {
			primarySetup.dynamicLight.active = true;
		}
		if (secondarySetup.dynamicLight) {
			secondarySetup.dynamicLight.active = true;
		}
		wrapMode = light_config.wrapMode;
		// Animation restarts at 0 and stays stopped until Play sets a speed.
		animTime = 0f;
		animSpeed = 0f;
		UpdateProbes ();
		// When the quality setting disables animated scene lights the component is disabled, which
		// stops LateUpdate and with it the per-frame updates.
		enabled = QualityManager.selected.animateSceneLights;
	}

	public void SetLightSet (LightSet light_set)
	{
		Debug.Log ("SetLightSet");
		lightConfigPrevious = levelLightConfig;
		nextLightSet = light_set;
	}

	public void SetLightSetup (int light_set, string primary_id, string secondary_id)
	{
		// The old setups' dynamic lights are switched off before the swap and the new ones
		// switched on afterwards.
		if (primarySetup && primarySetup.dynamicLight) {
			primarySetup.dynamicLight.active = false;
		}
		if (secondarySetup.dynamicLight) {
			secondarySetup.dynamicLight.active = false;
		}
		// A negative light_set keeps the current config and changes only the setups.
		if (light_set >= 0) {
			levelLightConfig = lightSets [light_set].Convert ();
		}

		animTimeTotal = levelLightConfig.animTime;
		// A new setup is accepted only if its ID is non-empty and its coefficient count matches
		// the current one, so the per-index blend in UpdateProbes lines up; otherwise the old
		// setup stays and a warning is logged.
		if (primary_id.Length > 0 && primarySetup.GetCoefficientsSize () == lightSetups [primary_id].GetCoefficientsSize ()) {
			primaryID = primary_id;
			primarySetup = lightSetups [primaryID];
		} else {

			Debug.LogWarning ("Wrong primary coefficients data !");
		}
		if (secondary_id.Length > 0 && secondarySetup.GetCoefficientsSize () == lightSetups [secondary_id].GetCoefficientsSize ()) {
			secondaryID = secondary_id;
			secondarySetup = lightSetups [secondaryID];
		} else {
			Debug.LogWarning ("Wrong secondary coefficients data !");
		}
		primarySetup.LoadLightmap ();
		secondarySetup.LoadLightmap ();
		for (int i = 0; i < backgroundObjects.Length; i++) {
			if (backgroundObjects [i].renderer) {
				backgroudMaterials [i].SetTexture ("_LightTex1", primarySetup.bkgLightmap);
				backgroudMaterials [i].SetTexture ("_LightTex2", secondarySetup.bkgLightmap);
				backgroudMaterials [i].SetTexture ("_LightMergedTex", backgroundLightTexture);
				backgroudMaterials [i].SetTexture ("_LightMergedTexNoShadow", backgroundLightTextureNoShadow);
			}
		}
		if (primarySetup.dynamicLight) {
			primarySetup.dynamicLight.active = true;
		}
		if (secondarySetup.dynamicLight) {
			secondarySetup.dynamicLight.active = true;
		}
		UpdateProbes ();
	}

	private void UpdateProbes ()
	{
		// Without a curve, or with an empty one, the weight stays 1, fully primary; with a curve
		// but no duration it is 0.
		float lerp = 1f;
		float coeff = 1f;
		if (QualityManager.selected.animateSceneLights && animTimeTotal > 0f) {
			// Progress from 0 to 1, e.g. animTime 2 of 8 gives 0.25; with scene animation off it
			// stays 1, so the curve is read at its end.
			coeff = animTime / animTimeTotal;
		}
		if (levelLightConfig.lerpAnim != null && levelLightConfig.lerpAnim.keys.Length > 0) {
			if (animTimeTotal > 0f) {
				lerp = Mathf.Clamp01 (levelLightConfig.lerpAnim.Evaluate (coeff));
			} else {
				lerp = 0f;
			}
		}
		lerpVal = lerp;
		LightSetup s1 = primarySetup;
		LightSetup s2 = secondarySetup;
		if (lockedSetup != null) {
			// A locked setup shows at full weight, and the probe coefficients are left unchanged
			// further down.
			s1 = s2 = lockedSetup;
			lerpVal = lerp = 1f;
		} else {
			lerpVal = lerp = GetLightmapLerp ();
		}
		Color bkgDiffuse = Color.white;
		Color bkgEmissive = Color.black;
		Color shadowColor = Color.black;
		Color ambientColor = Color.black;
		Color bloomFilter = Color.black;
		Color bloomCutoff = Color.black;
		// Two setups mix as Lerp(secondary, primary, lerp), so 0.25 gives 75% secondary; with one
		// setup its values are scaled by lerp, fading to black at 0, and the shadow projector gets
		// a different merge LOD.
		if (s1 != s2) {
			shadowProjector.lightmapMergeLOD = 96;
			bkgDiffuse = Color.Lerp (s2.bkgDiffuse, s1.bkgDiffuse, lerp);
			bkgEmissive = Color.Lerp (s2.bkgEmissive, s1.bkgEmissive, lerp);
			shadowColor = Color.Lerp (s2.shadowColor, s1.shadowColor, lerp);
			ambientColor = Color.Lerp (s2.ambientColor, s1.ambientColor, lerp);
			bloomFilter = Color.Lerp (s2.bloomFilter, s1.bloomFilter, lerp);
			bloomCutoff = Color.Lerp (s2.bloomCutoff, s1.bloomCutoff, lerp);
			ballsSpecularLight.color = Color.Lerp (s2.ballSpecular, s1.ballSpecular, lerp);
			ballsSpecularLight.intensity = Mathf.Lerp (s2.ballSpecularIntensity, s1.ballSpecularIntensity, lerp);
		} else {
			shadowProjector.lightmapMergeLOD = 94;
			bkgDiffuse = s1.bkgDiffuse * lerp;
			bkgEmissive = s1.bkgEmissive * lerp;
			shadowColor = s1.shadowColor * lerp;
			ambientColor = s1.ambientColor * lerp;
			bloomFilter = s1.bloomFilter * lerp;
			bloomCutoff = s1.bloomCutoff * lerp;
			ballsSpecularLight.color = s1.ballSpecular * lerp;
			ballsSpecularLight.intensity = s1.ballSpecularIntensity * lerp;
		}
		// Position-independent color handed out by GetColorAtPosition.
		particleColor = bkgEmissive + ambientColor;
		shadowProjector.shadowColor = shadowColor;
		BloomRenderer.instance.filterColor = bloomFilter;
		BloomRenderer.instance.cutoffColor = bloomCutoff;
		foreach (Material mat in backgroudMaterials) {
			if (mat) {
				mat.SetColor ("_DiffuseColor", bkgDiffuse);
				mat.SetColor ("_LerpColor", Color.white * lerp);
			}
		}
		RenderSettings.ambientLight = ambientColor;
		// Writes the enabled flag only when it differs from the wanted state.
		if (disableBallsSpecular == ballsSpecularLight.enabled) {
			ballsSpecularLight.enabled = !disableBallsSpecular;
		}
		if (coefficients == null || coefficients.Length == 0) {
			return;
		}
		if (lockedSetup != null) {
			return;
		}
		// c1 and c2 are indexed up to coefficients.Length, so each setup's array must be at least
		// as long as the scene's probe data.
		float[] c1 = s1.GetCoefficients ();
		if (s1 != s2) {
			float[] c2 = s2.GetCoefficients ();
			for (int j = 0; j < coefficients.Length; j++) {
				coefficients [j] = Mathf.Lerp (c2 [j], c1 [j], lerp);
			}
		} else {
			for (int k = 0; k < coefficients.Length; k++) {
				coefficients [k] = c1 [k] * lerp;
			}
		}
		// The result has to be assigned back to take effect.
		LightmapSettings.lightProbes.coefficients = coefficients;
	}

	public void ShowProbes (float[] coeff)
	{
		// Coefficients of a different length than the scene's probe data are ignored. Each
		// LateUpdate with a config and no lock overwrites what is set here.
		if (LightmapSettings.lightProbes.coefficients.Length == coeff.Length) {
			if (coefficients == null || coefficients.Length != coeff.Length) {
				coefficients = new float[coeff.Length];
			}
			for (int i = 0; i < coefficients.Length; i++) {
				coefficients [i] = coeff [i];
			}
			LightmapSettings.lightProbes.coefficients = coefficients;
		}
	}

	public Color GetColorAtPosition (Vector3 pos)
	{
		// pos is ignored; every position gets the same color from the last UpdateProbes.
		return particleColor;
	}

	public Texture2D GetPrimaryLightmap ()
	{
		if (primarySetup) {
			return primarySetup.bkgLightmap;
		}
		// Returns null before any setup has been chosen.
		return null;
	}

	public Texture2D GetSecondaryLightmap ()
	{
		if (secondarySetup) {
			return secondarySetup.bkgLightmap;
		}
		return null;
	}

	public float GetLightmapLerp ()
	{
		return lerpVal;
	}

	public void SetBackgroundShaderLOD (int lod)
	{
		foreach (Material backgroudMaterial in backgroudMaterials) {
			// maximumLOD belongs to the shader, so materials that share a shader all change
			// together.
			if (backgroudMaterial != null && backgroudMaterial.shader.maximumLOD != lod) {
				backgroudMaterial.shader.maximumLOD = lod;
			}
		}
	}

	public void Play ()
	{
		// Runs forward from the current time; nothing advances while animTimeTotal is 0.
		animSpeed = 1f;
	}
}
