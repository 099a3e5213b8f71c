/*
 * Describes one lighting state: colors for background, shadow, ambient, bloom and ball specular, a
 * background lightmap loaded from Resources by path, an optional dynamic light, and light-probe
 * coefficients read on demand from a binary asset.
 */
using System;
using UnityEngine;

/// <summary>
/// Textures are left out of XML; only their names are stored.
/// </summary>
[Serializable]
public class LightBkgSample
{
	[System.Xml.Serialization.XmlIgnore]
	public Texture2D texture;
	public string textureName;
	[System.Xml.Serialization.XmlIgnore]
	public Texture2D textureMask;
	public string textureMaskName;
	public LightLayerMode layerMode;
	public float intensity = 1f;
	public Color colorMult = Color.white;
	public bool enabled = true;
}
public class LightSetup : MonoBehaviour {
	public string id;
	public Color bkgDiffuse;
	public Color bkgEmissive;
	public Color bkgAmbient;
	public LightBkgSample[] bkgLightSamples;
	public Texture2D bkgShadow;
	public string bkgShadowName;
	public Color shadowColor;
	public Color ambientColor;
	public Color bloomFilter;
	public Color bloomCutoff;
	public float skyLightIntensity;
	public Light dynamicLight;
	private float[] coefficients;
	public string bkgLightmapPath;
	public Texture2D bkgLightmap;
	public Color ballSpecular = Color.white;
	public float ballSpecularIntensity = 0.11f;
	public Color skyLightColor = Color.white;
	public ColorSpace bakedColorSpace;
	private void Awake ()
	{
		coefficients = null;
	}

	public void LoadLightmap ()
	{
		// Reloads on every call; a missing path leaves bkgLightmap null.
		bkgLightmap = (Texture2D)Resources.Load (bkgLightmapPath, typeof(Texture2D));
	}

	private void LoadCoefficients ()
	{
		string levelName = Application.loadedLevelName;
		string[] filePath = levelName.Split ('/');
		// Keeps the part after the last '/', so "Levels/Table" gives the asset
		// "LightProbes/Table_" plus this GameObject's name.
		levelName = filePath [filePath.Length - 1];
		string fileName = "LightProbes/" + levelName + "_" + name;
		TextAsset asset = (TextAsset)Resources.Load (fileName, typeof(TextAsset));
		if (asset) {
			// The raw bytes are taken as 4-byte floats, so 16 bytes give 4 coefficients.
			coefficients = new float[asset.bytes.Length / 4];
			Buffer.BlockCopy (asset.bytes, 0, coefficients, 0, asset.bytes.Length);
		}
	}

	public float[] GetCoefficients ()
	{
		// Loads on first use and tries again while the array is empty; a missing asset leaves it
		// null.
		if (coefficients == null || coefficients.Length == 0) {
			LoadCoefficients ();
		}
		return coefficients;
	}

	public int GetCoefficientsSize ()
	{
		if (coefficients == null || coefficients.Length == 0) {
			LoadCoefficients ();
		}
		return coefficients.Length;
	}
}
