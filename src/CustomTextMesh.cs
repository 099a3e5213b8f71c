/*
 * Wraps a TextMesh, or a GUIText when no TextMesh is found, and shows text set through it in upper
 * case. Optionally it retiles the dirt texture on the font material after each text change, with a
 * separate scale factor for the Chinese languages.
 */
using System;
using UnityEngine;

public class CustomTextMesh : MonoBehaviour {

	public TextMesh textMesh;
	public bool refreshDirtScale=false;
	public Material fontMaterial;
	public Texture2D dirtTexture;

	private string text_local;
	public string text {
		get {
			return this.text_local;
		}
		set {
			// SetText overwrites the stored value, so "Play" reads back as "PLAY" and null reads
			// back as an empty string.
			this.text_local = value;
			this.SetText(this.text_local);
		}
	}

	private void Awake () {
		if (this.textMesh==null) {
			this.textMesh = (TextMesh)this.gameObject.GetComponent(typeof(TextMesh));
		}
	}

	public void SetText (string txt) {
		if (txt!=null) {
			this.text_local = txt.ToUpper();
		} else {
			this.text_local = string.Empty;
		}

		if (this.textMesh) {
			this.textMesh.text = this.text_local;
		}
		else if (this.guiText) {
			this.guiText.text = this.text_local;
		}

		if (this.refreshDirtScale) {
			this.UpdateDirtScale();
		}
	}

	[ContextMenu("Fix Max Size")]
	private void FixMaxSize () {
		this.textMesh = (TextMesh)gameObject.GetComponent(typeof(TextMesh));
		LocalizationTextMesh localizator = (LocalizationTextMesh)gameObject.GetComponent(typeof(LocalizationTextMesh));
		// Copies the current character size as the localizer's maximum.
		if (localizator!=null) {
			localizator._MaxCharacterSize = this.textMesh.characterSize;
		}
	}

	public Vector3 GetCenterPosition () {
		return this.renderer.bounds.center;
	}

	public void UpdateDirtScale () {
		if (this.fontMaterial && this.dirtTexture) {
			
			var scale = LocalizationManager.singleton._DirtScale;
			if (LocalizationManager.singleton.SelectedLanguage==LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED ||
				LocalizationManager.singleton.SelectedLanguage==LocalizationManager.ELanguageID.CHINESE_TRADITIONAL) {
				scale = LocalizationManager.singleton._DirtScaleChinese;
			}
			
			Texture tex = this.fontMaterial.mainTexture;
			// Tiling matches the dirt texels to the font texture: a 512-pixel font texture, a
			// 256-pixel dirt texture and scale 1 give tiling 2.
			Vector2 uvScale = new Vector2(tex.width*scale/this.dirtTexture.width, tex.height*scale/this.dirtTexture.height);
			this.fontMaterial.SetTextureScale("_DirtTex", uvScale);
		}
	}
}
