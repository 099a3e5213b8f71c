/*
 * Shakes either the listed objects or, when none are listed, this object, around positions
 * captured in Start. StartShake sets a countdown of shakeTime seconds. Each frame, Update turns
 * the remaining time into progress from 0 to 1. UpdateShake then picks a random offset inside
 * amplitude, scaled by shakeModifier at that progress, and moves each target halfway toward its
 * start plus that offset.
 */
using UnityEngine;


public class PadlockChainShake : MonoBehaviour {

    public AnimationCurve shakeModifier;

    public Vector3 amplitude;
    public float shakeTime = 2.0f; // seconds
    private Vector3 startPosition;
    private Vector3[] startPositions;

    private float timer = 0.0f;

    public bool localSpace = false;

    public GameObject[] objects;

	void Start ()
    {
        startPosition = transform.position;

        // Start positions are taken once, so targets moved later still return to where they were
        // at Start.
        if(objects.Length > 0)
        {
            startPositions = new Vector3[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                startPositions[i] = objects[i].transform.position;
            }
        }
	}

    [ContextMenu("StartShake")] 
    void StartShake()
    {
        timer = shakeTime;
    }

    void StopShake()
    {
        // Timer drops below zero in UpdateShake, so the offset is zero and objects ease back toward
        // their start.
        timer = 0.0f;
        UpdateShake(0);
    }

	void Update ()
    {
        if(timer > 0.0f && shakeTime > 0.0f)
        {
            // For example, a shakeTime of 2 and a timer of 1.5 give a progress of 0.25.
            float t = 1.0f - (timer / shakeTime);
            UpdateShake(t);
        }
	}

    void UpdateShake(float time)
    {
        Vector3 positionModifier = Vector3.zero;
        Vector3 pos = transform.position;

        // The countdown is decremented only here, so the shake ends only through calls to
        // UpdateShake.
        timer -= Time.deltaTime;

        if (timer > 0.0f)
        {
            positionModifier = Vector3.Scale(amplitude, Random.insideUnitSphere) * shakeModifier.Evaluate(time);
        }

        if(objects.Length > 0)
        {
            // In local space, the offset is rotated by each object's own rotation before it is
            // added.
            if(localSpace)
            {
                for (int i = 0; i < objects.Length; i++)
                {
                    pos = startPositions[i] + (objects[i].transform.rotation * positionModifier);
                    // Lerp by 0.5 moves halfway each frame: an object at 0 with a target of 1
                    // lands at 0.5, which smooths the jitter.
                    objects[i].transform.position = Vector3.Lerp(objects[i].transform.position, pos, 0.5f);
                }
            }
            else
            {
                for (int i = 0; i < objects.Length; i++)
                {
                    pos = startPositions[i] + positionModifier;
                    objects[i].transform.position = Vector3.Lerp(objects[i].transform.position, pos, 0.5f);
                }
            }
        }
        else
        {

            if (localSpace)
            {
                pos = startPosition + (transform.rotation * positionModifier);
            }
            else
            {
                pos = startPosition + positionModifier;
            }

            transform.position = Vector3.Lerp(transform.position, pos, 0.5f);
        }

    }

    void MoveObject(Transform obj, Vector3 position)
    {
        obj.position = position;
    }
}
