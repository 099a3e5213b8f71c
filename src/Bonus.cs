/*
 * Applies a pickup's effect once per object. The first collision with the floor or a ball sets
 * hit, and only a ball collision runs ApplyBonus. ApplyBonus may swap the material and, for
 * ExtraBall, add BonusScore to the object's DynamicObject and grant a bonus ball.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
	public int BonusScore = 100;
    public bool ExtraBall = false;
    public bool Matrix = false;
    public bool Plus5 = false;
    public bool Minus5 = false;
    public bool Bonus2x = false;
    public bool Bonus4x = false;
    public bool TimeSlow = false;
    public bool TimeFast = false;
    public bool InstantEnd = false;
    public bool TripleShoot = false;
    public bool FastShoot = false;

    public Material switchMaterial = null;

    bool hit = false;

    void OnCollisionEnter(Collision collision)
    {
        // Floor contact also sets hit, so a bonus that lands first can no longer be collected by a
        // ball.
        if (!hit)
        {
            if (collision.gameObject.tag == "floor")
            {
                hit = true;
            }
            
                
            if (collision.gameObject.tag == "ball")
            {
                hit = true;
                ApplyBonus();
            }
        }
    }

    public void ApplyBonus()
    {
        if(switchMaterial)
        {
            renderer.sharedMaterial = switchMaterial;
        }

        if (ExtraBall && GameStatusSingleplayer.instance)
        {
            DynamicObject obj = (DynamicObject)this.gameObject.GetComponent(typeof(DynamicObject));
            if (obj)
            {
                obj.score += BonusScore;
            }
            // Zeroed after crediting, so a second ApplyBonus call adds 0 to the score.
            BonusScore = 0;
            Achievements.instance.ExtraBallsCollected++;

            GameStatusSingleplayer.instance.BonusBall();
        }
    }
}
