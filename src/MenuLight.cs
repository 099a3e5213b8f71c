/*
 * Keeps a menu light centred on the main camera at z 0 and eases its intensity, range and colour
 * toward targets set through SetupLight. The static instance is the last one to run Awake. Quality
 * changes toggle the halo and particle effects.
 */
using UnityEngine;

public class MenuLight : MonoBehaviour
{
    public Collider sceneCollider;
    public Vector3 offset;
    public Vector3 selectionOffset;
    public GameObject halo;
    public Renderer backgroundPlane;
    public GameObject[] particleFx;

    private Vector3 customOffset;
    private Vector3 customSelectionOffset;
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 lockedPosition;
    public float selectionIntensity;
    private float startIntensity;
    private float targetIntensity;
    private float targetRange;
    private Color targetColor;
    private float lockTimer;

    public static MenuLight instance;


    void Awake()
    {
        instance = this;
        // Seeds the targets from the light's current values, so nothing changes until SetupLight
        // is called.
        SetupLight(light.color, startIntensity = light.intensity, light.range);
        QualityManager.EventQualityChanged += EvQualityChanged;
        // Called once here so the current quality setting applies before any change event.
        EvQualityChanged();
    }


    void OnDestroy()
    {
        QualityManager.EventQualityChanged -= EvQualityChanged;
    }


    void Update()
    {
        if (Camera.main)
        {
            targetPosition = Camera.main.transform.position;
            targetPosition.z = 0;

            // startIntensity holds the intensity last passed to SetupLight.
            targetIntensity = startIntensity;

            transform.position = targetPosition;
            // Each frame covers 8 percent of the remaining gap, e.g. intensity 1 toward 2 gives
            // 1.08, then 1.1536, so the easing speed depends on frame rate.
            light.intensity = Mathf.Lerp(light.intensity, targetIntensity, 8 * 0.01f);
            light.range = Mathf.Lerp(light.range, targetRange, 8 * 0.01f);
            light.color = Color.Lerp(light.color, targetColor, 8 * 0.01f);
        }
    }


    public void SetupLight(Color color, float intensity, float range, Vector3 custom_offset, Vector3 selection_offset)
    {
        customOffset = custom_offset;
        customSelectionOffset = selection_offset;
        SetupLight(color, intensity, range);
    }


    public void SetupLight(Color color, float intensity, float range)
    {
        targetColor = color;
        // The intensity target lives in startIntensity, which Update copies into targetIntensity.
        startIntensity = intensity;
        targetRange = range;
    }


    private void EvQualityChanged()
    {
        halo.SetActive(QualityManager.selected.renderMenuHalo);
        foreach (GameObject obj in particleFx)
        {
            obj.SetActive(QualityManager.selected.renderMenuParticles);
        }
    }
}
