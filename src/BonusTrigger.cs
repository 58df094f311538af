/*
 * Runs a collectible bonus in the level. On enable it registers in ActiveTriggers, clears its hit
 * flags, can swap in a visual from BasketballFX, and grows the item into view before turning its
 * colliders on. A ball activates it through this object's own trigger, or, when childL and childR
 * are both assigned, by entering both side colliders, which forward through BonusTriggerCollider.
 * Activation calls Basketball.hitTrigger once, disables the colliders, and shrinks and hides the
 * item. OnDisable detaches the visual and unregisters.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusTrigger : MonoBehaviour {
	/// <summary>
	/// This list is shared by all instances, and membership follows each trigger's enable and
	/// disable.
	/// </summary>
	public static List<BonusTrigger> ActiveTriggers = new List<BonusTrigger>();

	/// <summary>
	/// When set, OnTriggerEnter2D on this object is ignored, so only the side colliders count.
	/// </summary>
	private bool hasChildColliders;
	public BonusTriggerCollider childL, childR;

	/// <summary>
	/// Allows at most one activation until the next OnEnable or resetTriggers.
	/// </summary>
	private bool wasHit = false;
	private bool hitL = false;
	private bool hitR = false;

	private Collider2D[] colliders;

	public BonusTrigger.BonusType bonusType;
	public int bonusTier;

	/// <summary>
	/// Set true in OnEnable unless both side colliders are assigned; with both, colliderEntered
	/// activates only once the ball has entered both sides.
	/// </summary>
	private bool singleTrigger = false;

	public bool scaleFast;

	public bool scaleOnSpawn = true;

	public GameObject[] itemsToHideOnCollect;

	public bool replaceItemWithPrefab = true;
	public GameObject collectItem;
	private GameObject collectItemInstance;

	public enum BonusType {
		Constant,
		Multiplier
	}

	void Awake() {
		// Includes inactive colliders, so enableColliders switches every one of them together.
		this.colliders = this.GetComponentsInChildren<Collider2D>(true);
		if (this.childL != null && this.childR != null) {
			this.hasChildColliders = true;
		}
	}

	void OnEnable() {
		if (childL == null || childR == null) {
			this.singleTrigger = true;
		}
		this.wasHit = false;
		this.hitL = false;
		this.hitR = false;
		ActiveTriggers.Add(this);

		this.resetAllItems();

		if (this.collectItem != null) {
			if (this.replaceItemWithPrefab) {
				collectItemInstance = BasketballFX.instance.getInstanceForBonus(
					this.bonusType,
					this.bonusTier
				);
				if (collectItemInstance != null) {
					// Hides the placeholder sprites so that only the attached visual shows.
					var rends = this.collectItem.GetComponentsInChildren<SpriteRenderer>(true);
					if (rends != null) {
						for (int i = 0; i < rends.Length; ++i) {
							rends[i].enabled = false;
						}
					}
					collectItemInstance.transform.SetParent(collectItem.transform, false);
					collectItemInstance.transform.localPosition = Vector3.zero;
					collectItemInstance.transform.localEulerAngles = Vector3.zero;
				}
				// Starts at zero scale so animateStart can grow the item from 0 to 1.
				this.collectItem.transform.localScale = Vector3.zero;
			}
			else {
				this.collectItem.Deactivate();
			}
		}

		this.animateStart();
	}

	void OnDisable() {
		if (collectItemInstance != null) {
			collectItemInstance.transform.SetParent(null);
			collectItemInstance.Deactivate();
		}
		ActiveTriggers.Remove(this);
	}

	private void enableColliders(bool enabled) {
		if (this.colliders != null) {
			for (int i = 0; i < this.colliders.Length; ++i) {
				this.colliders[i].enabled = enabled;
			}
		}
	}

	private void animateStart() {
		if (this.collectItem != null) {
			float delay = 0.5f;
			float scaleTime = 1f;
			Tether.Anim.Modes scaleMode = Tether.Anim.Modes.Spring;
			// Waits 0.5 seconds, activates the item, spring-scales it from 0 to 1 over one second,
			// and only then enables the colliders, so nothing can be collected while it is
			// growing.
			StartCoroutine(Anims.delay(delay, () => {
				this.collectItem.Activate();
				StartCoroutine(Tether.Anim.scale(
					this.collectItem.transform,
					0,
					1f,
					scaleTime,
					0,
					scaleMode,
					() => {
						this.enableColliders(true);
					}
				));
			}));
		}
		else {
			this.enableColliders(true);
		}
	}

	/// <summary>
	/// Clears the hit flags only. Colliders already disabled by activateTrigger stay off.
	/// </summary>
	public static void resetTriggers() {
		var activeCount = ActiveTriggers.Count;
		for (int i = 0; i < activeCount; ++i) {
			ActiveTriggers[i].wasHit = false;
			ActiveTriggers[i].hitL = false;
			ActiveTriggers[i].hitR = false;
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (this.wasHit || this.hasChildColliders) {
			return;
		}
		this.activateTrigger(col);
	}

	public void colliderEntered(BonusTriggerCollider trig, Collider2D col) {
		if (this.wasHit) {
			return;
		}
		if (this.singleTrigger) {
			this.activateTrigger(col);
		}
		else {
			// Marks whichever side reported the entry. A collider that is neither side marks
			// nothing.
			if (trig == this.childL) {
				this.hitL = true;
			}
			else if (trig == this.childR) {
				this.hitR = true;
			}
			// The sides can be entered in either order, and the collider from the second entry is
			// the one passed on.
			if (this.hitL && this.hitR) {
				this.activateTrigger(col);
			}
		}
	}

	private void activateTrigger(Collider2D col) {
		// Anything without a Basketball returns before wasHit is set, so it does not use up the
		// trigger.
		Basketball ball = col.GetComponent<Basketball>();

		if (ball == null) {
			return;
		}

		this.wasHit = true;

		ball.hitTrigger(this);

		this.enableColliders(false);

		if (this.collectItem != null) {
			float scaleTime;
			Tether.Anim.Modes scaleMode = Tether.Anim.Modes.Linear;
			if (this.scaleFast) {
				scaleTime = 0.2f;
			}
			else {
				scaleTime = 0.3f;
			}
			StartCoroutine(Tether.Anim.scale(
				this.collectItem.transform,
				1,
				0,
				scaleTime,
				0,
				scaleMode,
				() => {
					// Scale is put back to one once the item is hidden.
					this.collectItem.transform.localScale = Vector3.one;
					this.collectItem.Deactivate();
					for (int i = 0; i < this.itemsToHideOnCollect.Length; ++i) {
						this.itemsToHideOnCollect[i].Deactivate();
					}
				}
			));
		}
	}

	/// <summary>
	/// When animated, fades the items from alpha 1 to 0 over 0.2 seconds and then calls itself
	/// non-animated to deactivate them.
	/// </summary>
	private void hideAllItems(bool animated) {
		if (animated) {
			StartCoroutine(Tether.Anim.interp(
				0.2f,
				0,
				Tether.Anim.Modes.Linear,
				(pct) => {
					for (int i = 0; i < this.itemsToHideOnCollect.Length; ++i) {
						Tools.setAlpha(this.itemsToHideOnCollect[i], 1 - pct);
					}
				},
				null,
				() => {
					this.hideAllItems(false);
				}
			));
		}
		else {
			this.collectItem.Deactivate();
			for (int i = 0; i < this.itemsToHideOnCollect.Length; ++i) {
				this.itemsToHideOnCollect[i].Deactivate();
			}
		}
	}

	private void resetAllItems() {
		for (int i = 0; i < this.itemsToHideOnCollect.Length; ++i) {
			// Restores full alpha in case an earlier fade left these items transparent.
			Tools.setAlpha(this.itemsToHideOnCollect[i], 1);
		}
	}
}
