/*
 * Decides whether a shot scored by watching the order in which the ball enters and leaves a
 * basket's rim and net triggers. On Awake it builds its rim and net from prefabs and connects
 * every child trigger to itself. A score is sent to the game controller only when the ball is
 * inside the rim and then enters the net without having come in from below. Entering the net first
 * marks the pass as backwards, and that mark stays until the ball has left both triggers.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class BasketballBasket : MonoBehaviour {

    public HashSet<BasketballBasket> ActiveItems = new HashSet<BasketballBasket>();

    public IBasketballGameDelegate gameDelegate;
    public SpriteRenderer rimPlaceholder;
    public GameObject rimPrefab;
    GameObject rim;
    public GameObject netPrefab;
    BasketballNet net;

    /// <summary>
    /// Prefabs are placed at the basket's local origin, and the rim placeholder sprite is hidden
    /// once a real rim exists.
    /// </summary>
    void Awake() {
        if (net == null && netPrefab != null) {
            GameObject netObj = Instantiate(netPrefab);
            netObj.transform.SetParent(transform, false);
            netObj.transform.localPosition = Vector3.zero;
            net = netObj.GetComponentInChildren<BasketballNet>();
        }
        if (rim == null && rimPrefab != null) {
            rim = Instantiate(rimPrefab);
            rim.transform.SetParent(transform, false);
            rim.transform.localPosition = Vector3.zero;
            if (rimPlaceholder != null) {
                rimPlaceholder.enabled = false;
            }
        }

        // The `true` argument includes inactive children, so triggers enabled later still report
        // to this basket.
        foreach(BasketballBasketTrigger trigger in GetComponentsInChildren<BasketballBasketTrigger>(true)) {
            trigger.basket = this;
        }
    }

    void Start() {
        reset();
    }

    /// <summary>
    /// Re-enabling clears any half-finished pass and refreshes the delegate from the controller.
    /// </summary>
    void OnEnable() {
        ActiveItems.Add(this);
        reset();
    }

    void OnDisable() {
        ActiveItems.Remove(this);
    }

    public void reset() {
        enteredRim = false;
        enteredNet = false;
        enteredBackwards = false;
        gameDelegate = BasketballGameController.instance;
    }

    bool enteredRim = false;
    bool enteredNet = false;
    bool enteredBackwards = false;
    public void ballEnteredRim(Basketball ball) {
        enteredRim = true;
        if (enteredNet) {
            enteredBackwards = true;
        }
    }
    /// <summary>
    /// Rim then net gives `ballScored`; net without rim, or after a backwards mark, marks the pass
    /// as backwards instead.
    /// </summary>
    public void ballEnteredNet(Basketball ball) {
        enteredNet = true;

        if (!enteredBackwards && enteredRim) {
            gameDelegate.ballScored(ball, net);
        } else {
            enteredBackwards = true;
        }
    }
    /// <summary>
    /// The backwards mark clears only once neither trigger still holds the ball.
    /// </summary>
    public void ballLeftNet(Basketball ball) {
        enteredNet = false;
        if (!enteredRim) {
            enteredBackwards = false;
        }
    }
    public void ballLeftRim(Basketball ball) {
        enteredRim = false;
        if (!enteredNet) {
            enteredBackwards = false;
        }
    }


}
