/*
 * Keeps the camera's rendering path in step with the selected quality, in Awake and on each
 * quality-change event, and before every render passes the shader LOD to the light manager's
 * background.
 */
using UnityEngine;

public class CameraLOD : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
        camera.renderingPath = QualityManager.selected.renderingPath;
        QualityManager.EventQualityChanged += EvQualityChanged;
	}

    /// <summary>
    /// Unsubscribes so the static event does not call back into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        QualityManager.EventQualityChanged -= EvQualityChanged;
    }

    void OnPreRender()
    {
        if(LightManager.instance!=null)
            LightManager.instance.SetBackgroundShaderLOD(QualityManager.shaderMaximumLOD);
    }
    void EvQualityChanged()
    {
        camera.renderingPath = QualityManager.selected.renderingPath;
    }
}
