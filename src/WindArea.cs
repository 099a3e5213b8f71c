/*
 * Pushes rigidbodies inside a trigger volume with a wind force chosen once in Awake, each
 * component between forceMin and forceMax. Awake can flip x at random and mirrors the particle
 * systems to match. OnTriggerEnter and OnTriggerExit keep the list of DynamicObjects inside, and
 * Update accelerates each one in proportion to its speed unless the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindArea : MonoBehaviour {
    /// <summary>
    /// Scales wind per axis for every object whose type is not Ball.
    /// </summary>
    public Vector3 nonBallObjectMultiplier = Vector3.one;

    public Vector3 forceMin;
    public Vector3 forceMax;
    public LayerMask layers;
    public ParticleSystem[] particleSystems;
    public bool randomDirection;


    private List<DynamicObject> dynamicObjects;
    private Vector3 force;

    void Awake() {
        dynamicObjects = new List<DynamicObject>();

        // generate wind force
        force = new Vector3(Random.Range(forceMin.x, forceMax.x), 
                             Random.Range(forceMin.y, forceMax.y), 
                             Random.Range(forceMin.z, forceMax.z));

        if (randomDirection) {
            // Only x is flipped, each sign with roughly even odds.
            float k = Random.value > 0.5f ? 1.0f : -1.0f;
            force.x *= k;
        }

        // try to sinchronize particle systems with wind force
        foreach (ParticleSystem system in particleSystems) {
            if (system != null) {
                // For a negative x wind each system's position x is negated and it is turned 180
                // degrees about y, so its particles flow with the wind.
                if (force.x < 0) {
                    Vector3 pos = system.transform.position;
                    pos.x *= -1;
                    system.transform.position = pos;

                    system.transform.rotation = Quaternion.Euler(0, 180, 0) * system.transform.rotation;
                }
                // Playback speed follows wind strength, e.g. |x| 12000 gives 0.8, while 6000 gives
                // 0.4 and is clamped to 0.6.
                system.playbackSpeed = Mathf.Clamp(Mathf.Abs(force.x) / 15000, 0.6f, 1);
            }
        }
    }

    void Update() {
        if (Mathf.Abs(force.sqrMagnitude) > float.Epsilon && !GameStatusSingleplayer.instance.IsPaused()) {
            foreach (DynamicObject obj in dynamicObjects) {
                if (obj && obj.rigidbody) {
                    // Push grows with the object's speed, e.g. force x 3000, deltaTime 0.02 and
                    // speed 5 give 3000*0.02*0.05 = 3; an object at rest gets no push.
                    Vector3 velFactor = force * Time.deltaTime * (obj.rigidbody.velocity.magnitude / 100);
                    if (obj.type != DynamicObjectType.Ball) {
                        velFactor = Vector3.Scale(velFactor, nonBallObjectMultiplier);
                    }
                    // Acceleration mode ignores mass, so heavy and light objects are sped up
                    // alike.
                    obj.rigidbody.AddForce(velFactor, ForceMode.Acceleration);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        bool found = false;
        DynamicObject dynObj = other.gameObject.GetComponent<DynamicObject>();
        // Only objects with a DynamicObject and a rigidbody are tracked, and the search below
        // keeps each one in the list once.
        if (dynObj && dynObj.rigidbody != null) {
            // try find somewhere in list
            foreach (DynamicObject obj in dynamicObjects) {
                if (obj && obj == dynObj) {
                    found = true;
                    break;
                }
            }
            if (!found) {
                dynamicObjects.Add(dynObj);
            }
        }
    }
    void OnTriggerExit(Collider other) {
        foreach (DynamicObject obj in dynamicObjects) {
            // Objects are matched by rigidbody, not by the DynamicObject found on entry.
            if (obj && obj.rigidbody == other.rigidbody) {
                // The loop breaks right after Remove so it never continues over the changed list.
                dynamicObjects.Remove(obj);
                break;
            }
        }
    }
}
