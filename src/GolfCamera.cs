/*
 * Moves the camera so a golf hole, or a tee-and-hole pair, fills the view width. Each method
 * builds a target from the current position, replaces x (and y in the object overloads), and sets
 * z to minus getDepthToFrameHole. It then either jumps there or starts a Tether.Anim.move
 * coroutine lasting transitionTime. Start frames startTee and startHole at once when both are
 * assigned.
 */
using UnityEngine;

public class GolfCamera : MonoBehaviour
{
	public static GolfCamera instance;
	
	private Camera mCam;
	
	public float transitionTime = 1f;
	public float holeObjectBorder = 50f;
	public float heightOffset = 10f;
	public Transform startTee, startHole;
	
	private void Awake()
	{
		GolfCamera.instance = this;
		
		this.mCam = this.GetComponent<Camera>();
	}
	
	private void Start()
	{
		if (this.startTee != null && this.startHole != null)
		{
			this.showHoleObjects(this.startTee, this.startHole, false);
		}
	}

	// center camera on a hole
	public void showHole(int index, bool animated)
	{
		// This stops earlier slides so they do not compete with the new one.
		StopAllCoroutines();
		
		Vector3 fromPos = this.transform.position;
		
		Vector2 dest = GolfTerrainSpawner.instance.getPosForIndex(index);
		
		Vector3 finalPos = fromPos;
		// Only x follows the hole here; the current y is kept.
		finalPos.x = dest.x;
		
		float depth = this.getDepthToFrameHole(GolfTerrainSpawner.instance.spawnSize);
		
		finalPos.z = -depth;
		
		if (animated)
		{
			StartCoroutine(Tether.Anim.move(this.transform, fromPos, finalPos, this.transitionTime, 0f, Tether.Anim.Modes.EaseInOut, null));
		}
		else
		{
			this.transform.position = finalPos;
		}
	}

	public void showHoleObjects(Transform tee, Transform hole, bool animated, Vector3 holeMin, Vector3 holeMax)
	{
		Vector3 fromPos = this.transform.position;

		Vector3 teePos = tee.position;
		Vector3 holePos = hole.position;
		Vector3 center = (teePos + holePos) * 0.5f;

		Vector3 finalPos = fromPos;
		finalPos.x = center.x;
		// For example, holeMin.y of -3, a tee at y 2 and heightOffset 10 give y = 7.
		finalPos.y = Mathf.Min(holeMin.y, teePos.y) + this.heightOffset;

		// The framed width is the tee-to-hole x gap plus the border. A tee at x 0 and a hole at x
		// 100 with border 50 frame 150 units.
		float depth = this.getDepthToFrameHole(this.holeObjectBorder + Mathf.Abs(holePos.x - teePos.x));
		
		finalPos.z = -depth;
		
		if (animated)
		{
			// slide to spot
			StartCoroutine(Tether.Anim.move(this.transform, fromPos, finalPos, this.transitionTime, 0f, Tether.Anim.Modes.EaseInOut, null));
		}
		else
		{
			this.transform.position = finalPos;
		}
	}

	public void showHoleObjects(Transform tee, Transform hole, bool animated)
	{
		Vector3 fromPos = this.transform.position;

		Vector3 teePos = tee.position;
		Vector3 holePos = hole.position;
		Vector3 center = (teePos + holePos) * 0.5f;

		Vector3 finalPos = fromPos;
		finalPos.x = center.x;
		// This overload centres height on the tee-hole midpoint instead of on the lowest point.
		finalPos.y = center.y + this.heightOffset;
		
		float depth = this.getDepthToFrameHole(this.holeObjectBorder + Mathf.Abs(holePos.x - teePos.x));
		finalPos.z = -depth;
		
		if (animated)
		{
			// slide to spot
			StartCoroutine(Tether.Anim.move(this.transform, fromPos, finalPos, this.transitionTime, 0f, Tether.Anim.Modes.EaseInOut, null));
		}
		else
		{
			this.transform.position = finalPos;
		}
	}
	
	/// <summary>
	/// The depth comes from half the width divided by aspect and by tan of half the vertical FOV.
	/// With FOV 60 (tan 30° ≈ 0.577), aspect 1.5 and width 150: 75 / 1.5 / 0.577 ≈ 86.6.
	/// </summary>
	public float getDepthToFrameHole(float holeWidth)
	{
		// tangent of half the vertical field of view (midway between top and bottom)
		float tanHalfFOV = Mathf.Tan((this.mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		
		// derivation from original height to FOV height formula (multipled by 0.5 for half width)
		return holeWidth * 0.5f / this.mCam.aspect / tanHalfFOV;
	}
	
	// get position relative to our camera view
	public Vector3 worldPosToScreen(Vector3 pos)
	{
		return this.mCam.WorldToScreenPoint(pos);
	}
}
