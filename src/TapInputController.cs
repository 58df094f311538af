/*
 * Turns touch and mouse presses into tap starts reported to an ITapGameController. Update does
 * nothing until setDelegate is called. Each frame, updateInput compares the touch count with the
 * previous frame's count to spot added or lost touches, and it also checks the left mouse button.
 * A tapDisabled latch blocks new taps after a rejected tap or a press on UI, until every finger
 * and the mouse are released. In tapAnywhere mode the game picks the target through tapStart();
 * otherwise a circle overlap at the touch's world point picks a collider, and the delegate accepts
 * or rejects it.
 */
using UnityEngine;

public class TapInputController : MonoBehaviour
{
    public bool tapAnywhere = true;
    public float raycastSize = 0.1f;
    public float raycastDistLimit = 100f;

    private GameObject focusObject;
    private ITapGameController gameDelegate;

    public Camera mainCam;
    private bool tapActive = false;
    private bool tapDisabled = false;
    private Vector3 tapPos2D;
    private Vector3 tapStartPos2D;
    private Vector3 tapPos;
    private Vector3 tapStartPos;

    private int tapCount;

    #region Start-Up

    public void setDelegate(ITapGameController del)
    {
        gameDelegate = del;
    }

    private void Start()
    {
        // set camera to main if it is null
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }
    }

    #endregion

    private void Update()
    {
        if (gameDelegate != null)
        {
            updateInput();
        }
    }

    #region Input

    private void updateInput()
    {
        if (gameDelegate.isTapInputActive())
        { // start gesture
            if (!tapDisabled)
            { // allow input
                if (tapCount < Input.touchCount)
                { // added touch(es)
                    // The newest touch is the last index, so that touch's position is used.
                    startTap(Input.GetTouch(Input.touchCount - 1).position);
                }
                else if (tapCount > Input.touchCount)
                { // lost touch(es)
                    releaseTap();
                }

                if (tapActive)
                { // touch active
                    // While a tap is active, the mouse button being up releases it.
                    if (!Input.GetMouseButton(0))
                    {
                        releaseTap();
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    startTap(Input.mousePosition);
                }
            }
            else if (Input.touchCount <= 0 && !Input.GetMouseButton(0))
            { // no longer touching, allow new touches
                tapDisabled = false;
            }
        }
        else
        { // game not active
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
            {
                // A press while the game is inactive blocks taps unless the delegate allows input
                // to resume.
                tapDisabled = !gameDelegate.allowInputResume();
            }
            else if (tapDisabled)
            {
                tapDisabled = false;
            }

            // release focus if needed
            releaseTap();
        }

        // The stored count is what the next frame compares against to find added or lost touches.
        tapCount = Input.touchCount;
    }

    private void startTap(Vector2 inputPos)
    {
        // The check covers the mouse pointer and the first touch's finger; a press over UI cancels
        // the tap and latches tapDisabled.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() ||
                (Input.touchCount > 0 &&
                UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)))
        { // over UI - cancel
            tapActive = false;
            focusObject = null;
            tapDisabled = true;
            return;
        }

        // Only one gesture at a time: while a tap is active, further starts are ignored.
        if (!tapActive)
        { // no active gesture
            tapActive = true;

            // find focus
            if (tapAnywhere)
            { // connect to generic focus object (game handles focus object)
                if (!gameDelegate.tapStart())
                { // reject tap
                    tapActive = false;
                    tapDisabled = true;
                    return;
                }
            }
            else
            { // find target object
                Vector3 touchPos = convertToWorld(inputPos);

                int mask = LayerModel.All;

                // A circle of radius raycastSize, across LayerModel.All, finds the collider under
                // the touch.
                Collider2D col = Physics2D.OverlapCircle(touchPos, raycastSize, mask);

                if (col != null)
                {
                    focusObject = col.gameObject;

                    tapActive = true;
                    tapStartPos2D = inputPos;
                    tapPos2D = tapStartPos2D;

                    tapStartPos = convertToWorld(inputPos);
                    tapPos = tapStartPos;

                    if (gameDelegate.tapStart(focusObject, tapPos, tapPos2D))
                    {
                        // An accepted tap calls DeviceMonitor.highFPS.
                        DeviceMonitor.highFPS();
                    }
                    else
                    { // reject tap
                        tapActive = false;
                        focusObject = null;
                        tapDisabled = true;
                    }
                }
                else
                { // no focus
                    tapActive = false;
                    focusObject = null;
                    tapDisabled = true;
                }
            }
        }
    }

    private void releaseTap(bool forced = false)
    {
        if (tapActive)
        {
            tapActive = false;
        }
    }

    private Vector3 convertToWorld(Vector2 inputPos)
    {
        // Scene Convert
        Vector3 pos = Vector3.zero;

        // The ray is intersected with a plane of constant z, through the focus object if one is
        // set or through this controller.
        Ray ray = mainCam.ScreenPointToRay(inputPos);

        Plane groundPlane;

        if (focusObject != null)
        {
            groundPlane = new Plane(Vector3.back, focusObject.transform.position);
        }
        else
        {
            groundPlane = new Plane(Vector3.back, transform.position);
        }

        float rayLen = 0f;
        if (groundPlane.Raycast(ray, out rayLen))
        {
            pos = ray.GetPoint(rayLen);
        }
        else
        {
            // If the ray misses the plane, the point is taken at the camera-to-controller distance
            // along the ray.
            pos = ray.GetPoint((transform.position - mainCam.transform.position).magnitude);
        }

        return pos;
    }

    #endregion
}
