using UnityEngine;

public class HeroMoverGround : HeroMoverBase
{
    public float jumpForce = 100;

    /// <summary>
    /// These overrides are empty, so entering Ground keeps the drag and gravity left by the
    /// previous state.
    /// </summary>
    public override void deactivate()
    {
    }

    public override void activate()
    {
    }

    public override void updateMover()
    {
        
    }

    public bool jump()
    {
        hero.mRB.AddForce(Vector2.up * jumpForce);
        return true;
    }
}
