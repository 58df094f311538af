/*
 * Keeps a single shared spawner that hands out pooled golf balls and surface bounce effects from
 * one PrefabPool parented to this object. Awake records the static instance, creates the pool and
 * loads the saved ball choice. warmup fills the pool before play, and init deactivates any balls
 * already under this object. spawnBall configures a pooled ball and attaches the caller's delegate
 * and audio model, while the bounce methods place an effect at a contact point, turned to the
 * surface normal.
 */
using UnityEngine;

public class GolfBallSpawner : MonoBehaviour
{
	public int poolSizeBall = 5;
	public int poolSizeFX = 3;

	public static GolfBallSpawner instance;

	public GameObject golfBallPrefab;
	public GameObject[] grassBouncePrefabs;
	public GameObject[] dirtBouncePrefabs;

	public Vector2 ballSize = Vector2.one;

	private PrefabPool prefabPool;

	public int selectedBall = 0;

	void Awake ()
	{
		instance = this;
		prefabPool = new PrefabPool (transform);

		// A missing key yields -1, which the range check turns into ball 0; stored values above
		// GolfBall.GolfBallColorMax are reset the same way.
		selectedBall = PlayerPrefs.GetInt ("GOLF_custom_ball_index", -1);
		if (selectedBall < 0 || selectedBall > GolfBall.GolfBallColorMax) {
			selectedBall = 0;
		}
	}

	public void init ()
	{
		GolfBall[] balls = GetComponentsInChildren<GolfBall> ();
		if (balls != null && balls.Length > 0) {
			foreach (GolfBall ball in balls) {
				ball.gameObject.Deactivate ();
			}
		}
	}

	public void warmup ()
	{
		prefabPool.warmup (golfBallPrefab, poolSizeBall);

		foreach (GameObject go in grassBouncePrefabs) {
			this.prefabPool.warmup (go, poolSizeFX);
		}

		foreach (GameObject go in dirtBouncePrefabs) {
			this.prefabPool.warmup (go, poolSizeFX);
		}
	}

	public GolfBall spawnBall (IGolfGameDelegate del, GolfAudioModel audioModel)
	{
		GameObject go = prefabPool.getInstance (golfBallPrefab);

		if (go != null) {
			// Returns null when the pool gives no instance or prepareBall returns none, so callers
			// must handle a missing ball.
			GolfBall ball = GolfBall.prepareBall (go, ballSize, selectedBall);
			if (ball != null) {
				ball.gameDelegate = del;
				ball.audioModel = audioModel;
				return ball;
			}
		}

		return null;
	}

	public void spawnGrassBounceFX (Vector3 pos, Vector3 norm, int which)
	{
		GameObject fx;
		int index = 0;

		// An out-of-range which falls back to the last prefab; with three grass prefabs, which 5
		// selects index 2.
		if (grassBouncePrefabs.Length > which) {
			index = which;
		} else {
			index = grassBouncePrefabs.Length - 1;
		}

		if (grassBouncePrefabs [index] == null) {
			return;
		}

		fx = prefabPool.getInstance (grassBouncePrefabs [index]);
		if (fx != null) {
			Transform xform = fx.transform;
			xform.position = pos;
			// Keeping forward on Vector3.forward turns the effect's up axis toward the surface
			// normal while it stays in the 2D plane.
			xform.rotation = Quaternion.LookRotation (Vector3.forward, norm);
			return;
		}
	}

	public void spawnDirtBounceFX (Vector3 pos, Vector3 norm, int which)
	{
		GameObject fx;

		if (dirtBouncePrefabs.Length > which) {
			fx = prefabPool.getInstance (dirtBouncePrefabs [which]);
		} else {
			fx = prefabPool.getInstance (dirtBouncePrefabs [dirtBouncePrefabs.Length - 1]);
		}

		if (fx != null) {
			Transform xform = fx.transform;
			xform.position = pos;
			xform.rotation = Quaternion.LookRotation (Vector3.forward, norm);
			return;
		}
	}
}
