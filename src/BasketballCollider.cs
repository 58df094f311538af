/*
 * Tags a collider with a type that `Basketball` reads on collision, and handles Kill triggers
 * itself. Every trigger entry is logged, and for a Kill trigger an entering ball is reported to
 * the game controller.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class BasketballCollider : MonoBehaviour {

    public enum Type { Obstacle, Rim, Backboard, Net, Kill, }
    public Type type;
    public HashSet<BasketballCollider> ActiveItems = new HashSet<BasketballCollider>();

    void OnEnable() {
        ActiveItems.Add(this);
    }

    void OnDisable() {
        ActiveItems.Remove(this);
    }

    void OnTriggerEnter2D(Collider2D col) {
        Debug.Log("Triggered collision. " + name);
        switch (type) {
            case Type.Kill: {
                enterKill(col.gameObject);
            } break;
        }
    }

    /// <summary>
    /// Reports only when the object has a `Basketball` and the controller instance exists.
    /// </summary>
    void enterKill(GameObject obj) {
        Basketball ball = obj.GetComponent<Basketball>();
        IBasketballGameDelegate game = BasketballGameController.instance;
        if (ball != null && game != null) {
            game.ballHitKill(ball);
        }
    }

}
