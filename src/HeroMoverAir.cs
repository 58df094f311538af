/*
 * Makes falls heavier: while vertical velocity is negative the rigidbody uses gravityScaleDown (2
 * by default) instead of the base gravityScale.
 */
using UnityEngine;

public class HeroMoverAir : HeroMoverBase
{
    public float gravityScaleDown = 2;

    public override void updateMover()
    {
        if (hero.mRB.velocity.y < 0)
        {
            hero.mRB.gravityScale = gravityScaleDown;
        }
        else
        {
            hero.mRB.gravityScale = gravityScale;
        }
    }
}
