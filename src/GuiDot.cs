/*
 * A selectable dot that eases its icon's scale and crossfades it with a highlight each frame,
 * toward targets set by Select.
 */
using UnityEngine;

public class GuiDot : MonoBehaviour
{
    public Renderer icon;
    public Renderer highlight;
    
    bool selected;
    float targetScale;
    float currentScale;
    float targetAlpha;
    float currentAlpha;
    public float scaleMin = 0.8f;
    public float scaleMax = 1.4f;

    private void Start()
    {
        currentScale = targetScale = scaleMin;
    }

    private void Update()
    {
        // Moves 10% of the remaining gap per frame, so the speed depends on frame rate: going from
        // 0.8 toward 1.4, the first frame gives 0.86.
        currentScale = Mathf.Lerp(currentScale, targetScale, 0.1f);
        Vector3 scale = Vector3.one * currentScale;
        scale.z = 1.0f;
        icon.transform.localScale = scale;

        // The highlight fades in at 20% per frame but fades out at 10%.
        if(targetAlpha<0.5f)
            currentAlpha = Mathf.Lerp(currentAlpha, targetAlpha, 0.1f);
        else
            currentAlpha = Mathf.Lerp(currentAlpha, targetAlpha, 0.2f);
        SetHightlight(currentAlpha);
    }

    private void OnFadeIn()
    {
        Reset();
    }

    public void Reset()
    {
        currentScale = targetScale = scaleMin;
        selected = false;
        // currentScale is scaleMin, so the next Update snaps the icon to that size.
        icon.transform.localScale = Vector3.one;
        currentAlpha = targetAlpha = 0.0f;
        SetHightlight(currentAlpha);
    }

    public void Select(bool val)
    {
        // Targets change only when the selection changes, so repeated calls leave an easing in
        // progress alone.
        if(val && !selected)
        {
            targetScale = scaleMax;
            targetAlpha = 1.0f;
        }
        else if(!val && selected)
        {
            targetScale = scaleMin;
            targetAlpha = 0.0f;
        }
        selected = val;
    }

    void SetHightlight(float val)
    {
        Color matCol = icon.material.color;
        // The icon and highlight alphas always sum to 1.
        matCol.a = 1.0f - val;
        icon.material.color = matCol;
        matCol = highlight.material.color;
        matCol.a = val;
        highlight.material.color = matCol;
    }
}
