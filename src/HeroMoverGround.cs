using UnityEngine;

public class HeroMoverGround : HeroMoverBase
{
    public float jumpForce = 100;

    /// <summary>
    /// Leaving Ground changes nothing; entering it applies its own drag and gravity scale.
    /// </summary>
    public override void deactivate()
    {
    }

    public override void activate()
    {
        base.activate();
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
