/*
 * Binds the wire's skinned mesh to the joints array and enlarges its local bounds by 0.4 in
 * height, 0.2 above and 0.2 below.
 */
using UnityEngine;

public class GuiWire : MonoBehaviour
{
    public Transform[] joints;

    void Start()
    {
        SkinnedMeshRenderer smr = gameObject.GetComponent<SkinnedMeshRenderer>();
        if (smr)
        {
            smr.bones = joints;
            Bounds bounds = smr.localBounds;
            bounds.Expand(new Vector3(0.0f, 0.4f, 0.0f));
            smr.localBounds = bounds;
        }
    }
}
