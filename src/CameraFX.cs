/*
 * Animates a fullscreen overlay under this camera, whose mesh color is used for fades and flashes.
 * A separate ambient brightness fade drives the scene ambient light, the menu ambient, the menu
 * background plane and the menu music volume. LateUpdate runs both fades on
 * Time.realtimeSinceStartup, so they do not depend on timeScale, and it sets the global ambient
 * shader color every frame. Fade-end callbacks are deferred through Invoke.
 */
using UnityEngine;

/*
 * Module klasy CameraFX.cs
 * 
 * Plugin służy do powolnego zwiększania bądź zmniejszania jasności tła oraz intensywności efektów graficznych.
 * 
 * */

[System.Serializable]
public class CustomAnimation {
    /// <summary>
    /// For fades, time is the duration in seconds. Flash and the ambient fades multiply it by the
    /// caller's time.
    /// </summary>
    public AnimationCurve curve;
    public float time;
    public Color targetColor;
}
 
public class CameraFX : MonoBehaviour {

    public CustomAnimation animFadeIn;
    public CustomAnimation animFadeOut;
    public CustomAnimation animFlash;
    public CustomAnimation animAmbientIn;
    public CustomAnimation animAmbientOut;

    private AnimationCurve animCurrent;
    private AnimationCurve animCurrentAmbient;

    private Color startColor;
    private Color targetColor;

    private float startAmbient = 0.0f;
    private float targetAmbient = 0.0f;
    private float currentAmbient = 0.0f;

    private float timer;
    private float fadeTime;
    private float fadeTimeAmbient;

    private double startTime;
    private double startTimeAmbient;

    private bool fade;
    private bool fadeAudio;
    MeshRenderer meshRenderer;
    public Color ambientColor;
    private float targetFov;
    private Callback onFadeEnd;

    void Awake()
    {
        // Without a camera component the object is deactivated. With one, the infinite start times
        // keep UpdateFade idle until a fade begins.
        if (camera)
        {
            meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            meshRenderer.enabled = true;
            targetFov = Camera.main.fov;
            startColor = meshRenderer.material.color;
            targetColor = startColor;
            startAmbient = targetAmbient = currentAmbient = 1.0f;
            ambientColor = RenderSettings.ambientLight;
            timer = float.PositiveInfinity;
            startTime = double.PositiveInfinity;
        }
        else
            gameObject.active = false;
    }

    void LateUpdate()
    {
        // Real time is used, so fades keep running while the game is paused through timeScale.
        double time = Time.realtimeSinceStartup;
        UpdateFade(time);
        UpdateFadeAmbient(time);
        Shader.SetGlobalColor("_AmbientColorGlobal", ambientColor * currentAmbient);
    }

    void UpdateFade(double time)
    {
        // Only an infinite startTime, which Awake sets, fails this check.
        if (startTime < time)
        {
            if (fade)
            {
                float currentTime = (float)(time - startTime);
                // For example, with fadeTime 2 and 0.5 s elapsed, t is animCurrent.Evaluate(0.25).
                float t = animCurrent.Evaluate(currentTime / fadeTime);


                meshRenderer.material.color = Color.Lerp(startColor, targetColor, t);

                // Once the elapsed time reaches fadeTime the fade stops. Invoke with delay 0 runs
                // the callback later, not inside this call, and a fully transparent overlay is
                // hidden.
                if ((fadeTime - currentTime) <= float.Epsilon)
                {
                    fade = false;
                    if (onFadeEnd != null)
                        Invoke("FadeEnd", 0);
                    if (meshRenderer.material.color.a <= float.Epsilon)
                    {
                        Show(false);
                    }
                }

                if (fadeAudio)
                {
                    // Music volume is the settings volume minus the overlay alpha, clamped to
                    // 0..1. For example, 0.8 minus 0.3 gives 0.5, and an opaque overlay gives
                    // silence.
                    if (MenuManager.isGame)
                        GameStatusSingleplayer.instance.audio.volume = Mathf.Clamp01(GameSettings.musicVolume - meshRenderer.material.color.a);
                    else
                        MenuManager.instance.audio.volume = Mathf.Clamp01(GameSettings.musicVolume - meshRenderer.material.color.a);
                }
            }
        }
    }

    void UpdateFadeAmbient(double time)
    {
        float currentTime = (float)(time - startTimeAmbient);
        if (startTimeAmbient < time)
        {
            // Writes while the elapsed time is within the duration, so nothing is overwritten after
            // the fade.
            if (currentTime <= fadeTimeAmbient)
            {
                // For example, with a 1 s fade 0.5 s in, t is 0.5. The curve value is floored at 0
                // and lerps from startAmbient to targetAmbient.
                float t = Mathf.Clamp01(currentTime / fadeTimeAmbient);
                t = Mathf.Max(animCurrentAmbient.Evaluate(t), 0.0f);
                currentAmbient = Mathf.Lerp(startAmbient, targetAmbient, t);
                Color color = ambientColor * currentAmbient;

                RenderSettings.ambientLight = color;
                MenuManager.instance.SetAmbientColor(color);
                MenuLight.instance.backgroundPlane.renderer.material.color = Color.white * currentAmbient;
                // Menu music follows brightness: an ambient of 1 gives 0.75 and 0.5 gives 0.
                MenuManager.instance.audio.volume = currentAmbient * 1.5f - 0.75f;
            }
        }

    }
    
