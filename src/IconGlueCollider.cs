/*
 * Moves the object once at Start so that an edge of its collider bounds lines up with an edge of
 * the GUICamera's screen, then adds Offset. Each selected Vertical or Horizontal value runs one
 * branch that projects a bounds corner to screen space, puts it on the matching screen edge at the
 * same depth, converts back to world space, and moves the transform along one axis by the
 * difference. There is no null check, so the object needs a collider and GUICamera must be
 * assigned before Start.
 */
using UnityEngine;

public class IconGlueCollider : MonoBehaviour {
    public Camera GUICamera;
    public Vector3 Offset = Vector3.zero;
    public eLepyVertical2 Vertical;
    public eLepyHorizontal2 Horizontal; 

	// Use this for initialization
	void Start () {
        // Runs only here, so later changes to screen size or collider bounds do not re-align the
        // object.
        UpdateLepy();
	}
	
	// Update is called once per frame
	void Update () {
	}

    void UpdateLepy()
    {
        if (Vertical == eLepyVertical2.Gora)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(collider.bounds.max);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(screenPoint.y, Screen.height, screenPoint.z));

            Vector3 rep = transform.position;
            // The move is the gap between the edge point and the collider bound; e.g. edge y 3 and
            // bounds max y 2.5 moves the object up by 0.5.
            rep.y += (worldPoint.y - collider.bounds.max.y);
            // Offset is added per matching branch, so selecting both axes adds it twice.
            rep += Offset;
            transform.position = rep;
        }
        if (Vertical == eLepyVertical2.Dol)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(collider.bounds.min);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(screenPoint.y, 0, screenPoint.z));

            Vector3 rep = transform.position;
            rep.y += (worldPoint.y - collider.bounds.min.y);
            rep += Offset;
            transform.position = rep;
        }
        if (Horizontal == eLepyHorizontal2.Prawo)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(collider.bounds.max);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, screenPoint.y, screenPoint.z));

            Vector3 rep = transform.position;
            rep.x += (worldPoint.x - collider.bounds.max.x);
            rep += Offset;
            transform.position = rep;
        }
        if (Horizontal == eLepyHorizontal2.Lewo)
        {
            Vector3 screenPoint = GUICamera.WorldToScreenPoint(collider.bounds.min);
            Vector3 worldPoint = GUICamera.ScreenToWorldPoint(new Vector3(0, screenPoint.y, screenPoint.z));

            Vector3 rep = transform.position;
            // Bounds.min puts the collider's lowest-x side at screen x 0.
            rep.x += (worldPoint.x - collider.bounds.min.x);
            rep += Offset;
            transform.position = rep;
        }
    }
}
