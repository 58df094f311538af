using UnityEngine;

/// <summary>
/// Follows a transform in x and y at a fixed depth, with no smoothing.
/// </summary>
public class HeroCamera : MonoBehaviour
{
	public static HeroCamera instance;
	
	private Camera mCam;
	
	public Transform transformToTrack;

	public Transform mTransform;
	
	private void Awake()
	{
		HeroCamera.instance = this;
		
		this.mTransform = this.transform;
		this.mCam = this.GetComponent<Camera>();
	}

	public float getDepthToFrameWidth(float width)
	{
		// half the vertical field of view (midway between top and bottom)
		float halfFOV = Mathf.Tan((this.mCam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		
		// derivation from original height to FOV height formula (multipled by 0.5 for half width)
		float viewWidth = width * 0.5f / this.mCam.aspect / halfFOV;
		
		return viewWidth;
	}

	// get position relative to our camera view
	public Vector3 worldPosToScreen(Vector3 pos)
	{
		return this.mCam.WorldToScreenPoint(pos);
	}
	
	// track a level geometry transform
	public void trackTransform(Transform xform)
	{
		this.transformToTrack = xform;
	}
	
	/// <summary>
	/// This runs in Update, so any target moved later in the same frame is shown one frame late.
	/// </summary>
	public void Update()
	{
		this.updateTracking();
	}
	
	private void updateTracking()
	{
		if (this.transformToTrack != null)
		{
			this.mTransform.position = new Vector3(this.transformToTrack.position.x, this.transformToTrack.position.y, this.mTransform.position.z);
		}
	}
}
