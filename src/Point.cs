/*
 * Holds one sample: a position reduced to x and y, its time, and deltas of position and time.
 */
using UnityEngine;

public class Point
{
    public Vector2 pos;
    public double time;
    public float deltaPosition;
    public float deltaTime;

    public Point(Vector3 p, float t, float delta_pos, float delta_time)
    {
        this.pos = p;
        this.time = t;
        this.deltaPosition = delta_pos;
        this.deltaTime = delta_time;
    }
}
