/*
 * Statically batches gameObjs under the pivot root once, at Start.
 */
using UnityEngine;

public class MeshCombine : MonoBehaviour {

    public GameObject[] gameObjs;
    public GameObject pivot;

	void Start ()
    {
        StaticBatchingUtility.Combine(gameObjs, pivot);
	}
}
