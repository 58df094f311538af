/*
 * When a collider carrying a GolfBallDecoy enters this 2D trigger, doAction runs; by default it
 * reports the kill zone.
 */
using UnityEngine;

public class GolfHomeTrigger : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other)
    {
        GolfBallDecoy ball = other.gameObject.GetComponent<GolfBallDecoy>();
        if(ball != null) {
            doAction(ball);
        }
    }

    protected virtual void doAction(GolfBallDecoy ball)
    {
        ball.enteredKillZone();
    }

}
