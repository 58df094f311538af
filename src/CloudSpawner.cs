/*
 * Scatters background and foreground clouds from pooled prefabs along x. SpawnClouds seeds the
 * shared seeded generator from weatherSeed and draws one density value that sets the gap range for
 * both layers. It then walks each layer from the camera's left edge at that layer's far depth,
 * adding a seeded gap and placing a cloud until x reaches maxDist. The prefab choice and the
 * jitter inside the spawn box come from UnityEngine.Random, so only the column spacing follows the
 * seed. Update lets inspector flags force one cloud at nextSpawnPos.
 */
using System;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public static CloudSpawner instance;

    private PrefabPool prefabPool;
    public int poolSizeBG = 1;
    public int poolSizeFG = 2;

    public GameObject[] foregroundPrefabs;
    public GameObject[] backgroundPrefabs;

    public Vector2 densityMinBGClouds = new Vector2(1000, 10000);
	public Vector2 densityMaxBGClouds = new Vector2(500, 1000);
	public Vector2 densityMinFGClouds = new Vector2(500, 1000);
	public Vector2 densityMaxFGClouds = new Vector2(100, 400);

	public Vector3 spawnPosMinBG = new Vector3(-100, 100, 900);
	public Vector3 spawnPosMaxBG = new Vector3(100, 100, 1000);

	public Vector3 spawnPosMinFG = new Vector3(-100, 50, 80);
	public Vector3 spawnPosMaxFG = new Vector3(100, 50, 100);	

    public Camera gameCamera;
	public bool forceSpawnBG;
	public bool forceSpawnFG;
    public int nextSpawnIndex = -1;
	public float nextSpawnPos;

    /// <summary>
    /// Warms the pool with poolSizeFG copies of each foreground prefab and poolSizeBG of each
    /// background prefab, skipping null entries.
    /// </summary>
    void Awake()
    {
        instance = this;

        prefabPool = new PrefabPool(transform);
        foreach(GameObject prefab in foregroundPrefabs)
        {
            if(prefab != null)
            {
                prefabPool.warmup(prefab, poolSizeFG);
            }
        }

        foreach(GameObject prefab in backgroundPrefabs)
        {
            if(prefab != null)
            {
                prefabPool.warmup(prefab, poolSizeBG);
            }
        }
    }

    public void SpawnClouds(float weatherSeed, float maxDist)
    {
        MultiplayerModel.Random.SetSeed((Int32)(uint)Mathf.Lerp (0, Int32.MaxValue, weatherSeed));
        float cloudT = MultiplayerModel.Random.SeededValue();
        // cloudT blends the min and max density pairs; with the defaults, background gaps range
        // 1000..10000 at 0 and 500..1000 at 1, so a higher value packs clouds closer.
        Vector2 gapRangeBG = Vector2.Lerp(densityMinBGClouds, densityMaxBGClouds, cloudT);
        Vector2 gapRangeFG = Vector2.Lerp(densityMinFGClouds, densityMaxFGClouds, cloudT);

		// Only the far z of each spawn box is used, so each walk starts at the view's left edge at
		// that depth.
		Vector2 boundsBG = getCameraBoundary(spawnPosMaxBG.z);
		Vector2 boundsFG = getCameraBoundary(spawnPosMaxFG.z);

		float xBG = boundsBG.x;
		// The gap is added before spawning and the test runs before the step, so the last cloud
		// can land past maxDist; starting at -50 with maxDist 100 and gaps of 120 places clouds at
		// 70 and 190.
		while(xBG < maxDist)
		{
			float rand = MultiplayerModel.Random.SeededValue();
			float nextColumnGap = Mathf.Lerp(gapRangeBG.x, gapRangeBG.y,rand);
			xBG += nextColumnGap;
			spawnBackground(xBG);
		}

		float xFG = boundsFG.x;
		while(xFG < maxDist)
		{
			float rand = MultiplayerModel.Random.SeededValue();
			float nextColumnGap = Mathf.Lerp(gapRangeFG.x, gapRangeFG.y,rand);
			xFG += nextColumnGap;
			spawnForeground(xFG );
		}
    }

	/// <summary>
	/// ViewportToWorldPoint reads the viewport z as a distance from the camera, so the world z is
	/// first turned into an offset from the camera's z; the result holds the world x of the left
	/// and right viewport edges.
	/// </summary>
	Vector2 getCameraBoundary(float targetDepth)
	{
		float depth = targetDepth - gameCamera.transform.position.z;

		Vector3 minBounds = new Vector3(0, 0, depth);
		Vector3 maxBounds = new Vector3(1, 1, depth);

		Vector3 screenMinWorld = gameCamera.ViewportToWorldPoint(minBounds);
		Vector3 screenMaxWorld = gameCamera.ViewportToWorldPoint(maxBounds);

		return new Vector2(screenMinWorld.x, screenMaxWorld.x);
	}

    void Update()
	{
		// Each flag is cleared before spawning, so setting it once spawns one cloud; a
		// nextSpawnIndex of -1 picks a random prefab.
		if(forceSpawnBG)
		{
			forceSpawnBG = false;
			spawnBackground(nextSpawnPos, nextSpawnIndex);
		}

		if(forceSpawnFG)
		{
			forceSpawnFG = false;
			spawnForeground(nextSpawnPos, nextSpawnIndex);
		}
	}

    /// <summary>
    /// A negative which picks a random prefab; an empty array makes Range return 0, which the
    /// length check rejects, and a null slot spawns nothing. With the defaults, xPos 500 gives x in
    /// 400..600, y 100 and z in 900..1000.
    /// </summary>
    private void spawnBackground(float xPos, int which = -1)
    {
        if(which < 0)
        {
            which = UnityEngine.Random.Range(0, backgroundPrefabs.Length);
        }

        if(which >= 0 && backgroundPrefabs.Length > which)
        {
            if(backgroundPrefabs[which] != null)
            {
                Transform cloudTransform = prefabPool.getInstance(backgroundPrefabs[which]).transform;

                float t = UnityEngine.Random.value;
                float tY = UnityEngine.Random.value;
                float tZ = UnityEngine.Random.value;

                cloudTransform.localPosition = new Vector3(
                    Mathf.Lerp(spawnPosMinBG.x, spawnPosMaxBG.x, t) + xPos,
                    Mathf.Lerp(spawnPosMinBG.y, spawnPosMaxBG.y, tY),
                    Mathf.Lerp(spawnPosMinBG.z, spawnPosMaxBG.z, tZ));
            }
        }
    }

    /// <summary>
    /// Same steps as spawnBackground, using the foreground prefabs and spawn box.
    /// </summary>
    private void spawnForeground(float xPos, int which = -1)
    {
        if(which < 0)
        {
            which = UnityEngine.Random.Range(0, foregroundPrefabs.Length);
        }

        if(which >= 0 && foregroundPrefabs.Length > which)
        {
            if(foregroundPrefabs[which] != null)
            {
                Transform cloudTransform = prefabPool.getInstance(foregroundPrefabs[which]).transform;

                float t = UnityEngine.Random.value;
                float tY = UnityEngine.Random.value;
                float tZ = UnityEngine.Random.value;

                cloudTransform.localPosition = new Vector3(
                    Mathf.Lerp(spawnPosMinFG.x, spawnPosMaxFG.x, t) + xPos,
                    Mathf.Lerp(spawnPosMinFG.y, spawnPosMaxFG.y, tY),
                    Mathf.Lerp(spawnPosMinFG.z, spawnPosMaxFG.z, tZ));
            }
        }
    }
}
