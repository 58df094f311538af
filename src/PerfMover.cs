/*
 * Moves the object from a random starting velocity under gravity, bouncing it within the moveMin
 * to moveMax box on x and y.
 */
using UnityEngine;

public class PerfMover : MonoBehaviour {
	public Vector3 moveMin;
	public Vector3 moveMax;
	public Vector3 velMin;
	public Vector3 velMax;
	public Vector3 vel;
	public float gravity = 100f;

	// Use this for initialization
	void Start () {
		vel = Vector3.Lerp(velMin,velMax,Random.value);
	}

	// Update is called once per frame
	void Update () {
		vel += Vector3.down*gravity*Time.deltaTime;
		transform.position = transform.position+vel;
		// A component flips only while the object is outside a bound and still heading out, so it
		// is not flipped again on the way back.
		if (transform.position.y<moveMin.y && (vel.y<0)) vel.y = -vel.y;
		if (transform.position.y>moveMax.y && (vel.y>0)) vel.y = -vel.y;

		if (transform.position.x<moveMin.x && (vel.x<0)) vel.x = -vel.x;
		if (transform.position.x>moveMax.x && (vel.x>0)) vel.x = -vel.x;
	}
}
