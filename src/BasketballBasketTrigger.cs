/*
 * Forwards a ball's trigger enter and exit to its basket as rim or net events, depending on
 * `isNet`; objects without a `Basketball` are ignored.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BasketballBasketTrigger : MonoBehaviour {

    /// <summary>
    /// Assigned by `BasketballBasket.Awake` for triggers under a basket.
    /// </summary>
    public BasketballBasket basket;
    public bool isNet;

    void OnTriggerEnter2D(Collider2D col) {
        Basketball ball = col.GetComponent<Basketball>();

        if (ball == null) {
            return;
        }
        if (isNet) {
            basket.ballEnteredNet(ball);
        } else {
            basket.ballEnteredRim(ball);
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        Basketball ball = col.GetComponent<Basketball>();

        if (ball == null) {
            return;
        }
        if (isNet) {
            basket.ballLeftNet(ball);
        } else {
            basket.ballLeftRim(ball);
        }
    }
}
