/*
 * Camera that follows a basketball and a basket in the XY plane at a fixed depth. frameCourt picks
 * a depth that fits sceneSize. frameTargets turns the tracked ball and basket into a target point.
 * LateUpdate smooth-damps toward that target on the level time channel. The CameraColliderAligner
 * on the same object is refreshed whenever the camera moves noticeably, so the boundary pieces
 * follow the view.
 */
using UnityEngine;

public class BasketballCamera : CameraBase, ICameraBoundsDelegate
{
	public static BasketballCamera instance;
	
	public float smoothTime = 0.3f;
	public float maxSpeed = 10f;
	
	[HeaderAttribute("Tracking Behavior")]
	
	public bool moveSideToSide;
	public float ballFramingOffset = 2f;
	
	private Vector3 smoothVel;
	private Vector3 smoothTarget;
	
	private CameraColliderAligner aligner;
	
	public Vector2 sceneSize = new Vector2(20f, 40f);
	
	[HeaderAttribute("Boundaries")]
	
	public Transform boundBottom;
	
	[HeaderAttribute("Targets")]
	
	public Transform activeBall;
	public Transform activeBasket;

	protected override void init()
	{
		base.init();
		
		BasketballCamera.instance = this;
		
		this.smoothTarget = this.mTransform.position;
		
		this.aligner = this.GetComponent<CameraColliderAligner>();
	}

	public void trackBall(Basketball ball)
	{
		this.activeBall = ball.mTransform;
	}
	
	public void trackBasket(Transform xform)
	{
		this.activeBasket = xform;
	}
	
	public void resetTargets()
	{
		this.activeBall = null;
		this.activeBasket = null;
	}
	
	public void frameCourt()
	{
		float zx = this.getDepthToFrameWidth(this.sceneSize.x);
		float zy = this.getDepthToFrameHeight(this.sceneSize.y);
		
		Vector3 pos = this.mTransform.position;
		// The larger of the two depths fits both width and height. The camera sits on the negative
		// z side of the court plane.
		pos.z = -Mathf.Max(zx, zy);
		this.mTransform.position = pos;
		
		// The target depth is updated too; otherwise LateUpdate would damp the camera back to its
		// old z.
		this.smoothTarget.z = pos.z;
	}
	
	public void frameTargets()
	{
		this.aligner.updateBoundaries(this.mCam);

		// With no targets set, the target is the current position and the camera holds still.
		this.smoothTarget = this.mTransform.position;

		if (this.activeBall != null)
		{
			this.smoothTarget = this.activeBall.position + (Vector3.up * this.ballFramingOffset);
		}
		
		if (this.activeBasket != null)
		{
			// focus between ball and target
			this.smoothTarget = Vector3.Lerp(this.smoothTarget, this.activeBasket.position, 0.5f);
		}

		if (!this.moveSideToSide)
		{
			this.smoothTarget.x = 0f;
		}

		// keep depth unchanged
		this.smoothTarget.z = this.mTransform.position.z;
	}

	private void LateUpdate()
	{
		Vector3 prevPos = this.mTransform.position;

		// update camera pos
		this.mTransform.position = Vector3.SmoothDamp(this.mTransform.position, this.smoothTarget, ref this.smoothVel, this.smoothTime, this.maxSpeed, TimeModel.Instance.deltaTime(TimeModel.Channel.Level));

		// A squared threshold of 0.01 means the boundaries refresh once the camera has moved more
		// than 0.1 units this frame.
		if ((this.mTransform.position - prevPos).sqrMagnitude > 0.01f)
		{
			this.aligner.updateBoundaries(this.mCam);
		}
	}
}
