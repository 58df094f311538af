using UnityEngine;

/// <summary>
/// Perspective chase camera that keeps the line of scrimmage at a set screen height.
/// </summary>
public class FootballCamera : MonoBehaviour
{
	public static FootballCamera instance;
	
	private Camera mCam;
	
	public float smoothTime = 0.3f;
	public float maxSpeed = 10f;
	
	// how high to place the LOS on the screen (0 (bottom) to 1 (top))
	public float frameLOSHeight = 0.3f;
	
	// this determines where the horizon appears
	public float lookDownAng = 45f;

	// which axis is chase (up the field)
	public Vector3 chaseDistance = new Vector3(0f, 10f, 10f);
	
	private Vector3 smoothVel;
	private Vector3 smoothTarget;
	
	private Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
	private float maxWorldDist = 100f;

	private Transform mTransform;
	
	private void Awake()
	{
		FootballCamera.instance = this;
		
		this.mTransform = this.transform;
		this.mCam = this.GetComponent<Camera>();
	}

	/// <summary>
	/// Screen point to a point on the y = 0 ground plane. If the ray misses, it returns the point
	/// 100 units along the ray.
	/// </summary>
	public Vector3 worldPos(Vector2 inputPos)
	{
		Vector3 posWithZ = new Vector3(inputPos.x, inputPos.y, 0f);
		Ray ray = this.mCam.ScreenPointToRay(posWithZ);
		
		// ray collision with XZ plane at y = 0
		float enter = 0.0f;
		if (this.groundPlane.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		
		Debug.LogFormat("Error: Camera can't find input world pos from input {0}", inputPos);
		
		// hopefully a miss
		return ray.GetPoint(this.maxWorldDist);
	}

	// get world position along the vertical axis connecting your view to the world
	private Vector3 getReferencePos(float targetRatio)
	{
		// choose any point on your screen (if you go left/right you must adjust horizontally)
		Vector3 point = new Vector3(Screen.width * 0.5f, Screen.height * targetRatio, 0.0f);
		
		// get the angle heading to that point
		Ray ray = this.mCam.ScreenPointToRay(point);
		
		// ray collision with XZ plane at y = 0
		float enter = 0.0f;
		// A ray above the horizon misses the ground, so the code falls back to the point on the
		// ray nearest the world origin.
		if (this.groundPlane.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		
		// point on reference ray that is closest to our center plane
		float dist = Vector3.Dot(Vector3.zero - ray.origin, ray.direction);
		return ray.GetPoint(dist);
	}
	
	/// <summary>
	/// Moves the camera by the gap between los and the ground point now at frameLOSHeight, so los
	/// lands on that screen row.
	/// </summary>
	public void advanceField(Vector3 los, bool animated)
	{
		// find current distance
		Vector3 curPos = this.getReferencePos(this.frameLOSHeight);
		
		// find needed movement
		Vector3 offset = los - curPos;
		
		// offset to next position
		smoothTarget = this.mTransform.position + offset;

		// Setting the position directly and clearing the velocity keeps SmoothDamp from
		// overshooting after the jump.
		if (!animated)
		{
			this.mTransform.position = this.smoothTarget;
			this.smoothVel = Vector3.zero;
		}
	}
	
	private void LateUpdate()
	{
		// update camera pos
		this.mTransform.position = Vector3.SmoothDamp(this.mTransform.position, this.smoothTarget, ref this.smoothVel, this.smoothTime, this.maxSpeed, TimeModel.Instance.deltaTime(TimeModel.Channel.Level));
	}
}
