using UnityEngine;

/**
 * Triggers when the ball enters the zone, and marks it as "done"
 */
public class GolfTriggerKill : GolfTrigger {
    protected override void doAction(GolfBall ball)
    {
        // Entering this zone puts the ball out of play.
        ball.enteredKillZone();
    }
}
