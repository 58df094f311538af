/*
 * Moves a cube rightward each frame at a speed set once in Start as a fraction of the parent's
 * world rect width, with optional vertical drift that bounces between boundBot and boundTop. The
 * cube destroys itself once its screen rect passes killBuffer screen widths to the right or drops
 * below the screen. Now and then it starts a flip rotation.
 */
using System;
using UnityEngine;
using Tether;

public class HomeCubeMover : MonoBehaviour
{
	public float speedMin = 0.1f;
	public float speedMax = 0.15f;

	public float speed = 0;
	public float vertMin = 0;
	public float vertMax = 0;

	public float boundTop = 0, boundBot = 0;
	public float killBuffer = 1.3f;

	public float flipRandom = 0.0001f;
	public float flipSpeed = 4f;
	public Vector3 flipAngle = new Vector3(0, -180, 0);

	public Vector3 vel;

	void Start()
	{
		Rect r = transform.parent.worldRect();
		speed = Mathf.Lerp(speedMin, speedMax, UnityEngine.Random.value) * r.width;
		vel = Vector3.right * speed;

		// Vertical drift is added only when both limits are nonzero.
		if(vertMin != 0 && vertMax != 0)
		{
			float vert = Mathf.Lerp(vertMin, vertMax, UnityEngine.Random.value) * r.height;
			vel += Vector3.up * vert;
		}
	}
	
	void Update ()
	{
		transform.localPosition += vel * Time.deltaTime;

		// Bounce it
		if (vel.y < 0 && transform.localPosition.y < boundBot)
			vel.y = -vel.y;
		else if (vel.y > 0 && transform.localPosition.y > boundTop)
			vel.y = -vel.y;

		// Kill it
		Rect r = transform.screenRect(Camera.main);
		if (r.xMin > killBuffer * Screen.width || r.yMax < 0)
			GameObject.Destroy(gameObject);

		// Flip it?
		if (flipRandom > UnityEngine.Random.value * 100) 
			flip();
	}

	void flip()
	{
		Vector3 angles;

		if (UnityEngine.Random.value > 0.5f) 
			angles = new Vector3(flipAngle.x, 0, 0);
		else 
			angles = new Vector3(0, flipAngle.y, 0);

		StartCoroutine(Anim.rotate(transform, transform.eulerAngles, angles, flipSpeed, 0, Anim.Modes.Spring));
	}
}
