/*
 * Keeps reusable pools of effect animation objects, one pool per prefab, so effects can be shown
 * again without being created each time. Awake registers the singleton and an empty pool table,
 * and warmup() must run before any spawn call to pre-create inactive clones under this object. The
 * spawn methods choose a prefab and pass it to getPrefabFromPool, which hands back the first
 * inactive clone after switching it on. A clone goes back into circulation when whoever received
 * it deactivates it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class FX : MonoBehaviour
{
    public static FX instance;
    public int poolSizePopAnims = 32;
    public int poolSizeDropAnims = 16;
    public int poolSizePowerupAnims = 8;
    public int poolSizeBomb = 8;
    public int poolSizeRainbow = 8;
    public GameObject[] popAnims;
    public GameObject[] dropAnims;
    public GameObject[] powerupAnims;
    public GameObject bombAnim;
    public GameObject rainbowAnim;
    /// <summary>
    /// Maps each prefab to every clone made for it, whether active or inactive; a prefab listed
    /// twice in the arrays gets its list replaced by the later warmup.
    /// </summary>
    protected Dictionary<GameObject, List<GameObject>> poolDic;

    void Awake() {
        instance = this;
        poolDic = new Dictionary<GameObject, List<GameObject>>();
    }

    /// <summary>
    /// Creates poolSize inactive clones parented here with local transform values kept; a size of
    /// zero or less yields null instead of a list.
    /// </summary>
    protected List<GameObject> warmup(GameObject prefab, int poolSize) {
        if (poolSize <= 0) {
            return null;
        }
        List<GameObject> list = new List<GameObject>(poolSize);
        for (int i=0; i<poolSize; i++) {
            GameObject clone = Instantiate(prefab);
            clone.transform.SetParent(transform, false);
            clone.SetActive(false);
            list.Add(clone);
        }
        return list;
    }

	/// <summary>
	/// A prefab that was never warmed up is logged and instantiated outside any pool, so that copy
	/// is not tracked for reuse.
	/// </summary>
	protected GameObject getPrefabFromPool(GameObject prefab) {
        if (!poolDic.ContainsKey(prefab)) {
            Debug.LogFormat("ERROR with pool - prefab not in pool: {0}", prefab);
            return Instantiate(prefab);
        }
        List<GameObject> list = poolDic[prefab];
        // Scans in list order and reuses the first clone that is inactive in the hierarchy; a
        // clone that is only hidden through an inactive parent counts as free here.
        foreach(GameObject item in list) {
            if (!item.activeInHierarchy) {
                item.SetActive(true);
                return item;
            }
        }
        // The pool grows once every clone is busy; this extra clone is not parented under this
        // object and keeps the prefab's own active state.
        GameObject newAnim = Instantiate(prefab);
        list.Add(newAnim);
        return newAnim;
    }

    /// <summary>
    /// Runs once per level setup; null powerup, bomb or rainbow slots are skipped, while pop and
    /// drop entries are pooled without a null check.
    /// </summary>
    public void warmup() {
        foreach(GameObject prefab in popAnims) {
            poolDic[prefab] = warmup(prefab, poolSizePopAnims);
        }
        foreach(GameObject prefab in dropAnims) {
            poolDic[prefab] = warmup(prefab, poolSizeDropAnims);
        }
        foreach(GameObject prefab in powerupAnims) {
            if (prefab != null) {
                poolDic[prefab] = warmup(prefab, poolSizePowerupAnims);
            }
        }
        if (bombAnim != null) {
            poolDic[bombAnim] = warmup(bombAnim, poolSizeBomb);
        }
        if (rainbowAnim != null) {
            poolDic[rainbowAnim] = warmup(rainbowAnim, poolSizeRainbow);
        }
    }

    /// <summary>
    /// A negative index picks a random prefab (the integer Random.Range upper bound is exclusive),
    /// and a too-large index is clamped, so index 9 with 4 prefabs gives 3.
    /// </summary>
    public GameObject spawnPopAnim(int index = -1) {
        if (index < 0) {
            index = Random.Range(0, popAnims.Length);
        } else if (index >= popAnims.Length) {
            index = popAnims.Length - 1;
        }
        return getPrefabFromPool(popAnims[index]);
    }

    public GameObject spawnDropAnim(int index = -1) {
        if (index < 0) {
            index = Random.Range(0, dropAnims.Length);
        } else if (index >= dropAnims.Length) {
            index = dropAnims.Length - 1;
        }
        return getPrefabFromPool(dropAnims[index]);
    }
    public GameObject spawnBombAnim() {
        if (bombAnim == null) {
            return null;
        }
        return getPrefabFromPool(bombAnim);
    }

    public GameObject spawnRainbowAnim() {
        if (rainbowAnim == null) {
            return null;
        }
        return getPrefabFromPool(rainbowAnim);
    }

    /// <summary>
    /// Returns null for an index past the end or an empty slot, so callers must handle a missing
    /// effect.
    /// </summary>
    public GameObject spawnPowerupAnim(int index) {
        if (index >= powerupAnims.Length || powerupAnims[index] == null) {
            return null;
        }
        return getPrefabFromPool(powerupAnims[index]);
    }
} //class FX
