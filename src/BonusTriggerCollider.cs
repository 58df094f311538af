/*
 * Forwards trigger entries on one side to the parent BonusTrigger.
 */
using UnityEngine;

public class BonusTriggerCollider : MonoBehaviour {
	public BonusTrigger parent;

	void OnTriggerEnter2D(Collider2D col) {
		parent.colliderEntered(this, col);
	}
}
