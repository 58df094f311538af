using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_5_3_OR_NEWER
using UnityEngine.SceneManagement;
#endif

public class BasketballHomeShooter : MonoBehaviour {

	public GameObject ballPrefab;
	public GameObject moneyballPrefab;
	private PrefabPool prefabPool;

	public float reclaimDelay = 10.0f;
	public float shootDelay = 2.5f;

	public Vector3 shotMin;
	public Vector3 shotMax;

	public Vector2 shotSpin;

	public int ballsToMoney = 4;
	private int ballsRemain = 4;

	public Transform shotLine;

	public float ballOffset = 1.5f;

	List<GameObject> activeBalls;

	public float ballRollAngle = 45;
	public float ballRollTime = 0.5f;
	public Tether.Anim.Modes ballRollMode = Tether.Anim.Modes.EaseOut;

	void Start() {
		prefabPool = new PrefabPool(this.shotLine);
		prefabPool.warmup(this.ballPrefab, 8);
		prefabPool.warmup(this.moneyballPrefab, 2);

		activeBalls = new List<GameObject>();
		for (int i = 0; i < 5; ++i) {
			this.spawnBall();
		}
		StartCoroutine(this.takeShots());
	}

	IEnumerator takeShots() {
		var shotDelay = new WaitForSeconds(this.shootDelay);
		var done = false;
		while (!done) {
			yield return shotDelay;
			var ball = activeBalls[0];
			activeBalls.RemoveAt(0);
			this.shootBall(ball);
			this.spawnBall();
		}
	}

	void spawnBall() {
		this.ballsRemain --;
		GameObject ballObj;
		if (this.ballsRemain < 0) {
			this.ballsRemain = ballsToMoney;
			ballObj = prefabPool.getInstance(this.moneyballPrefab);
		}
		else {
			ballObj = prefabPool.getInstance(this.ballPrefab);
		}

		activeBalls.Add(ballObj);
		var ballTransform = activeBalls[activeBalls.Count - 1].transform;
		ballTransform.localPosition = Vector3.right * ballOffset * activeBalls.Count;
		var trailRend = ballTransform.gameObject.GetComponentInChildren<TrailRenderer>();
		if (trailRend != null) {
			trailRend.Clear();
		}
		ballTransform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

		for (int i = 0; i < activeBalls.Count; ++i) {
			var iBall = activeBalls[i];
			var localPosBefore = iBall.transform.localPosition;
			var localPosTo = Vector3.right * ballOffset * i;
			StartCoroutine(
				Tether.Anim.localMove(
					iBall.transform,
					localPosBefore,
					localPosTo,
					this.ballRollTime,
					0,
					this.ballRollMode,
					null
				)
			);

			var angleBefore = iBall.transform.eulerAngles;
			var angleTo = angleBefore;
			angleTo.z += this.ballRollAngle;
			StartCoroutine(
				Tether.Anim.rotate(
					iBall.transform,
					angleBefore,
					angleTo,
					this.ballRollTime,
					0,
					this.ballRollMode,
					null
				)
			);
		}
	}


	void shootBall(GameObject ball) {
		Vector3 shotVel = new Vector3(
			Mathf.Lerp(this.shotMin.x, this.shotMax.x, Random.value),
			Mathf.Lerp(this.shotMin.y, this.shotMax.y, Random.value),
			0
		);

		float shotAng = Mathf.Lerp(this.shotSpin.x, this.shotSpin.y, Random.value);

		var rigid = ball.GetComponent<Rigidbody2D>();
		rigid.bodyType = RigidbodyType2D.Dynamic;
		rigid.isKinematic = false;
		rigid.velocity = shotVel;
		rigid.angularVelocity = shotAng;

		StartCoroutine(this.reclaimBall(ball, this.reclaimDelay));
	}

	IEnumerator reclaimBall(GameObject ball, float delay) {
		yield return new WaitForSeconds(delay);
		ball.Deactivate();
	}
}
