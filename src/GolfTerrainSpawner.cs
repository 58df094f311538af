using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one terrain piece per hole index, each spawnSize wide along x, taken from a pool. Each
/// piece gets a seeded ground (a flat tee strip, a hill or dip, a flat green with the cup) and
/// its hole and hole-tee on that green.
/// </summary>
public class GolfTerrainSpawner : MonoBehaviour
{
	public static GolfTerrainSpawner instance;

	/// <summary>
	/// Unscaled root holding a PolygonCollider2D at its origin (the ground), a GolfHole and a
	/// GolfHoleTee with the cup's GolfTriggerHole under it (both placed on the green here), and a
	/// GolfTee on the tee strip.
	/// </summary>
	public GameObject terrainPrefab;
	public int poolSize = 4;
	public float spawnSize = 100;
	public float spawnHeight = 0;

	public bool spawnTerrain = false;		// also keep the pieces around the camera spawned

	[Header("Ground: x as a fraction of spawnSize from the piece's centre, y in world units")]
	public float teeFlat = 0.2f;			// flat strip at height 0 from the left edge
	public Vector2 hillRange = new Vector2(-0.15f, -0.05f);
	public float hillHeightMax = 8f;		// up or down, at difficulty 0.5; twice that at 1
	public Vector2 holeRange = new Vector2(0.1f, 0.3f);
	public float greenWidth = 0.1f;
	public float greenHeightMax = 4f;
	public Vector2 cupSize = new Vector2(1.5f, 1.5f);	// world width and depth
	public float groundDepth = 50f;

	private PrefabPool prefabPool;
	private Dictionary<int, Transform> activePrefabs = new Dictionary<int, Transform>();
	private Dictionary<int, Vector2> groundHeights = new Dictionary<int, Vector2>();	// lowest, highest

	void Awake()
	{
		instance = this;
		prefabPool = new PrefabPool(transform);
		prefabPool.warmup(terrainPrefab, poolSize);
	}

	/// <summary>
	/// Returns every piece to the pool; the next requests spawn them anew.
	/// </summary>
	public void init()
	{
		foreach (Transform piece in activePrefabs.Values)
		{
			piece.gameObject.Deactivate();
		}
		activePrefabs.Clear();
		groundHeights.Clear();
	}

	void Update()
	{
		if (spawnTerrain && GolfCamera.instance != null)
		{
			int index = Mathf.RoundToInt(GolfCamera.instance.transform.position.x / spawnSize);
			for (int i = index - 1; i <= index + 1; i++)
			{
				spawnTerrainForStage(i, GolfGameSession.ActiveGame);
			}
		}
	}

	public Vector2 getPosForIndex(int index)
	{
		return new Vector2(index * spawnSize, spawnHeight);
	}

	/// <summary>
	/// Spawns the piece first if it is not there yet.
	/// </summary>
	public GameObject getTerrainObject(int stageIndex)
	{
		spawnTerrainForStage(stageIndex, GolfGameSession.ActiveGame);
		return activePrefabs[stageIndex].gameObject;
	}

	/// <summary>
	/// The piece's world extent: its left and right edges, and its lowest and highest ground
	/// (the cup not counted).
	/// </summary>
	public void getTerrainLimits(int stageIndex, out Vector3 worldMin, out Vector3 worldMax)
	{
		getTerrainObject(stageIndex);
		Vector2 pos = getPosForIndex(stageIndex);
		Vector2 heights = groundHeights[stageIndex];
		worldMin = new Vector3(pos.x - spawnSize * 0.5f, pos.y + heights.x, 0);
		worldMax = new Vector3(pos.x + spawnSize * 0.5f, pos.y + heights.y, 0);
	}

	/// <summary>
	/// Acts only for an index not yet present. The shape comes from the hole's seed (index -1
	/// and those past the last hole share the default seed), the hill height also from the
	/// difficulty. Every piece starts and ends at height 0, so neighbours join.
	/// </summary>
	public void spawnTerrainForStage(int stageIndex, GolfGameSession game)
	{
		if (activePrefabs.ContainsKey(stageIndex))
		{
			return;
		}

		GameObject piece = prefabPool.getInstance(terrainPrefab);
		piece.name = "Terrain Stage " + (stageIndex + 1);
		piece.transform.position = getPosForIndex(stageIndex);
		activePrefabs[stageIndex] = piece.transform;

		MultiplayerModel.Random.SetSeed(game.getStageSeed(stageIndex));
		float hillX = MultiplayerModel.Random.SeededRange(hillRange.x, hillRange.y) * spawnSize;
		float hillY = MultiplayerModel.Random.SeededRange(-1f, 1f) * hillHeightMax * game.difficulty * 2f;
		float holeX = MultiplayerModel.Random.SeededRange(holeRange.x, holeRange.y) * spawnSize;
		float greenY = MultiplayerModel.Random.SeededRange(-1f, 1f) * greenHeightMax;

		float half = spawnSize * 0.5f;
		float green = greenWidth * spawnSize * 0.5f;
		float cup = cupSize.x * 0.5f;

		// closed outline: bottom right, bottom left, then the surface from left to right
		piece.GetComponentInChildren<PolygonCollider2D>().SetPath(0, new Vector2[] {
			new Vector2(half, -groundDepth),
			new Vector2(-half, -groundDepth),
			new Vector2(-half, 0),
			new Vector2(-half + teeFlat * spawnSize, 0),
			new Vector2(hillX, hillY),
			new Vector2(holeX - green, greenY),
			new Vector2(holeX - cup, greenY),
			new Vector2(holeX - cup, greenY - cupSize.y),
			new Vector2(holeX + cup, greenY - cupSize.y),
			new Vector2(holeX + cup, greenY),
			new Vector2(holeX + green, greenY),
			new Vector2(half, 0)
		});
		groundHeights[stageIndex] = new Vector2(Mathf.Min(0, Mathf.Min(hillY, greenY)), Mathf.Max(0, Mathf.Max(hillY, greenY)));

		// a pooled piece may come back with its flag down, its distance shown and its tee up
		Vector3 holePos = new Vector3(holeX, greenY, 0);
		GolfHole hole = piece.GetComponentInChildren<GolfHole>();
		hole.transform.localPosition = holePos;
		hole.raiseFlag(false);
		hole.hideDistance(false);

		GolfHoleTee holeTee = piece.GetComponentInChildren<GolfHoleTee>();
		holeTee.transform.localPosition = holePos;
		holeTee.lowerTee();
	}
}
