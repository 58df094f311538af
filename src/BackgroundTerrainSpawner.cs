/*
 * Keeps one copy of the prefab, taken from a pool, in each slot of width prefabWidth that falls
 * inside the camera's visible x range at this object's depth. Each frame, Update finds the first
 * and last slot in view and deactivates and drops entries outside that range. It then calls
 * spawnForStage for every slot in range, which fills only slots not yet in activePrefabs, the
 * slot-keyed record shared by both methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundTerrainSpawner : MonoBehaviour 
{
	private PrefabPool prefabPool;
	public GameObject prefab;
	public Camera gameCamera;
	public Dictionary<int, Transform> activePrefabs;
	public int poolSize = 4;
	public float prefabWidth = 100;
	public List<int> removeList;

	void Awake()
	{
		prefabPool = new PrefabPool(this.transform);
		prefabPool.warmup(prefab, poolSize);

		removeList = new List<int>();
		activePrefabs = new Dictionary<int, Transform>();		
	}

	void Update()
	{
		if(gameCamera != null)
		{
			float depth = this.transform.position.z - gameCamera.transform.position.z;

			Vector3 minBounds = new Vector3(0, 0, depth);
			Vector3 maxBounds = new Vector3(1, 1, depth);

			Vector3 screenMinWorld = gameCamera.ViewportToWorldPoint(minBounds);
			Vector3 screenMaxWorld = gameCamera.ViewportToWorldPoint(maxBounds);

			// Floor and ceil round the range outward to whole slots; visible x from 150 to 420
			// with width 100 gives slots 1 to 5.
			int minStageIndex = Mathf.FloorToInt(screenMinWorld.x/prefabWidth);
			int maxStageIndex = Mathf.CeilToInt(screenMaxWorld.x/prefabWidth);

			if(activePrefabs.Count > 0)
			{
				removeList.Clear();
				// Keys are gathered into removeList first because removing from the dictionary
				// while enumerating its Keys would throw.
				foreach(int i in activePrefabs.Keys)
				{
					if(i < minStageIndex || i > maxStageIndex)
					{
						removeList.Add(i);
					}
				}
				if(removeList.Count > 0)
				{
					foreach(int i in removeList)
					{
						activePrefabs[i].gameObject.Deactivate();
						activePrefabs.Remove(i);
					}
				}
			}

			for(int i = minStageIndex; i <= maxStageIndex; i++)
			{
				spawnForStage(i);
			}
		}
	}

	public void spawnForStage(int stageIndex)
	{
		if(!activePrefabs.ContainsKey(stageIndex))
		{
			GameObject go = prefabPool.getInstance(prefab);
			go.name = "Background Stage "+stageIndex;
			Transform sTransform = go.transform;
			sTransform.localPosition = new Vector3(stageIndex*prefabWidth, 0, 0);

			activePrefabs[stageIndex] = sTransform;
		}
	}
}
