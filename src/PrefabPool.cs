using System.Collections.Generic;
using UnityEngine;

public class PrefabPool {
	/// <summary>
	/// Keyed by prefab; an inactive instance counts as free, an active one as in use.
	/// </summary>
	Dictionary<GameObject, List<GameObject>> poolDic;
	Transform parent;
	
	public PrefabPool(Transform poolParent) {
		poolDic = new Dictionary<GameObject, List<GameObject>>();
		parent = poolParent;
	}

	public void warmup(GameObject prefab, int poolSize) {
		if (prefab==null || poolSize <= 0) {
			return;
		}
		// Replaces any existing list for this prefab, so instances made earlier stop being
		// tracked.
		poolDic[prefab] = new List<GameObject>(poolSize);
		for(int n=0; n<poolSize; n++) {
			GameObject obj = GameObject.Instantiate(prefab);
			// worldPositionStays false keeps the prefab's local position, rotation and scale under
			// the pool parent.
			obj.transform.SetParent(parent,false);
			obj.Deactivate();
			poolDic[prefab].Add(obj);
		}
	}

	public void gatherPrefabs(GameObject prefab, GameObject[] pool) {
		// Gathered objects are used as they are; any that are active count as in use.
		if (!poolDic.ContainsKey(prefab)) {
			poolDic[prefab] = new List<GameObject>();
		}
		poolDic[prefab].AddRange(pool);
	}

	/// <summary>
	/// Gathers the pooled item.
	/// </summary>
	public void gatherPrefab(GameObject prefab, GameObject poolItem) {
		if (!poolDic.ContainsKey(prefab)) {
			poolDic[prefab] = new List<GameObject>();
		}
		poolDic[prefab].Add(poolItem);
	}

	/**
	 * getInstance(GameObject prefab)
	 * Will return a cached instance if one is available, or create a new one if no instances exist.
	 */
	public GameObject getInstance(GameObject prefab) {
		if (prefab == null) {//invalid prefab
			return null;
		}

		// Warmup creates one inactive instance, which the scan below then activates and returns.
		if (!poolDic.ContainsKey(prefab)) {
			//nothing exists in the pool
			warmup(prefab, 1);
		}

		//return a cached instance, or create a new one
		List<GameObject> pool = poolDic[prefab];
		GameObject go;

		// Linear scan for the first inactive instance; one deactivated anywhere else is also
		// handed out.
		foreach(GameObject obj in pool) {
			if (!obj.activeSelf) {
				//found a empty in the pool, clear it up and return it
				obj.Activate();
				return obj;
			}
		}

		go = GameObject.Instantiate(prefab);
		go.transform.SetParent(parent,false);
		go.Activate();
		pool.Add(go);
		return go;
	}

	/**
	 * deactivateAll(GameObject prefab)
	 * Deactivate all instances of the prefab, for things like the pause menu.
	 */
	public void deactivateAll(GameObject prefab) {
		if (prefab == null) {
			return;
		}
		if (poolDic.ContainsKey(prefab)) {
			foreach(GameObject obj in poolDic[prefab]) {
				obj.Deactivate();
				// Reparenting brings instances that were moved elsewhere back under the pool
				// parent.
				obj.transform.SetParent(parent,false);
			}
		}
	}
}
