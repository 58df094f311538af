/*
 * Spawns pooled visual effects for lost balls, bonus pickups and bonus or multiplier popups at a
 * given transform. `Awake` registers the static instance and warms the pool with one instance of
 * each prefab. The popup path also runs fade, scale and move coroutines on this component.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BasketballFX : MonoBehaviour {

    public static BasketballFX instance;
    public Transform fxParent;
    PrefabPool prefabPool;

    public GameObject[] collectBonusConstant;
    public GameObject[] collectBonusMult;
    public GameObject lostBallFXPrefab;
    public GameObject lostBallMoneyFXPrefab;
    public GameObject bonusFXPrefab1;
    public GameObject bonusFXPrefab2;
    public GameObject multiplierFXPrefab1;
    public GameObject multiplierFXPrefab2;
    public Vector3 multiplierMoveMin = Vector3.zero;
    public Vector3 multiplierMoveMax = Vector3.up;
    public Vector2 multiplierScaleMinMax = Vector2.one;
    public float multiplierAnimTime = .6f;
    public GameObject bonusPrefab1;
    public GameObject bonusPrefab2;
    public GameObject multiplierPrefab1;
    public GameObject multiplierPrefab2;
    public GameObject multiplierPrefab3;

    void Awake() {
        instance = this;
        prefabPool = new PrefabPool(fxParent);
        prefabPool.warmup(lostBallFXPrefab, 1);
        prefabPool.warmup(lostBallMoneyFXPrefab, 1);
        prefabPool.warmup(bonusPrefab1, 1);
        prefabPool.warmup(bonusPrefab2, 1);
        prefabPool.warmup(multiplierPrefab1, 1);
        prefabPool.warmup(multiplierPrefab2, 1);
        prefabPool.warmup(multiplierPrefab3, 1);
        prefabPool.warmup(multiplierFXPrefab1, 1);
        prefabPool.warmup(multiplierFXPrefab2, 1);
        prefabPool.warmup(bonusFXPrefab1, 1);
        prefabPool.warmup(bonusFXPrefab2, 1);

        for (int i = 0; i < collectBonusConstant.Length; i++) {
            prefabPool.warmup(collectBonusConstant[i], 1);
        }
        for (int i = 0; i < collectBonusMult.Length; i++) {
            prefabPool.warmup(collectBonusMult[i], 1);
        }

    }

    public GameObject getInstanceForBonus(BonusTrigger.BonusType type, int tier) {
        // Tiers are 1-based: tier 1 or below uses index 0, and tier 3 uses index 2; a tier past
        // the array returns null.
        int index = Mathf.Max(0, tier - 1);
        switch (type) {
            case BonusTrigger.BonusType.Constant: {
                if (index < 0 || index >= collectBonusConstant.Length) {
                    return null;
                }
                return prefabPool.getInstance(collectBonusConstant[index]);
            }
            case BonusTrigger.BonusType.Multiplier: {
                if (index < 0 || index >= collectBonusMult.Length) {
                    return null;
                }
                return prefabPool.getInstance(collectBonusMult[index]);
            }
        }
        return null;
    }

    /// <summary>
    /// Chooses the money or normal effect and places it at the parent with rotation zeroed; a null
    /// pool result is skipped.
    /// </summary>
    public void spawnLostBall(Transform parent, bool isMoney) {
        GameObject fxObj;
        if (isMoney) {
            fxObj = prefabPool.getInstance(lostBallMoneyFXPrefab);
        } else {
            fxObj = prefabPool.getInstance(lostBallFXPrefab);
        }
        if (fxObj == null) {
            return;
        }
        Transform trans = fxObj.transform;
        trans.position = parent.position;
        trans.eulerAngles = Vector3.zero;
    }

    public void spawnBonusCollect(int tier, Transform parent) {
        GameObject fxObj;
        // Only tier 2 picks the second prefab; every other tier uses the first.
        if (tier == 2) {
            fxObj = prefabPool.getInstance(bonusFXPrefab2);
        } else {
            fxObj = prefabPool.getInstance(bonusFXPrefab1);
        }
        if (fxObj == null) {
            return;
        }
        Transform trans = fxObj.transform;
        trans.position = parent.position;
        trans.eulerAngles = parent.eulerAngles; // For some reason, there is a weird rotation offset on bonus objects...
    }
    public void spawnMultiplierCollect(int tier, Transform parent) {
        GameObject fxObj;
        if (tier == 2) {
            fxObj = prefabPool.getInstance(multiplierFXPrefab2);
        } else {
            fxObj = prefabPool.getInstance(multiplierFXPrefab1);
        }
        if (fxObj == null) {
            return;
        }
        Transform trans = fxObj.transform;
        trans.position = parent.position;
        trans.eulerAngles = parent.eulerAngles; // For some reason, there is a weird rotation offset on multiplier objects...
    }

    /// <summary>
    /// Places a bonus or multiplier popup at the parent, then fades, scales and moves it.
    /// </summary>
    public void spawnBonusEffect(int tier, BonusTrigger.BonusType type, Transform parent) {
        // The tier becomes 0 to 2, so input 1 gives 0 and input 5 gives 2.
        tier = Mathf.Clamp(tier - 1, 0, 2);
        GameObject fxObj;
        switch (type) {
            case BonusTrigger.BonusType.Constant: {
                // For constants, only clamped tier 1 (input 2) uses the second prefab; clamped 0
                // and 2 both use the first.
                if (tier == 1) {
                    fxObj = prefabPool.getInstance(bonusPrefab2); 
                } else {
                    fxObj = prefabPool.getInstance(bonusPrefab1);
                }
            } break;
            default: {
                switch (tier) {
                    case 1: {
                        fxObj = prefabPool.getInstance(multiplierPrefab2);
                    } break;
                    case 2: {
                        fxObj = prefabPool.getInstance(multiplierPrefab3);
                    } break;
                    default: {
                        fxObj = prefabPool.getInstance(multiplierPrefab1);
                    } break;
                }
            } break;
        }
        if (fxObj != null) {
            SpriteRenderer sprite = fxObj.GetComponent<SpriteRenderer>();
            Transform trans = fxObj.transform;
            trans.position = parent.position;
            // Start and end of the move are offsets from the spawn point.
            Vector3 moveMin = trans.position + multiplierMoveMin;
            Vector3 moveMax = trans.position + multiplierMoveMax;
            const float fadeInTime = 0.2f;
            const float fadeOutTime = .3f;
            const float fadeOutDelay = .5f;
            if (sprite != null) {
                // Fades in from transparent over 0.2 seconds, then after a 0.5 second delay fades
                // out over 0.3 seconds.
                StartCoroutine(Anims.color(sprite, Colors.white(0), Colors.white(), fadeInTime, 0f, Anims.Modes.EaseInOut, () => {
                    StartCoroutine(Anims.color(sprite, Colors.white(1), Colors.white(0f), fadeOutTime, fadeOutDelay, Anims.Modes.EaseInOut, () => {
                    }));
                }));
            }

            const float scaleTime = 1f;
            const Anims.Modes scaleAnimMode = Anims.Modes.Spring;
            // Scale springs from the min to the max value over 1 second while the popup eases
            // between the two move points over `multiplierAnimTime`.
            StartCoroutine(Anims.scale(trans, multiplierScaleMinMax.x, multiplierScaleMinMax.y, scaleTime, 0f, scaleAnimMode));
            StartCoroutine(Anims.move(trans, moveMin, moveMax, multiplierAnimTime, 0f, Anims.Modes.EaseOut));
        }
    }
}
