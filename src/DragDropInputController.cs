/*
 * Turns single-pointer input (the first touch, otherwise the left mouse button) into drag start,
 * move and stop calls on an IDragDropGameController. Each call passes the picked object, a world
 * position and the raw screen position (the _2D fields). Nothing runs until setDelegate supplies
 * the delegate and the camera. Each frame, updateInput is in one of three states: disabled until
 * release, dragging, or idle waiting for a press. A delegate refusal at start or during a move
 * drops into the disabled state, so the same press cannot start a new drag.
 */
using UnityEngine;

// DragDropInputController
// detects drag start, move, stop on iOS and non-iOS platforms
// calls game delegate with pick objects, input path coords, both world space (collider sizes) and screen space (with _2D appended)

public class DragDropInputController : MonoBehaviour
{
	public float raycastSize = .1f;
	public float raycastDistLimit = 100f;

	GameObject focusObject;
	IDragDropGameController gameDelegate;
	public Camera mainCam;

	bool dragActive;
	bool dragDisabled;

	Vector3 dragPos2D, dragStartPos2D;
	Vector3 dragPos, dragStartPos;
	public bool focusObjectRequired;

	/// <summary>
	/// Also looks up the camera tagged MainCamera, replacing any mainCam set in the inspector;
	/// convertToWorld needs it.
	/// </summary>
	public void setDelegate(IDragDropGameController del)
	{
		gameDelegate = del;
		GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
		mainCam = go.GetComponent<Camera>();
	}

	void Update()
	{
		if (gameDelegate != null)
		{
			updateInput();
		}
	}

	void updateInput()
	{
		bool inputActive = gameDelegate.isDragInputActive();

		if (inputActive)
		{
			// bail out of drag if finger dragged from UI component which commands game pause
			if (dragDisabled)
			{
				// Drag stays off until every touch and the mouse button are released.
				if (Input.touchCount <= 0 && !Input.GetMouseButton(0))
				{
					dragDisabled = false;
				}
			}
			else if (dragActive)
			{
				DeviceMonitor.highFPS();

				if (Input.touchCount > 0)
				{
					updateDrag(Input.GetTouch(0).position);
				}
				else if (Input.GetMouseButton(0))
				{
					updateDrag(Input.mousePosition);
				}
				else
				{
					stopDrag();
				}
			}
			else
			{
				if (Input.touchCount > 0)
				{
					startDrag(Input.GetTouch(0).position);
				}
				else if (Input.GetMouseButton(0))
				{
					startDrag(Input.mousePosition);
				}
			}
		}
		else
		{
			// if UI tap caused this input pause, disable drag until tap/mouse release
			if (Input.touchCount > 0 || Input.GetMouseButton(0))
			{
				// Pressing while input is paused keeps drag disabled after resume unless the
				// delegate allows it, so the held press does not start a drag; with nothing
				// pressed the flag is cleared.
				dragDisabled = !gameDelegate.allowInputResume();
			}
			else if (dragDisabled)
			{
				dragDisabled = false;
			}

			stopDrag();
		}
	}

	// dragging

	void startDrag(Vector2 inputPos)
	{
		if (!dragActive)
		{
			// focusObject is null here, so this point lies on the plane through this controller's
			// position; OverlapCircle then tests all layers within raycastSize of it.
			Vector3 curPos = convertToWorld(inputPos);

			int layerMask = LayerModel.All;
			Collider2D hit = Physics2D.OverlapCircle(curPos, raycastSize, layerMask);
	
			if (hit != null)
			{
				dragActive = true;
				focusObject = hit.gameObject;
			}
			else if (!focusObjectRequired)
			{
				dragActive = true;
				focusObject = null;
			}
			else
			{
				// Missing with focusObjectRequired set ends in the disabled branch below, which
				// waits for release.
				dragActive = false;
			}

			dragStartPos2D = inputPos;
			dragPos2D = dragStartPos2D;
			// Computed again after focusObject is set, so the start point is projected onto the
			// picked object's depth rather than the controller's.
			dragStartPos = convertToWorld(inputPos);
			dragPos = dragStartPos;
	
			if (dragActive && gameDelegate.startDrag(focusObject, dragPos, dragPos2D))
			{
				DeviceMonitor.highFPS();
			}
			else
			{
				dragActive = false;
				focusObject = null;
				dragDisabled = true;
			}
		}
	}

	void stopDrag(bool forced = false)
	{
		if (dragActive)
		{
			dragActive = false;

			GameObject fobj = focusObject;
			focusObject = null;

			gameDelegate.stopDrag(fobj, dragPos, dragPos2D);
		}
	}

	/// <summary>
	/// Projects a screen point onto the plane z = focusObject's z, or this object's z when nothing
	/// is focused. If the ray misses the plane, it falls back to the point at the
	/// camera-to-controller distance along the ray.
	/// </summary>
	Vector3 convertToWorld(Vector2 inputPos)
	{
		Vector3 worldPos = Vector3.zero;
		Ray touchRay = mainCam.ScreenPointToRay(inputPos);

		Plane pickPlane;
		if (focusObject != null)
		{
			// invisible arbitrary plane (used for hit detection only)
			pickPlane = new Plane(Vector3.back, focusObject.transform.position);
		}
		else
		{
			pickPlane = new Plane(Vector3.back, transform.position);
		}
		
		float rayDistance;
		if (pickPlane.Raycast(touchRay, out rayDistance))
		{
			worldPos = touchRay.GetPoint(rayDistance);
		}
		else
		{
			worldPos = touchRay.GetPoint((transform.position - mainCam.transform.position).magnitude);
		}

		return worldPos;
	}

	void updateDrag(Vector2 inputPos)
	{
		Vector3 curPos = convertToWorld(inputPos);
		Vector3 dragDelta = curPos - dragPos;
		dragPos = curPos;
		dragPos2D = inputPos;

		// The position is recorded every frame, but the delegate only hears of real movement; a
		// false return ends the drag without calling the delegate's stopDrag.
		if (dragDelta.sqrMagnitude > Mathf.Epsilon && !gameDelegate.updateDrag(focusObject, dragPos, dragPos2D))
		{
			dragActive = false;
			focusObject = null;
			dragDisabled = true;
		}
	}
}
