/*
 * Places up to five boundary transforms at the edges of a camera's view. It reads the viewport
 * corners in world space and moves the side, top and bottom pieces onto those edges. The back
 * piece is moved to the camera's x and y. Missing or null entries are skipped. enableBoundary and
 * disableBoundary toggle every piece along with the flag that gates updates.
 */
using UnityEngine;

public class CameraColliderAligner : MonoBehaviour
{
	public bool boundaryEnabled = true;

	[HeaderAttribute("Boundaries")]
	public bool updateAutomatically = false;
	public bool moveSidesVertically = true;
	public Transform[] boundaries; // order: left, right, top, bottom, depth

	private Camera mCam;
	private Transform mTransform;
	
	private void Awake()
	{
		// get type default cameras on awake
		this.mTransform = this.transform;
		this.mCam = this.GetComponent<Camera>();
	}
	
	private void Start()
	{
		// Start runs after every Awake, so the camera and transform references are already set
		// here.
		if (this.updateAutomatically)
		{
			this.updateBoundaries();
		}
	}

	public void disableBoundary()
	{
		this.boundaryEnabled = false;
		for (int i = 0; i < boundaries.Length; ++i)
		{
			boundaries[i].gameObject.Deactivate();
		}
	}

	public void enableBoundary()
	{
		this.boundaryEnabled = true;

		for (int i = 0; i < boundaries.Length; ++i)
		{
			boundaries[i].gameObject.Activate();
			// Each enable also resets every piece's layer to the Boundary preset.
			boundaries[i].gameObject.layer = (int)LayerModel.Presets.Boundary;
		}
	}

	public void updateBoundaries(Camera newCam = null)
	{
		if (newCam != null)
		{
			// A camera passed in replaces the stored one for all later calls as well.
			this.mCam = newCam;
		}

		if (this.boundaryEnabled) 
		{
			// Always assuming LHS
			Vector3 min = new Vector3(0f, 0f, -mTransform.position.z);
			Vector3 max = new Vector3(1f, 1f, -mTransform.position.z);
			Vector3 minPoint = this.mCam.ViewportToWorldPoint(min);
			Vector3 maxPoint = this.mCam.ViewportToWorldPoint(max);
			Vector3 centerPoint = Vector3.Lerp(minPoint, maxPoint, 0.5f);

			if (this.moveSidesVertically)
			{
				// if borders don't move side to side, make them follow your height
				if (boundaries.Length > 0 && boundaries[0] != null)
				{
					// Only y changes, so the side walls keep their x and z and slide up and down
					// with the camera.
					boundaries[0].position = new Vector3(
						boundaries[0].position.x, 
						mTransform.position.y, 
						boundaries[0].position.z);
				}
				if (boundaries.Length > 1 && boundaries[1] != null)
				{
					boundaries[1].position = new Vector3(
						boundaries[1].position.x, 
						mTransform.position.y, 
						boundaries[1].position.z);
				}
			}
			else
			{
				// set left/right
				if (boundaries.Length > 0 && boundaries[0] != null)
				{
					// The left wall sits at the view's left edge, centred vertically; the right
					// wall mirrors it at the right edge.
					boundaries[0].position = new Vector3(minPoint.x, centerPoint.y, centerPoint.z);
				}
				if (boundaries.Length > 1 && boundaries[1] != null)
				{
					boundaries[1].position = new Vector3(maxPoint.x, centerPoint.y, centerPoint.z);
				}
			}
			
			// set up/down
			if (boundaries.Length > 2 && boundaries[2] != null)
			{
				boundaries[2].position = new Vector3(centerPoint.x, maxPoint.y, centerPoint.z);
			}
			if (boundaries.Length > 3 && boundaries[3] != null)
			{
				boundaries[3].position = new Vector3(centerPoint.x, minPoint.y, centerPoint.z);
			}
			
			// set back
			if (boundaries.Length > 4 && boundaries[4] != null)
			{
				Vector3 pos = mTransform.position;
				// The back piece keeps its own z and only follows the camera's x and y.
				boundaries[4].position = new Vector3(pos.x, pos.y, boundaries[4].position.z);
			}
		}
	}
}
