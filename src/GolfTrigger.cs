using UnityEngine;

/**
 * Basic Terrain Trigger: when your ball lands on it, it does whatever 
 * you want it to do when it enters the zone.
 * 
 * It is mAdEeEEEeeeeEEE to be infinitely configurable because the terrain is
 * cookie-cutter so much, but it would be nice if you could use these for all
 * sorts of things from safe zones to challenge zones to darkness zones etc.
 */
public class GolfTrigger : MonoBehaviour
{
    /// <summary>
    /// A negative value means no limit; 0 means the trigger never acts.
    /// </summary>
    public int hitMax=1;        // how many hits happen before it acts as solid
    /// <summary>
    /// Nothing shown here increments this; subclasses or others must raise it for hitMax to take
    /// effect.
    /// </summary>
    public int hitCount = 0;    // how many hits happen up to,,,

    void Start()
    {
        // Start clears any count set in the inspector so every play begins at zero.
        this.reset();
    }

    public void reset()
    {
        hitCount = 0;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // have we been hit enough??
        if(hitMax < 0 || hitCount < hitMax) {
            GolfBall ball = other.gameObject.GetComponent<GolfBall>();
            if(ball != null) {
                doAction(ball);
            }
        }
    }

    /// <summary>
    /// Empty by default, so a plain GolfTrigger detects balls but does nothing.
    /// </summary>
    protected virtual void doAction(GolfBall ball) {
    }
}
