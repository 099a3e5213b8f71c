using UnityEngine;

/// <summary>
/// The shadow camera: it renders the shadow casters into a texture, softens it by method, and the
/// receivers (CustomProjectorReceiver) project GetShadowTexture() through this object's
/// CustomProjector. It also has MergeLightmap blend the level's two lightmaps each frame. A quality
/// change starts it over as a new light setup does.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ShadowProjector : MonoBehaviour
{
	public static ShadowProjector main;

	public ShadowProjectorMethod method = ShadowProjectorMethod.Full;
	public Color shadowColor = Color.black;
	public int lightmapMergeLOD = 94;
	public MergeLightmap mergeLightmap;
	public Shader bkgWithoutShadowsShader;
	public Material blurMaterial;
	public int textureSize = 256;

	private RenderTexture shadowTexture;
	private RenderTexture tempTexture;
	private RenderTexture blurTexture;

	void Awake()
	{
		main = this;
		QualityManager.EventQualityChanged += Reset;
	}

	void Start()
	{
		shadowTexture = NewTexture(16);
		tempTexture = NewTexture(0);
		blurTexture = NewTexture(0);
		camera.targetTexture = shadowTexture;
		Reset();
	}

	RenderTexture NewTexture(int depth)
	{
		RenderTexture rt = new RenderTexture(textureSize, textureSize, depth, QualityManager.renderTextureDefaultFormat);
		rt.useMipMap = false;
		rt.wrapMode = TextureWrapMode.Clamp;
		rt.isPowerOfTwo = true;
		rt.Create();
		return rt;
	}

	/// <summary>
	/// Starts over for a new light setup or quality level: shadows render only when the quality
	/// level has them.
	/// </summary>
	public void Reset()
	{
		camera.enabled = QualityManager.selected.renderShadows && method != ShadowProjectorMethod.Off;
		if(mergeLightmap)
		{
			mergeLightmap.EnableCamera(true);
		}
	}

	void OnPostRender()
	{
		if(blurMaterial)
		{
			blurMaterial.color = shadowColor;
			switch(method)
			{
			case ShadowProjectorMethod.Full:
				Graphics.Blit(shadowTexture, tempTexture, blurMaterial, 0);
				Graphics.Blit(tempTexture, blurTexture, blurMaterial, 1);
				break;
			case ShadowProjectorMethod.Fast:
				Graphics.Blit(shadowTexture, blurTexture, blurMaterial, 2);
				break;
			case ShadowProjectorMethod.Old:
				Graphics.Blit(shadowTexture, blurTexture, blurMaterial, 3);
				break;
			}
		}
	}

	void LateUpdate()
	{
		// the level's lightmaps are blended whenever the merge camera runs
		if(mergeLightmap && mergeLightmap.camera.enabled)
		{
			mergeLightmap.CombineLightmaps();
		}
	}

	public Texture GetShadowTexture()
	{
		return method == ShadowProjectorMethod.Off || !blurMaterial ? shadowTexture : blurTexture;
	}

	void OnDestroy()
	{
		if(main == this)
		{
			main = null;
		}
		QualityManager.EventQualityChanged -= Reset;
		Destroy(shadowTexture);
		Destroy(tempTexture);
		Destroy(blurTexture);
	}
}
