/*
 * Base for the hero's movers: init stores the Hero, and activate applies this mover's linearDrag
 * and gravityScale to the hero's rigidbody, so init must come before activate. deactivate and
 * updateMover do nothing unless overridden.
 */
using UnityEngine;

public class HeroMoverBase : MonoBehaviour
{
    public Transform mTransform;
    public float gravityScale = 1;

    public float linearDrag;

    protected Hero hero;

    void Awake()
    {
        mTransform = transform;
    }

    public virtual void init(Hero newHero)
    {
        hero = newHero;
    }

    public virtual void deactivate()
    {

    }

    public virtual void activate()
    {
        hero.mRB.drag = linearDrag;
        hero.mRB.gravityScale = gravityScale;
    }

    public virtual void updateMover()
    {

    }
}
