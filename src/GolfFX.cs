using UnityEngine;
using UnityEngine.UI;

/**
 * Handles the one-shot effects of Golf (hole number, ready, streak bomb, "fore"), with their
 * pools. Each effect goes back to its pool after effectTime. A prefab left empty is skipped.
 *
 * Invoke the warmup() function on intro to get a bit better early
 * performance.
 */
public class GolfFX : MonoBehaviour
{
	// global instance
	public static GolfFX instance;

	private PrefabPool prefabPool;

	public GameObject holePrefab;		// "Hole n" at the flag; a Text child gets the number
	public GameObject readyPrefab;		// rises from the ball when the next shot may be taken
	public GameObject bombPrefab;		// streak explosion at the flag
	public GameObject forePrefab;		// "Fore!" where the ball flew out, moving back into view

	public int poolSize = 2;
	public float effectTime = 1.5f;
	public Vector3 readyMove = Vector3.up;
	public float readyAnimTime = 0.6f;
	public float foreMove = 5f;

	private void Awake()
	{
		instance = this;
		prefabPool = new PrefabPool(transform);
	}

	public void warmup()
	{
		prefabPool.warmup(holePrefab, poolSize);
		prefabPool.warmup(readyPrefab, poolSize);
		prefabPool.warmup(bombPrefab, poolSize);
		prefabPool.warmup(forePrefab, poolSize);
	}

	public void spawnHoleEffect(Transform flag, int holeNumber)
	{
		GameObject fx = spawn(holePrefab, flag.position);
		if (fx != null)
		{
			Text label = fx.GetComponentInChildren<Text>();
			if (label != null)
			{
				label.text = "Hole " + holeNumber;
			}
		}
	}

	public void spawnReadyEffect(Transform ball)
	{
		GameObject fx = spawn(readyPrefab, ball.position);
		if (fx != null)
		{
			StartCoroutine(Tether.Anim.move(fx.transform, ball.position, ball.position + readyMove, readyAnimTime, 0f, Tether.Anim.Modes.EaseOut));
		}
	}

	public void spawnBombEffect(Vector3 position)
	{
		spawn(bombPrefab, position);
	}

	/// <summary>
	/// dir points back into the view, away from the edge the ball left by.
	/// </summary>
	public void spawnForeEffect(Vector3 position, Vector3 dir)
	{
		GameObject fx = spawn(forePrefab, position);
		if (fx != null)
		{
			StartCoroutine(Tether.Anim.move(fx.transform, position, position + dir * foreMove, readyAnimTime, 0f, Tether.Anim.Modes.EaseOut));
		}
	}

	GameObject spawn(GameObject prefab, Vector3 position)
	{
		GameObject fx = prefabPool.getInstance(prefab);
		if (fx != null)
		{
			fx.transform.position = position;
			StartCoroutine(Tether.Anim.delay(effectTime, () =>
			{
				fx.Deactivate();
			}));
		}
		return fx;
	}
}
