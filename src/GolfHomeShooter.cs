/*
 * Fires pooled ball prefabs from a tee at random intervals with random force, angle and spin.
 * Start warms the pool with each prefab, Update fires once level time passes nextShotTime, and
 * each shot schedules the next.
 */
using UnityEngine;

public class GolfHomeShooter : MonoBehaviour
{
	public int prefabPoolSize = 3;
	/// <summary>
	/// Each Vector2 is a min/max range sampled with Lerp on Random.value; shotDelay (1, 3) with a
	/// roll of 0.25 waits 1.5 seconds.
	/// </summary>
	public Vector2 shotDelay = Vector2.one;
	public Vector2 shotPower = Vector2.zero;
	public Vector2 shotAngle = Vector2.zero;
	public Vector2 shotTorque = Vector2.zero;

	private PrefabPool prefabPool;

	public GameObject[] ballPrefabList;
	public Transform ballParent;
	public Transform ballTee;

	/// <summary>
	/// Starts at 0, so the first shot fires as soon as level time passes zero.
	/// </summary>
	private float nextShotTime;

	private int selectedBall = 0;

	void Start ()
	{
		prefabPool = new PrefabPool (ballParent);

		foreach (GameObject prefab in ballPrefabList) {
			prefabPool.warmup (prefab, prefabPoolSize);
		}
	}

	void Update ()
	{
		if (Time.timeSinceLevelLoad > nextShotTime) {
			shootBall ();
		}
	}

	void shootBall ()
	{
		// pick randoms for a bunch of things...
		nextShotTime = Time.timeSinceLevelLoad + Mathf.Lerp (shotDelay.x, shotDelay.y, Random.value);
		// The integer Random.Range excludes its upper bound, so every prefab index is reachable.
		int ballIndex = Random.Range (0, ballPrefabList.Length);

		// get ball prefab
		GameObject ball = prefabPool.getInstance (ballPrefabList [ballIndex]);
		ball.transform.SetParent (ballParent);
		ball.transform.position = ballTee.position;

		Rigidbody2D rb = ball.GetComponent<Rigidbody2D> ();

		// into the air!
		float power = Mathf.Lerp (shotPower.x, shotPower.y, Random.value);
		// Degrees counterclockwise from +x; 90 shoots straight up.
		float dirAngle = Mathf.Deg2Rad * Mathf.Lerp (shotAngle.x, shotAngle.y, Random.value);
		rb.AddForce (new Vector2 (Mathf.Cos (dirAngle), Mathf.Sin (dirAngle)) * power);

		// any additional spin
		float torque = Mathf.Lerp (shotTorque.x, shotTorque.y, Random.value);
		rb.AddTorque (torque);

		// color
		GolfBallDecoy ballDecoy = ball.GetComponentInChildren<GolfBallDecoy> ();
		if (ballDecoy != null) {
			ballDecoy.setColorIndex (selectedBall);
		}
	}

	public void setColorIndex (int index)
	{
		if (selectedBall == index) {
			return;
		}

		selectedBall = index;
	}
}
