/*
 * Each frame, smooth-damps the camera's z toward the depth at which zoomToWidth world units fill
 * the view width, leaving x and y unchanged.
 */
using UnityEngine;

public class ZoomToWorldCamera : CameraBase
{
	public float zoomToWidth = 24f;
	
	public float smoothTime = 0.3f;
	public float maxSpeed = 10f;
	
	private Vector3 smoothVel;
	private Vector3 smoothTarget;

	private void Update()
	{
		// frame horizontal width
		// update camera pos
		Vector3 pos = this.mTransform.position;
		pos.z = -this.getDepthToFrameWidth(this.zoomToWidth);
		this.mTransform.position = Vector3.SmoothDamp(this.mTransform.position, pos, ref this.smoothVel, this.smoothTime, this.maxSpeed);
		
	}
}
