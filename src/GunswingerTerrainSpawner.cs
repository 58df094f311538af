/*
 * Keeps one pooled terrain piece per stage index, laid out along x every spawnSize units at height
 * spawnHeight. Each frame, once spawnTerrain is set and the active session's stage seeds are
 * ready, Update makes sure the piece under the camera and both neighbours exist.
 * spawnTerrainForStage creates a piece only for an index not yet in activePrefabs, positions it
 * and has its GunswingerTerrain generate that stage. init deactivates every child and every
 * recorded piece and empties the map, so later requests build pieces again from scratch.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunswingerTerrainSpawner : MonoBehaviour
{
    public int poolSize = 20;
    public Camera gameCamera;
    public float spawnSize = 100;
    public float spawnHeight = -50;

    public static GunswingerTerrainSpawner instance;
    public GameObject grassPrefab;
    /// <summary>
    /// Stage index to terrain transform; entries are removed only by init, so each stage is
    /// generated once until then.
    /// </summary>
    public Dictionary<int, Transform> activePrefabs;
    private PrefabPool prefabPool;

    public bool spawnTerrain = false;

    void Awake()
    {
        instance = this;
        prefabPool = new PrefabPool(transform);
        prefabPool.warmup(grassPrefab, poolSize);
        activePrefabs = new Dictionary<int, Transform>();
    }

    public void init()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.Deactivate();
        }
        foreach (var pair in activePrefabs)
        {
            if (pair.Value != null)
            {
                resetTerrainPrefab(pair.Value.gameObject);
                pair.Value.gameObject.Deactivate();
            }
        }
        activePrefabs.Clear();
    }

    void Update()
    {
        if (spawnTerrain)
        {
            GunswingerGameSession activeGame = GunswingerGameSession.ActiveGame;
            if (activeGame.stageSeedsReady())
            {
                Vector3 pos = gameCamera.transform.position;
                int index = getIndexForPos(pos);
                spawnTerrainForStage(index - 1, activeGame);
                spawnTerrainForStage(index, activeGame);
                spawnTerrainForStage(index + 1, activeGame);
            }
        }
    }

    /// <summary>
    /// Rounds to the nearest stage: with spawnSize 100, x=149 gives 1 and x=151 gives 2; halfway
    /// values go to the even index, so x=150 gives 2 and x=50 gives 0.
    /// </summary>
    public int getIndexForPos(Vector2 pos)
    {
        return Mathf.RoundToInt(pos.x / spawnSize);
    }

    public int getIndexForPos(Vector3 pos)
    {
        return Mathf.RoundToInt(pos.x / spawnSize);
    }

    public Vector2 getPosForIndex(int index)
    {
        return new Vector2(index * spawnSize, spawnHeight);
    }

    /// <summary>
    /// Spawning first means the lookup below finds the key for any index.
    /// </summary>
    public GameObject getTerrainObject(int stageIndex)
    {
        spawnTerrainForStage(stageIndex, GunswingerGameSession.ActiveGame);
        return activePrefabs[stageIndex].gameObject;
    }

    public bool getTerrainLimits(int stageIndex, out Vector3 worldMin, out Vector3 worldMax)
    {
        GameObject terrainObject = getTerrainObject(stageIndex);
        if (terrainObject != null)
        {
            GunswingerTerrain terrain = terrainObject.GetComponent<GunswingerTerrain>();
            if (terrain != null)
            {
                return terrain.getWorldLimits(out worldMin, out worldMax);
            }
        }

        // Reached when the piece has no GunswingerTerrain; both limits are zeroed because out
        // parameters must be assigned before returning.
        worldMin = Vector3.zero;
        worldMax = Vector3.zero;
        return false;
    }

    public void spawnTerrainForStage(int stageIndex, GunswingerGameSession game, bool reset = false)
    {
        if (!activePrefabs.ContainsKey(stageIndex))
        {
            GameObject grass = prefabPool.getInstance(grassPrefab);
            // Names are one-based: stage 0 becomes "Terrain Stage 1".
            grass.name = "Terrain Stage " + (stageIndex + 1);
            Transform trans = grass.transform;
            trans.position = getPosForIndex(stageIndex);
            activePrefabs[stageIndex] = trans;

            GunswingerTerrain terrain = grass.GetComponent<GunswingerTerrain>();
            if (terrain != null)
            {
                terrain.initialize(game);
                terrain.generateTerrain(stageIndex);
            }

            if (reset)
            {
                resetTerrainPrefab(trans.gameObject);
            }
        }
    }

    private void resetTerrainPrefab(GameObject terrainObject)
    {

    }
}
