/*
 * Runs a timed slow-motion effect. A fast ball entering the trigger, or a call to Launch or
 * LaunchRandom, starts a run that registers with GameStatusSingleplayer, which can read the
 * current scale from GetTimeScale. While running, Update advances the timer by real-time delta
 * except while the game is paused. It destroys the object once the timer reaches CzasTrwania, and
 * OnDestroy then removes it from the game status.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletTime : MonoBehaviour
{
    public bool NormalMode = true;

    private bool on_run = false;

    public AnimationCurve TheTime;
    public float CzasTrwania;
    private float timer;

    private float orginal_timescale;

    public bool allowed = true;
    
    public float mininumVelocity = 1.0f;

    public bool launchManually = false;

    public float randomPlay = 0.2f;

    List<GameObject> balls;

    // Use this for initialization
    void Start()
    {
        balls = new List<GameObject>();
        // Always 1, so GetTimeScale returns the curve value unchanged.
        orginal_timescale = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameStatusSingleplayer.instance && GameStatusSingleplayer.instance.IsPaused())
        {
            
        }
        else
        {
            if (on_run)
            {
                timer += GameStatusSingleplayer.realtimeDelta;
                if (timer >= CzasTrwania)
                {
                    on_run = false;
                    timer = 0;

                    Object.Destroy(this.gameObject);
                }
            }
        }
    }

    void OnDestroy()
    {
        if(GameStatusSingleplayer.instance != null)
        {
            GameStatusSingleplayer.instance.RemoveBulletTime(this);
        }
    }

    void OnActivate()
    {
        allowed = !allowed;    
    }

 

    void OnTriggerEnter(Collider other)
    {
        if (allowed && !launchManually && other.gameObject.tag == "ball")
        {
            // A squared speed above 200 means a speed above about 14.14 units per second; slower
            // balls never launch.
            if (other.rigidbody.velocity.sqrMagnitude > 200.0f)
            {
                Ball ball = other.gameObject.GetComponent<Ball>();

                bool launch = false;
                if (ball && ball.IsPowershot())
                {
                    launch = true;
                }
                else if(GameStatusSingleplayer.instance.GetBallsOnPlatform() <= 0)
                {
                    launch = true;
                }

                if (launch)
                    Launch();
            }
        }
    }

    public void Launch()
    {
        on_run = true;
        timer = 0;

        GameStatusSingleplayer.instance.LaunchBulletTime(this);
    }

    public void LaunchRandom()
    {
        // Random.value lies in 0..1, so a randomPlay of 0.2 launches about one call in five.
        if (Random.value < randomPlay)
        {
            Launch();
        }
    }

    public float GetTimeScale()
    {
        float time_scale = 1.0f;

        if (on_run)
        {
            // The curve is sampled at the seconds elapsed since Launch; outside a run the scale is
            // 1.
            time_scale = orginal_timescale * TheTime.Evaluate(timer);
        }

        return time_scale;
    }
}
