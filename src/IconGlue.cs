/*
 * Moves an object so that one edge of its renderer bounds lines up with an edge of the GUICamera's
 * screen, then shifts it by Offset. Start caches the transform and renderer (from Pivot when one
 * is set) and can scale Offset.y by the screen aspect. UpdateLepy does the move; it runs from
 * Start when glueOnStart is set, from OnFadeIn if it has not yet run, or from the context menu.
 * The glued flag is what keeps OnFadeIn from moving the object a second time.
 */
using UnityEngine;

public class IconGlue : MonoBehaviour
{
    public Camera GUICamera;
    public Vector3 Offset = Vector3.zero;
    public Transform _transform;
    public eLepyVertical Vertical;
    public eLepyHorizontal Horizontal;
    public bool glueOnStart = false;
    public bool offsetWithAspect = false;
    public GameObject Pivot;
    private Renderer _renderer;
    /// <summary>
    /// Set only by a UpdateLepy call that gets past its null check, so an early return leaves
    /// OnFadeIn free to try again.
    /// </summary>
    private bool glued = false;
    
    void Start()
    {
        glued = false;
        if (_transform == null) _transform = transform;
        // With a Pivot, the bounds used for alignment come from the Pivot's renderer while the
        // moved object is still _transform.
        if (Pivot == null)
            _renderer = renderer;
        else
            _renderer = Pivot.renderer;
        // Applied once per Start; e.g. at 1280x720 the ratio is about 1.78, so an Offset.y of 0.1
        // becomes about 0.178.
        if (offsetWithAspect) {
            float aspectRatio = (float)Screen.width / (float)Screen.height;
            Offset.y *= aspectRatio;
        }
        if (glueOnStart) UpdateLepy();
    }
    
    void OnFadeIn() {
        if (!glued) UpdateLepy();
    }

    [ContextMenu("UpdateLepy")]
    public void UpdateLepy()
    {
        // Both fields are filled in Start, so a call before Start returns here without moving
        // anything.
        if (_renderer == null || _transform == null)
            return;
        glued = true;
        if (Vertical == eLepyVertical.Gora)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(_renderer.bounds.max);
            // Projecting the bounds corner to screen space keeps its depth in z, so converting
            // back gives a world point on the screen edge at the same distance from the camera.
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(screenPoint.y, Screen.height, screenPoint.z));

            Vector3 rep = _transform.position;
            // Only the y axis moves, by the gap between the screen edge and the bounds edge; e.g.
            // edge y 5 and bounds max y 4 shifts the object up by 1.
            rep.y += (worldPoint.y - _renderer.bounds.max.y);
            // Offset is added inside each branch that matches, so choosing both a vertical and a
            // horizontal edge adds it twice.
            rep += Offset;
            _transform.position = rep;
        }
        if (Vertical == eLepyVertical.Dol)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(_renderer.bounds.min);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(screenPoint.y, 0, screenPoint.z));

            Vector3 rep = _transform.position;
            rep.y += (worldPoint.y - _renderer.bounds.min.y);
            rep += Offset;
            _transform.position = rep;
        }
        if(Horizontal == eLepyHorizontal.Prawo)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(_renderer.bounds.max);
            // Screen.width as screen x with the corner's own y and depth gives the world point on
            // that screen side level with the bounds corner.
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, screenPoint.y, screenPoint.z));

            Vector3 rep = _transform.position;
            rep.x += (worldPoint.x - _renderer.bounds.max.x);
            rep += Offset;
            _transform.position = rep;
        }
        if(Horizontal == eLepyHorizontal.Lewo)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(_renderer.bounds.min);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(0, screenPoint.y, screenPoint.z));

            Vector3 rep = _transform.position;
            // Bounds.min is used here, so the lowest-x corner of the bounds is what lands on
            // screen x 0.
            rep.x += (worldPoint.x - _renderer.bounds.min.x);
            rep += Offset;
            _transform.position = rep;
        }
    }
}
