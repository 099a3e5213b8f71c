/*
 * Shows a blurred snapshot of the scene. StartBlur with a zero or positive speed enables the
 * component for one frame, and OnRenderImage captures the frame into a 512 texture and blurs it
 * into 256 textures. It then marks the blur as shown, culls every layer and disables itself.
 * Per-frame calls to UpdateBlur turn elapsed time into the blend alpha. A negative speed plays the
 * fade backwards, and when it ends the culling mask and helper cameras are restored, the callback
 * runs, the game unpauses and menu input returns.
 */
using UnityEngine;

/*
 * Module klasy CameraControl.cs
 * 
 * Plugin służy do kontrolowania rozmycia tła w grze.
 * 
 * */

public class CameraControl : MonoBehaviour {
    public static CameraControl instance;
    public float animTime = 1.0f;
    public AnimationCurve blurAnim;
    public Shader blendShader;
    public Shader blurShader;
    public Material blendMaterial;
    public Material blurMaterial;
    public RenderTexture renderTexture;
    public RenderTexture renderTextureTemp;
    public RenderTexture renderTextureBlured;
    public Texture2D blurMaskTexture;
    [HideInInspector]
    public bool blurShow = false;
    private bool blurCapture = false;
    private float blurStartTime;
    private int cullingMask;
    private bool forward;
    private Callback onFadeEnd;

	void Awake()
    {
        instance = this;
        blendMaterial = new Material(blendShader);
    }
    void Start()
    {
        int width = Screen.width / 2;
        int height = Screen.height / 2;
        if (Screen.dpi > 250)
        {
            width = width / 2;
            height = height / 2;
        }
        // The sizes worked out above are replaced, so the capture is always 512x512 and the blur
        // targets 256x256, whatever the screen.
        width = height = 512;
        int tempDim = 256;
        renderTexture = new RenderTexture(width, height, 16, QualityManager.renderTextureDefaultFormat);
        renderTexture.useMipMap = false;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.isPowerOfTwo = true;
        renderTexture.Create();

        renderTextureTemp = new RenderTexture(tempDim, tempDim, 16, QualityManager.renderTextureDefaultFormat);
        renderTextureTemp.useMipMap = false;
        renderTextureTemp.wrapMode = TextureWrapMode.Clamp;
        renderTextureTemp.isPowerOfTwo = true;
        renderTextureTemp.Create();

        // This target has no depth buffer. OnRenderImage pairs its color buffer with
        // renderTextureTemp's depth buffer.
        renderTextureBlured = new RenderTexture(tempDim, tempDim, 0, QualityManager.renderTextureDefaultFormat);
        renderTextureBlured.useMipMap = false;
        renderTextureBlured.wrapMode = TextureWrapMode.Clamp;
        renderTextureBlured.isPowerOfTwo = true;
        renderTextureBlured.Create();

        blurMaterial = new Material(blurShader);
        blurShow = false;
        blurCapture = false;
        camera.enabled = true;
        // The camera stays on, but a disabled component gets no OnRenderImage calls until
        // StartBlur enables it for a capture.
        enabled = false;

        // These are bound once because the textures persist. The blend reads the sharp capture as
        // _TextureA and the blurred one as _TextureB.
        blendMaterial.SetTexture("_TextureA", renderTexture);
        blendMaterial.SetTexture("_TextureB", renderTextureBlured);
    }

    void OnDestroy()
    {
        // Release frees the GPU memory and Destroy frees the texture object, for each of the three
        // textures.
        if (renderTexture)
        {
            if (renderTexture.IsCreated())
                renderTexture.Release();
            Destroy(renderTexture);
        }
        if (renderTextureTemp)
        {
            if (renderTextureTemp.IsCreated())
                renderTextureTemp.Release();
            Destroy(renderTextureTemp);
        }
        if (renderTextureBlured)
        {
            if (renderTextureBlured.IsCreated())
                renderTextureBlured.Release();
            Destroy(renderTextureBlured);
        }
        // The materials made in Awake and Start.
        if (blendMaterial)
            Destroy(blendMaterial);
        if (blurMaterial)
            Destroy(blurMaterial);
    }

    public void StartBlur(float speed)
    {
        StartBlur(speed, null);
    }
    public void StartBlur()
    {
        StartBlur(0, null);
        // Speed 0 makes a forward capture with animTime 0, and the blend alpha is set to 1 right
        // away.
        blendMaterial.color = new Color(0, 0, 0, 1);
    }
    public void StartBlur(float speed, Callback callback)
    {
        onFadeEnd = callback;

        // A positive speed clears the mask, so SetMaskTransform has to come after StartBlur for a
        // mask to be used. Speed 0 keeps the current mask.
        if (speed > 0)
        {
            blendMaterial.SetTexture("_MaskTexture", null);
        }

        // For example, speed 2 gives 0.5 s and speed -4 gives 0.25 s.
        if (Mathf.Abs(speed) <= float.Epsilon)
        {
            animTime = 0;
        }
        else
            animTime = Mathf.Abs(1.0f / speed);

        

        // Reversing restarts the clock and keeps blurShow true so UpdateBlur keeps running, and
        // the cameras come back at once. A forward call while the blur is already shown only
        // replaces the callback and animTime.
        if (speed < 0)
        {
            forward = false;
            blurStartTime = Time.time;
            blurShow = true;
            EnableCameras(true);
        }
        else if (!blurShow)
        {
            forward = true;
            enabled = true;
            // blurShow becomes true only once OnRenderImage has captured a frame.
            blurShow = false;
            blurCapture = true;
            EnableCameras(false);
        }
    }