    /// <summary>
    /// Zaniknięcie tła gry
    /// </summary>
    public void FadeOut(Callback callback)
    {
        FadeOut_Color(callback, animFadeOut.targetColor);
    }
    private void FadeEnd()
    {
        // The callback runs once: it is cleared first, so a later fade or flash without one does
        // not run it again.
        Callback callback = onFadeEnd;
        onFadeEnd = null;
        callback();
    }

    /// <summary>
    /// Zaniknięcie tła gry
    /// </summary>
    /// <param name="color">Kolor wszkoczony</param>
    public void FadeOut_Color(Callback callback,Color color)
    {
        // Starting from the current overlay color lets an interrupted fade carry on from where it
        // is.
        startColor = meshRenderer.material.color;
        Show(true);
        targetColor = color;
        timer = 0;
        fadeTime = animFadeOut.time;
        animCurrent = animFadeOut.curve;
        onFadeEnd = callback;
        startTime = Time.realtimeSinceStartup;
        fade = true;
        // Audio fading is switched on only outside the game. In the game fadeAudio keeps its last
        // value.
        if (!MenuManager.isGame)
            fadeAudio = true;
    }

    /// <summary>
    /// Pojawianie się tła gry
    /// </summary>
    /// <param name="callback">Wywoływane po zanikniętu tła</param>
    public void FadeIn(Callback callback)
    {
        // A fade-in starts from whatever color the overlay has now.
        FadeIn_Color(callback, meshRenderer.material.color);
    }

    /// <summary>
    /// Pojawianie się tła gry
    /// </summary>
    /// <param name="callback">Wywoływane po zanikniętu tła</param>
    /// <param name="color">Kolor ścieżki animowania</param>
    public void FadeIn_Color(Callback callback, Color color)
    {
        startColor = color;
        Show(true);
        targetColor = animFadeIn.targetColor;
        timer = 0;
        fadeTime = animFadeIn.time;
        animCurrent = animFadeIn.curve;
        onFadeEnd = callback;
        startTime = Time.realtimeSinceStartup;
        fade = true;
        if (!MenuManager.isGame)
            fadeAudio = true;
    }

    /// <summary>
    /// Trwałe ustawienie koloru tła
    /// </summary>
    public void SetColor(Color color)
    {
        meshRenderer.material.color = color;
        startColor = targetColor = color;
        fade = false;
        if (color.a <= float.Epsilon)
            Show(false);
        else
            Show(true);
    }

    public void Flash(Color color, float time)
    {
        // Only the alpha is animated, from 0 to the color's own alpha. For example, time 0.5 with
        // animFlash.time 2 lasts 1 s. Flash turns audio fading off.
        startColor = color;
        Show(true);
        targetColor = color;
        startColor.a = 0;
        timer = 0;
        fadeTime = time * animFlash.time;
        animCurrent = animFlash.curve;
        startTime = Time.realtimeSinceStartup;
        fade = true;
        fadeAudio = false;
    }

    //
    // Ambient
    //
    public void FadeInAmbient(float brightness, float time)
    {
        targetAmbient = brightness;
        // A time of zero or less applies the brightness at once. Because fadeTimeAmbient is then
        // not positive, UpdateFadeAmbient makes no further writes.
        if (time <= float.Epsilon)
        {
            currentAmbient = targetAmbient;
            Color color = ambientColor * currentAmbient;
            RenderSettings.ambientLight = color;
            MenuManager.instance.SetAmbientColor(color);
            MenuLight.instance.backgroundPlane.renderer.material.color = Color.white * currentAmbient;
        }
        startAmbient = currentAmbient;
        fadeTimeAmbient = time * animAmbientIn.time;
        startTimeAmbient = Time.realtimeSinceStartup;
        animCurrentAmbient = animAmbientIn.curve;
    }
    public void FadeOutAmbient(float brightness, float time)
    {
        targetAmbient = brightness;
        startAmbient = currentAmbient;
        fadeTimeAmbient = time * animAmbientOut.time;
        startTimeAmbient = Time.realtimeSinceStartup;
        animCurrentAmbient = animAmbientOut.curve;
    }

    public void EnableAudioFade(bool enable)
    {
        fadeAudio = enable;
    }
    private void Show(bool show)
    {
        // The overlay camera is switched together with the mesh, so a hidden overlay is not
        // rendered.
        meshRenderer.enabled = show;
        camera.enabled = show;
    }
}
