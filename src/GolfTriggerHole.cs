using UnityEngine;

/**
 * Triggers when the ball enters the zone, and marks it as "done"
 */
public class GolfTriggerHole : GolfTrigger {
    protected override void doAction(GolfBall ball)
    {
        // Entering this zone finishes the ball's hole.
        ball.enteredHole();
    }
}
