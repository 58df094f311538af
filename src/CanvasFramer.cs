using UnityEngine;

/// <summary>
/// Moves the camera every frame so the canvas height exactly fills the vertical view.
/// </summary>
public class CanvasFramer : MonoBehaviour 
{
	public Canvas canvas;
	public Camera cam;

	private void Start()
	{
		if (cam == null)
		{
			cam = gameObject.GetComponent<Camera>();
		}
	}

	private void Update()
	{
		frameCanvas();
	}

	private void frameCanvas()
	{
		// full width
		Rect screenRect = canvas.transform.worldRect();

		// half the vertical field of view (midway between top and bottom)
		float halfFOV = Mathf.Tan((this.cam.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		
		// derivation from original height to FOV height formula (multipled by 0.5 for half height)
		float depth = screenRect.height * 0.5f / halfFOV;
		
		// set position
		transform.position = new Vector3(canvas.transform.position.x, canvas.transform.position.y, -depth);	
	}

	public void shake()
	{
	}
}
