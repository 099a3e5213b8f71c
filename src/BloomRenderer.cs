/*
 * Runs the glow pass on a dedicated camera. Before each render it matches the main camera's field
 * of view, can lower the global shader LOD, and pushes changed filter and cutoff colors into the
 * blur material. After the render it restores the LOD and runs the blur passes picked by method,
 * from renderTexture through tempTexture into bloomTexture. Start sets the LOD from the quality
 * settings, turns the camera off and destroys this game object, and CameraControl switches the
 * object on and off through the static instance.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BloomRenderer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently woken renderer. CameraControl.EnableCameras
    /// uses it to activate or deactivate this object.
    /// </summary>
    public static BloomRenderer instance;
    /// <summary>
    /// Object blur texture size, default 256
    /// </summary>
    public int textureSize = 256;
    /// <summary>
    /// Render method, default F
    /// </summary>
    public BloomRenderMethod method = BloomRenderMethod.Full;
    /// <summary>
    /// Makes objects below max LOD, default true
    /// </summary>
    public bool reduceShaderLOD = true;
    /// <summary>
    /// Object clor filter, default Color: White, Alpha 1
    /// </summary>
    public Color filterColor = Color.white;
    /// <summary>
    /// Shader cuttof color, defualt Color: Black, Alpha 1
    /// </summary>
    public Color cutoffColor = Color.black;
    /// <summary>
    /// These hold the colors last sent to blurMaterial, so SetColor runs only when a color changes.
    /// Both start as Color's default (0,0,0,0). The cutoff default (0,0,0,1) therefore differs and
    /// is pushed on the first call, and so is white.
    /// </summary>
    private Color prevFilterColor;
    private Color prevCutoffColor;

    private RenderTexture     renderTexture;
    private RenderTexture     tempTexture;
    private RenderTexture     horizontalPassTexture;

    public RenderTexture      bloomTexture;
    public RenderTexture      bloomTexture2;

    /// <summary>
    /// Stays false until the end of the first OnPostRender, so the first frame skips every blur
    /// pass.
    /// </summary>
    private bool              initialized;
    
    private int previousLOD;
    [HideInInspector]
    public Shader bloomShader;

    public Material blurMaterial;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The chained assignment gives the global LOD and previousLOD the same starting value from
        // the quality settings.
        previousLOD = Shader.globalMaximumLOD = QualityManager.shaderMaximumLOD;
        camera.enabled = false;
        Destroy(gameObject);
    }

    public void UpdateBloom()
    {
        // Keeps the glow camera's projection the same as the main camera's. Nothing happens when
        // there is no main camera.
        if (Camera.main && camera.fieldOfView != Camera.main.fieldOfView)
        {
            camera.fieldOfView = Camera.main.fieldOfView;
        }

        // Lowers every shader to LOD 50 for the glow render; the earlier value is kept in
        // previousLOD, which OnPostRender and OnDisable restore.
        if (reduceShaderLOD)
        {
            previousLOD = Shader.globalMaximumLOD;
            Shader.globalMaximumLOD = 50;
        }
        // For example, when filterColor changes from white to red, both _Color slots get red on
        // the next pre-render, and later frames skip the call.
        if (prevFilterColor != filterColor)
        {
            prevFilterColor = filterColor;
            blurMaterial.SetColor("_Color", filterColor);
            blurMaterial.SetColor("_Color2", filterColor);
        }
        if (prevCutoffColor != cutoffColor)
        {
            prevCutoffColor = cutoffColor;
            blurMaterial.SetColor("_ColorSubstract", cutoffColor);
            blurMaterial.SetColor("_ColorSubstract2", cutoffColor);
        }
    }

    void OnPreRender()
    {
        UpdateBloom();
    }

    void OnDisable()
    {
        // A previousLOD of 0 or less is never written back to the global LOD.
        if (reduceShaderLOD && previousLOD > 0)
        {
            Shader.globalMaximumLOD = previousLOD;
        }
    }

    private RenderLayers bloomLayer;
	
	void OnPostRender() {
        // The LOD goes back before the blits, so other cameras render at the full LOD.
        if (reduceShaderLOD)
        {
            Shader.globalMaximumLOD = previousLOD;
        }
        if (initialized)
        {
            // These are pass indices of blurMaterial. Full runs 0 then 1 through tempTexture. Ext2
            // adds pass 4 in place on bloomTexture. Fast uses 6 and 7, then 4. Old is the single
            // pass 3. Off and any unknown value do nothing.
            switch (method)
            {
                case BloomRenderMethod.Ext2:
                    Graphics.Blit(renderTexture, tempTexture, blurMaterial, 0);
                    Graphics.Blit(tempTexture, bloomTexture, blurMaterial, 1);
                    Graphics.Blit(bloomTexture, bloomTexture, blurMaterial, 4);
                    break;

                case BloomRenderMethod.Fast:
                    Graphics.Blit(renderTexture, tempTexture, blurMaterial, 6);
                    Graphics.Blit(tempTexture, bloomTexture, blurMaterial, 7);
                    Graphics.Blit(bloomTexture, bloomTexture, blurMaterial, 4);
                    break;

                case BloomRenderMethod.Old:
                    Graphics.Blit(renderTexture, bloomTexture, blurMaterial, 3);
                    break;

                case BloomRenderMethod.Full:
                    Graphics.Blit(renderTexture, tempTexture, blurMaterial, 0);
                    Graphics.Blit(tempTexture, bloomTexture, blurMaterial, 1);
                    break;

                case BloomRenderMethod.Ext:
                    // Ext sets each render target before its blit and resets the target to null
                    // afterwards.
                    Graphics.SetRenderTarget(tempTexture);
                    Graphics.Blit(renderTexture, tempTexture, blurMaterial, 0);
                    Graphics.SetRenderTarget(bloomTexture);
                    Graphics.Blit(tempTexture, bloomTexture, blurMaterial, 1);
                    Graphics.SetRenderTarget(null);
                    break;

                default:
                case BloomRenderMethod.Off:
                    break;
            }
        }
        // Object's bool conversion makes this false for a null or destroyed layer. The flag is
        // false for Off and true for every other method.
        if (bloomLayer)
        {
            if (method == BloomRenderMethod.Off)
            {
                bloomLayer.renderBloom = false;
            }
            else if (!bloomLayer.renderBloom)
                bloomLayer.renderBloom = true;
        }

        initialized = true;
	}
}