    /// <summary>
    /// Set transition effect
    /// </summary>
    public void SetMaskTransform(Vector2 offset, Vector2 scale)
    {
        blendMaterial.SetTexture("_MaskTexture", blurMaskTexture);
        blendMaterial.SetTextureOffset("_MaskTexture", offset);
        blendMaterial.SetTextureScale("_MaskTexture", scale);
    }
    public void DisableBlur()
    {

        // Does nothing when no blur is shown. It clears the alpha at once, with no callback, no
        // unpause and no input change.
        if (blurShow)
        {
            blurStartTime = 0;
            Color c = Color.black;
            c.a = 0;
            camera.cullingMask = cullingMask;
            // instantly restore everything
            EnableCameras(true);
            blurShow = false;
            blendMaterial.color = c;
        }
    }

    public float UpdateBlur()
    {
        if (blurShow)
        {
            Color c = Color.black;
            // For example, with animTime 0.5 and 0.25 s elapsed, t is 0.5 and the alpha is
            // blurAnim(0.5). In reverse the alpha is 1 minus that, and the fade ends once it is
            // 0.01 or less.
            float t = (Time.time - blurStartTime) / animTime;
            c.a = blurAnim.Evaluate(Mathf.Clamp01(t));
            if (!forward)
            {
                c.a = 1 - c.a;
                if (c.a <= 0.01f)
                {
                    camera.cullingMask = cullingMask;
                    // instantly restore everything
                    EnableCameras(true);
                    blurShow = false;
                    if (onFadeEnd != null)
                    {
                        onFadeEnd.Invoke();
                        onFadeEnd = null;
                    }
                    // The end of the reverse fade also unpauses the singleplayer game and
                    // re-enables menu input, so both instances must exist by then.
                    GameStatusSingleplayer.instance.Pause(false);
                    MenuManager.instance.EnableInput(true);
                }
            }
            blendMaterial.color = c;
            // Returns the current alpha, or 0 when no blur is shown.
            return c.a;
        }
        else
            return 0.0f;
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // Runs once after each forward StartBlur, because blurCapture is cleared and the component
        // disables itself below.
        if (blurCapture)
        {
            if (renderTexture && !renderTexture.IsCreated())
                renderTexture.Create();
            if (renderTextureTemp && !renderTextureTemp.IsCreated())
                renderTextureTemp.Create();
            if (renderTextureBlured && !renderTextureBlured.IsCreated())
                renderTextureBlured.Create();

            // The frame is copied into renderTexture, pass 0 writes it into the temp texture and
            // pass 1 into the blurred texture. The sharp copy then goes to dst, so this frame
            // looks unchanged.
            Graphics.Blit(src, renderTexture);
            Graphics.SetRenderTarget(renderTextureTemp.colorBuffer, renderTextureTemp.depthBuffer);
            Graphics.Blit(renderTexture, blurMaterial, 0);
            Graphics.SetRenderTarget(renderTextureBlured.colorBuffer, renderTextureTemp.depthBuffer);
            Graphics.Blit(renderTextureTemp, blurMaterial, 1);
            Graphics.SetRenderTarget(null);
            Graphics.Blit(renderTexture, dst);
            blurShow = true;
            blurCapture = false;
            // store correct location layer
            cullingMask = camera.cullingMask;
            // From here the camera draws no layers. DisableBlur or the end of the reverse fade
            // puts the saved mask back.
            camera.cullingMask = 0;

            blurStartTime = Time.time;
            enabled = false;

        }

    }

    void EnableCameras(bool enable)
    {
        // Enabling always deactivates the menu shadow projector. The bloom object, the shadow
        // projector (only when it has a camera) and its lightmap merger follow the flag.
        if (enable && MenuManager.instance && 
            MenuManager.instance.menuShadowProjector)
            MenuManager.instance.menuShadowProjector.SetActive(false);
        if (BloomRenderer.instance)
            BloomRenderer.instance.gameObject.SetActive(enable);
        if (ShadowProjector.main)
        {
            if (ShadowProjector.main.camera)
                ShadowProjector.main.gameObject.SetActive(enable);
            if (ShadowProjector.main.mergeLightmap)
                ShadowProjector.main.mergeLightmap.gameObject.SetActive(enable);
        }
	}
}
