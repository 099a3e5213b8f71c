/*
 * Swaps the object's main texture for the GetTextureText entry under _TextID on each
 * language-change event, using the material instance that renderer.material returns in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class LocalizationTexture : MonoBehaviour 
{	
	public string _TextID;
	
	private Material m_COMaterial;
	
	void Awake()
	{
		m_COMaterial = renderer.material;
		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}
	
	void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}
	
	void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
	{
		UpdateText();
	}
	
	protected virtual void UpdateText()
	{
		m_COMaterial.SetTexture("_MainTex", LocalizationManager.singleton.GetTextureText(_TextID));
	}
}
