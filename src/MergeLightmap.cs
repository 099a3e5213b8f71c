/*
 * Blends the scene's primary and secondary lightmaps into render textures for LightManager. Start
 * creates two square textures of textureSize. renderTexture becomes this camera's target and
 * LightManager's backgroundLightTexture. renderTextureNoShadow receives the blends made by
 * CombineLightmaps and is published as backgroundLightTextureNoShadow. OnDestroy releases both
 * textures and the material built from combineShader.
 */
using UnityEngine;

public class MergeLightmap : MonoBehaviour {

    public Material combineMaterial;
    public Shader combineShader;
    public RenderTexture renderTexture;
    public RenderTexture renderTextureNoShadow;
    public int textureSize = 256;

    void Start()
    {
        RenderTextureFormat renderTextureFormat = QualityManager.renderTextureDefaultFormat;

        // This texture gets a 16-bit depth buffer; the no-shadow texture gets none, and the blends
        // borrow this one's depth buffer.
        renderTexture = new RenderTexture(textureSize, textureSize, 16, renderTextureFormat);
        renderTexture.useMipMap = false;
        renderTexture.isPowerOfTwo = true;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.Create();

        camera.targetTexture = renderTexture;
        // Matches the square target so the projection is not stretched.
        camera.aspect = 1;
        LightManager.instance.backgroundLightTexture = renderTexture;

        renderTextureNoShadow = new RenderTexture(textureSize, textureSize, 0, renderTextureFormat);
        renderTextureNoShadow.useMipMap = false;
        renderTextureNoShadow.isPowerOfTwo = true;
        renderTextureNoShadow.wrapMode = TextureWrapMode.Clamp;
        renderTextureNoShadow.Create();

        LightManager.instance.backgroundLightTextureNoShadow = renderTextureNoShadow;

        // Without combineShader the inspector-assigned combineMaterial is used, and OnDestroy then
        // leaves it alone.
        if (combineShader)
        {
            combineMaterial = new Material(combineShader);
        }
    }

    void OnDestroy()
    {
        if (renderTexture)
        {
            // If the texture is being used, stop rendering to it...
            if (renderTexture.IsCreated())
            {
                renderTexture.Release();
            }
            Destroy(renderTexture);
        }

        if (renderTextureNoShadow)
        {
            // If the texture is being used, stop rendering to it...
            if (renderTextureNoShadow.IsCreated())
            {
                renderTextureNoShadow.Release();
            }
            Destroy(renderTextureNoShadow);
        }

        // The material made from combineShader in Start.
        if (combineShader && combineMaterial)
        {
            Destroy(combineMaterial);
        }
    }

    /// <summary>
    /// Pass 0 lerps between two different lightmaps through _SecondTex and _LerpVal; pass 1 serves
    /// the case where both are the same texture and sets only _LerpVal. Nothing is drawn without a
    /// primary lightmap.
    /// </summary>
    public void CombineLightmaps()
    {
        Texture2D primLightmap = LightManager.instance.GetPrimaryLightmap();
        Texture2D secLightmap = LightManager.instance.GetSecondaryLightmap();
        float lerpVal = LightManager.instance.GetLightmapLerp();

        if (primLightmap)
        {
            // Recreates either texture before drawing if it is not currently created.
            if (renderTexture && !renderTexture.IsCreated())
                renderTexture.Create();
            
            if (renderTextureNoShadow && !renderTextureNoShadow.IsCreated())
                renderTextureNoShadow.Create();

            if (primLightmap != secLightmap)
            {
                combineMaterial.mainTexture = primLightmap;
                combineMaterial.SetTexture("_SecondTex", secLightmap);
                combineMaterial.SetFloat("_LerpVal", lerpVal);

                Graphics.SetRenderTarget(renderTextureNoShadow.colorBuffer, renderTexture.depthBuffer);
                Graphics.Blit(primLightmap, combineMaterial, 0);
                // Restores the default target so later rendering stops writing into these
                // textures.
                Graphics.SetRenderTarget(null);
            }
            else
            {
                combineMaterial.mainTexture = primLightmap;
                combineMaterial.SetFloat("_LerpVal", lerpVal);

                Graphics.SetRenderTarget(renderTextureNoShadow.colorBuffer, renderTexture.depthBuffer);
                Graphics.Blit(primLightmap, combineMaterial, 1);
                Graphics.SetRenderTarget(null);
            }
        }
    }

    void OnPreRender()
    {
        // Sets LightManager's background shader LOD from ShadowProjector.main just before this
        // camera renders.
        LightManager.instance.SetBackgroundShaderLOD(ShadowProjector.main.lightmapMergeLOD);
    }

    public void EnableCamera(bool enable)
    {
        // The camera can run only when the quality settings animate lights or render shadows;
        // otherwise it stays off whatever enable says.
        if (QualityManager.selected.animateSceneLights || QualityManager.selected.renderShadows)
        {
            camera.enabled = enable;
        }
        else
        {
            camera.enabled = false;
        }
    }
}
