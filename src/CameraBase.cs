using UnityEngine;

/// <summary>
/// Shared base for perspective cameras that look down +z at the z = 0 plane from negative z.
/// </summary>
public class CameraBase : MonoBehaviour
{
	private float maxWorldDist = 100f;
	
	// store numbers to avoid GetComponent calls every time
	protected Camera mCam;
	protected Transform mTransform;
	
	/// <summary>
	/// Subclasses extend init rather than Awake, so mCam and mTransform are set before their own
	/// setup runs.
	/// </summary>
	private void Awake()
	{
		this.init();
	}
	
	protected virtual void init()
	{
		this.mCam = this.GetComponent<Camera>();
		this.mTransform = this.GetComponent<Transform>();
	}
	
	public Plane[] getFrustumPlanes()
	{
		return GeometryUtility.CalculateFrustumPlanes(this.mCam);
	}
	
	/// <summary>
	/// Distance to the z = 0 plane at which width fills the screen. For example, a 60° FOV, aspect
	/// 0.5 and width 20 give 20 × 0.5 / 0.5 / 0.577 ≈ 34.6.
	/// </summary>
	public float getDepthToFrameWidth(float width)
	{
		// half the vertical field of view (midway between top and bottom)
		float halfFOV = Mathf.Tan((this.mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		
		// derivation from original height to FOV height formula (multipled by 0.5 for half width)
		return width * 0.5f / this.mCam.aspect / halfFOV;
	}
	
	/// <summary>
	/// Distance at which height fills the view vertically. For example, height 40 at a 60° FOV
	/// gives about 34.6.
	/// </summary>
	public float getDepthToFrameHeight(float height)
	{
		// half the vertical field of view (midway between top and bottom)
		float halfFOV = Mathf.Tan((this.mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);

		// derivation from original height to FOV height formula (multipled by 0.5 for half height)
		return height * 0.5f / halfFOV;
	}
	
	private float getWidthAtDepth()
	{
		float depth = this.transform.position.z;
		
		// half the vertical field of view (midway between top and bottom)
		float halfFOV = Mathf.Tan((this.mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);

		// half the height at room depth
		float halfHeight = depth * halfFOV;

		// full width
		return 2f * halfHeight * this.mCam.aspect;
	}
	
	/// <summary>
	/// Screen point to a world point on the z = 0 plane. If the ray misses, it returns the point
	/// 100 units along the ray.
	/// </summary>
	public Vector3 worldPos(Vector2 inputPos)
	{
		Vector3 posWithZ = new Vector3(inputPos.x, inputPos.y, 0f);
		Ray ray = this.mCam.ScreenPointToRay(posWithZ);
		
		// ray collision with XY plane at z = 0
		Plane plane = new Plane(Vector3.back, Vector3.zero);
		float enter = 0.0f;
		if (plane.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		
		Debug.LogFormat("Camera not pointed to origin from input {0}", inputPos);
		
		// hopefully a miss
		return ray.GetPoint(this.maxWorldDist);
	}
	
	public Vector3 getWorldPosFromView(Vector3 viewPos)
	{
		return this.mCam.ViewportToWorldPoint(viewPos);
	}
	
	/// <summary>
	/// World y range that is visible on the z = 0 plane. It assumes the camera is at negative z
	/// facing +z.
	/// </summary>
	public Vector2 getBoundsVertical()
	{
		Vector3 min = new Vector3(0f, 0f, -this.mTransform.position.z);
		Vector3 max = new Vector3(1f, 1f, -this.mTransform.position.z);
		
		Vector3 minPoint = this.mCam.ViewportToWorldPoint(min);
		Vector3 maxPoint = this.mCam.ViewportToWorldPoint(max);
		
		return new Vector2(Mathf.Min(minPoint.y,maxPoint.y),Mathf.Max(minPoint.y,maxPoint.y));
	}
}
