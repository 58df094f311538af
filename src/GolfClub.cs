/*
 * Turns a press, drag and release into a golf shot. While shot input is active, a first touch or
 * left mouse press starts aiming at that point, each later frame recomputes direction and force,
 * and release fires the ball through the game delegate when force is above zero. Force comes from
 * drag length in screen pixels against the screen diagonal, while the arrow and line are drawn at
 * world points on a plane through the club. The delegate also gets sound cues for pull start and
 * cancel, tightening, loosening and angle ticks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolfClub : MonoBehaviour
{
	// audio
	public IGolfGameDelegate gameDelegate;
	public GolfAudioModel audioModel;

	// aim & power
	public SpriteRenderer aimArrow;
	public SpriteRenderer aimCursor;
	public Text aimPowerLabel;
	public Text aimPowerValue;
	public Text aimAngleLabel;
	public Text aimAngleValue;
	public GameObject aimCursorCanvas;
	public Camera mainCam;

	public float aimTimeMin = 0.1f;
	public float aimFadeLineMin = 0.1f;
	public float aimFadeLineMax = 0.4f;
	public Anims.Modes aimCursorFadeMode = Anims.Modes.EaseOut;

	/// <summary>
	/// Divided by the pixel span of two world units at the cursor's depth to give the cursor's
	/// uniform scale, so a denser view gives a smaller scale.
	/// </summary>
	public float rescaleToSize = 32.0f;
	/// <summary>
	/// Changes at runtime: it tracks the peak of aimForce while taut and the trough while loose, so
	/// the inspector value is only the starting mark.
	/// </summary>
	public float aimForceSoundLimit = 0.2f;
	/// <summary>
	/// How far force must move away from that mark to switch between the tightened and loosened
	/// cues.
	/// </summary>
	public float aimForceSoundChange = 0.6f;
	public float aimAngleTickLimit = 1.0f;
	public float aimAngleTickTimeLimit = 0.5f;

	public Color colorCursorForceMin = Colors.grayDark (1.0f);
	public Color colorCursorForceMax = Colors.redLt (1.0f);

	/// <summary>
	/// Drag lengths in percent of the screen diagonal: at or below aimDeltaMin force is 0, at or
	/// above aimDeltaMax it is 1.
	/// </summary>
	public float aimDeltaMin = 1.0f;
	public float aimDeltaMax = 30.0f;
	/// <summary>
	/// World distance from the start point to the arrow at full force.
	/// </summary>
	public float aimLineDistMax = 20.0f;
	/// <summary>
	/// Threshold on aimDir.x for flipping the readout side; the sign is flipped for the opposite
	/// test in setTextDirection.
	/// </summary>
	public float aimFlipAngle = -0.7f;

	public GolfBall ball;
	public bool canFire;
	public bool aiming;
	public float aimTime;
	public Vector3 aimPos;
	public Vector2 aimDir;
	public float aimForce;
	public bool aimForceTaught;
	/// <summary>
	/// Readout angle and level time of the last angle tick sent to the delegate.
	/// </summary>
	public float aimAngleTickAngle;
	public float aimAngleTickTime;

	/// <summary>
	/// World point where the drag began; the cursor stays here and the shot direction is measured
	/// from it.
	/// </summary>
	private Vector3 aimStartPos = Vector3.zero;
	/// <summary>
	/// Screen point where the drag began, used only for aimForce and aimDir.
	/// </summary>
	private Vector2 inputStartPos = Vector2.zero;

	public LineRenderer aimLine1;

	public bool aimDisabled = false;

	private bool lastAimRight = true;

	private Color aimColorStart;
	private Color aimColorMid;
	private Color aimColorEnd;

	public Vector3 statusPosRight;
	public Vector3 statusPosLeft;
	public Vector3 statusPosTop;
	public Vector3 statusPosBot;
	public Transform statusTextParent;
	public Text statusText;

	void Start ()
	{
		aimCursorCanvas.Deactivate ();
		aimCursor.gameObject.Deactivate ();
		aimArrow.gameObject.Deactivate ();

		aimLine1.sortingLayerName = "fx_over";
		aimLine1.sortingOrder = 2;
		aimLine1.enabled = false;

		resetTextDirection ();
	}

	void Update ()
	{
		updateInput ();
	}

	/// <summary>
	/// Intersects the camera ray with the plane through the club facing -z; if the ray misses, it
	/// takes the point at the camera-to-club distance along the ray and pins z to the cursor's
	/// depth.
	/// </summary>
	Vector3 convertToWorld (Vector2 inputPos)
	{
		Vector3 worldPos = Vector3.zero;
		Ray ray = mainCam.ScreenPointToRay (inputPos);
		Plane aimPlane = new Plane (Vector3.back, transform.position);
		float enter = 0.0f;
		if (aimPlane.Raycast (ray, out enter)) {
			worldPos = ray.GetPoint (enter);
		} else {
			worldPos = ray.GetPoint ((transform.position - mainCam.transform.position).magnitude);
			worldPos.z = aimCursor.transform.position.z;
		}
		return worldPos;
	}

	void computeAimPos (Vector2 inputPos)
	{
		// convert to world position
		aimPos = convertToWorld (inputPos);

		aimCursor.transform.position = aimStartPos;

		// Points from the finger back to the start, so the arrow extends opposite the drag, as
		// when pulling back a slingshot.
		Vector3 drawDelta = aimStartPos - aimPos;

		aimLine1.SetPosition (0, aimStartPos);

		// Must run before the branch below, which reads the fresh aimForce.
		computeAimForce (inputPos);

		// Tiny drags or zero force hide the readout and collapse the line onto the start point.
		if (drawDelta.sqrMagnitude > 0.01f && aimForce > 0) {
			statusTextParent.gameObject.Activate ();

			Vector3 normDelta = drawDelta.normalized;

			aimArrow.transform.position = aimStartPos + normDelta * aimForce * aimLineDistMax;
			aimLine1.SetPosition (1, aimArrow.transform.position);

			// Acos of y is the angle from world up; positive x negates it because positive z
			// rotation turns up toward -x. A delta of (1, 0) gives 90°, negated to -90°, turning
			// the arrow to the right.
			float arrowAngle = Mathf.Acos (normDelta.y);
			if (drawDelta.x > 0) {
				arrowAngle = -arrowAngle;
			}

			aimArrow.transform.eulerAngles = new Vector3 (0, 0, Mathf.Rad2Deg * (arrowAngle));

			aimPowerValue.text = Formatter.commaSep (aimForce * 100.0f);

			// Measured from +x and positive above horizontal, from -180 to 180; a shot straight up
			// reads 90.
			float readoutAngle = Mathf.Rad2Deg * Mathf.Acos (normDelta.x);
			if (normDelta.y < 0) {
				readoutAngle = -readoutAngle;
			}

			// Ticks are rate-limited to one per aimAngleTickTimeLimit seconds and need a change of
			// more than aimAngleTickLimit degrees since the last tick; the rounded change is
			// passed on.
			if (Time.timeSinceLevelLoad - aimAngleTickTime > aimAngleTickTimeLimit) {
				float delta = Mathf.Abs (aimAngleTickAngle - readoutAngle);
				if (delta > aimAngleTickLimit) {
					aimAngleTickTime = Time.timeSinceLevelLoad;
					aimAngleTickAngle = readoutAngle;

					gameDelegate.clubAimUpdate (Mathf.RoundToInt (delta));
				}
			}

			aimAngleValue.text = Formatter.commaSep (readoutAngle);

			aimPowerLabel.color = Colors.white (1.0f);
			aimAngleLabel.color = Colors.white (1.0f);
		} else {
			statusTextParent.gameObject.Deactivate ();

			aimLine1.SetPosition (1, aimStartPos);

			aimPowerValue.text = string.Empty;
			aimAngleValue.text = string.Empty;

			aimPowerLabel.color = Colors.white (0.0f);
			aimAngleLabel.color = Colors.white (0.0f);
		}

		updateAimCursorColors ();
		setTextDirection ();
	}

	void computeAimForce (Vector2 inputPos)
	{
		// Measured in screen pixels, so force doesn't depend on camera distance.
		Vector2 drawDelta = inputPos - inputStartPos;
		float deltaMagPixel = drawDelta.magnitude;

		aimDir = drawDelta.normalized;

		// get the delta percentage: pixels delta vs screen size diagonal
		Vector2 screenMax = new Vector2 (Screen.width, Screen.height);
		// On a 1920x1080 screen, diagonal about 2203 px, a 441 px drag is 20%; with bounds 1 and
		// 30, force = (20 - 1) / 29 ≈ 0.66.
		float deltaPct = 100.0f * deltaMagPixel / screenMax.magnitude;

		// map it onto force 
		if (aimDeltaMax > aimDeltaMin) {
			aimForce = Mathf.Clamp01 ((deltaPct - aimDeltaMin) / (aimDeltaMax - aimDeltaMin));
		} else if (deltaPct > aimDeltaMax) {
			aimForce = 1.0f;
		} else if (deltaPct < aimDeltaMin) {
			aimForce = 0.0f;
		}

		// While taut, a drop of more than aimForceSoundChange below the peak signals loosened;
		// while loose, a rise of that much above the trough signals tightened. With change 0.6,
		// pulling from 0.1 to 0.8 fires tightened once.
		if (aimForceTaught) {
			// increasing
			if (aimForceSoundLimit < aimForce) {
				aimForceSoundLimit = aimForce;
			}

			if (aimForceSoundLimit - aimForce > aimForceSoundChange) {
				aimForceTaught = false;
				gameDelegate.clubAimLoosened ();
			}
		} else {
			// decreasing
			if (aimForceSoundLimit > aimForce) {
				aimForceSoundLimit = aimForce;
			}

			if (aimForce - aimForceSoundLimit > aimForceSoundChange) {
				aimForceTaught = true;
				gameDelegate.clubAimTightened ();
			}
		}
	}

	void updateAimCursorColors ()
	{
		// At zero force the arrow and line turn fully transparent rather than being hidden.
		Color aimColor = Color.Lerp (colorCursorForceMin, colorCursorForceMax, aimForce);

		aimCursor.color = aimColor;
		if (aimForce > 0) {
			aimArrow.color = aimColor;
			aimLine1.startColor = aimColor;
			aimLine1.endColor = aimColor;
		} else {
			aimArrow.color = Colors.white (0.0f);
			aimLine1.startColor = aimArrow.color;
			aimLine1.endColor = aimArrow.color;
		}
	}

	void updateInput ()
	{
		if (gameDelegate.isShotInputActive ()) {
			if (aimDisabled == false) {
				// While aiming, a held touch or button keeps updating; the first frame with
				// neither is the release.
				if (aiming) {
					// high fps now
					DeviceMonitor.highFPS ();

					if (Input.touchCount > 0) {
						computeAimPos (Input.GetTouch (0).position);
					} else if (Input.GetMouseButton (0)) {
						Vector2 mousePos;
						mousePos.x = Input.mousePosition.x;
						mousePos.y = Input.mousePosition.y;
						computeAimPos (mousePos);
					} else {
						// Fires along the same start-minus-current direction the arrow shows; a
						// zero-force release fires nothing but still ends the aim.
						if (gameDelegate != null && aimForce > 0) {
							Vector3 drawDelta = aimStartPos - aimPos;
							gameDelegate.fireBall (drawDelta.normalized, aimForce);
						}
						// stopAim also reports clubPullCancel after a shot.
						stopAim ();
					}
				} else {
					if (Input.touchCount > 0) {
						Vector2 inputPos = Input.GetTouch (0).position;
						startAim (inputPos);
						// startAim only records the start, so computeAimPos runs in the same frame
						// to draw the first state.
						computeAimPos (inputPos);
					} else if (Input.GetMouseButton (0)) {
						Vector2 mousePos;
						mousePos.x = Input.mousePosition.x;
						mousePos.y = Input.mousePosition.y;
						startAim (mousePos);
						computeAimPos (mousePos);
					}
				}
			} else {
				// aimDisabled
				if (Input.touchCount <= 0 && !Input.GetMouseButton (0)) {
					aimDisabled = false;
				}
			}
		} else {
			if (Input.touchCount > 0 || Input.GetMouseButton (0)) {
				// A press while shot input is inactive asks the delegate whether to allow
				// resuming; if not, aiming is disabled until release.
				aimDisabled = !gameDelegate.allowInputResume ();
			} else if (aimDisabled) {
				aimDisabled = false;
			}

			// Any aim in progress is cancelled whenever shot input is inactive.
			stopAim ();
		}
	}

	void setScaleToReference ()
	{
		// do we need to re-compute scale?
		Vector3 refPos = mainCam.transform.position;
		// Projects two world points one unit either side of the camera, at the cursor's depth, to
		// screen pixels.
		refPos.z = aimCursor.transform.position.z;
		Vector3 p1 = refPos + Vector3.left;
		Vector3 p2 = refPos + Vector3.right;
		Vector2 ref1 = RectTransformUtility.WorldToScreenPoint (mainCam, p1);
		Vector2 ref2 = RectTransformUtility.WorldToScreenPoint (mainCam, p2);

		Vector2 delta = ref1 - ref2;
		// Skips rescaling when both points land on the same pixel, which would divide by zero.
		if (delta.magnitude > Mathf.Epsilon) {
			float rescale = rescaleToSize / delta.magnitude;
			aimCursor.transform.localScale = rescale * Vector3.one;
		}
	}

	void startAim (Vector2 inputPos)
	{
		// high fps now
		DeviceMonitor.highFPS ();

		// Repeated calls during one drag don't reset the start points.
		if (!aiming) {
			// transform scale if needed...
			setScaleToReference ();

			aiming = true;
			aimLine1.enabled = true;

			inputStartPos = inputPos;
			aimStartPos = convertToWorld (inputPos);
			aimTime = Time.timeSinceLevelLoad;

			aimCursor.gameObject.Activate ();
			aimCursorCanvas.Activate ();
			aimArrow.gameObject.Activate ();

			aimPowerValue.text = string.Empty;
			aimAngleValue.text = string.Empty;

			gameDelegate.clubPullStart ();
		}
	}

	void stopAim ()
	{
		if (aiming) {
			aiming = false;
			aimLine1.enabled = false;

			aimCursor.gameObject.Deactivate ();
			aimCursorCanvas.Deactivate ();
			aimArrow.gameObject.Deactivate ();

			gameDelegate.clubPullCancel ();
		}
	}

	void resetTextDirection ()
	{
		lastAimRight = true;
		statusTextParent.localPosition = statusPosRight;
	}

	void setTextDirection ()
	{
		// compute looked direction...
		if (aimForce > 0) {
			// we can use aimDir to see where we'll fire the ball
			if (lastAimRight) {
				// With aimFlipAngle -0.7, the readout moves left once aimDir.x exceeds 0.7 and
				// back right only below -0.7, so it doesn't jitter near vertical drags.
				if (aimDir.x > -aimFlipAngle) {
					lastAimRight = false;
				}
			} else {
				if (aimDir.x < aimFlipAngle) {
					lastAimRight = true;
				}
			}
		}

		if (lastAimRight) {
			statusTextParent.localPosition = statusPosRight;
		} else {
			statusTextParent.localPosition = statusPosLeft;
		}

		// do we need to re-position on screen edge (let's test a simple center point)
		Vector3 aimScreenPos = mainCam.WorldToScreenPoint (aimPowerValue.transform.position);
		if (aimScreenPos.x < 0) {
			// too left, switch to whichever cartesian direction is appropriate
			if (aimScreenPos.y < Screen.height * 0.5f) {
				statusTextParent.localPosition = new Vector3 (0.5f * (statusPosRight.x + statusPosTop.x), statusPosTop.y);
			} else {
				statusTextParent.localPosition = new Vector3 (0.5f * (statusPosRight.x + statusPosBot.x), statusPosBot.y);
			}
		} else if (aimScreenPos.x > Screen.width) {
			// too right
			if (aimScreenPos.y < Screen.height * 0.5f) {
				statusTextParent.localPosition = new Vector3 (0.5f * (statusPosLeft.x + statusPosTop.x), statusPosTop.y);
			} else {
				statusTextParent.localPosition = new Vector3 (0.5f * (statusPosLeft.x + statusPosBot.x), statusPosBot.y);
			}
		}
	}

	/// <summary>
	/// Cancels any aim in progress, reporting clubPullCancel if one was active.
	/// </summary>
	public void drop ()
	{
		stopAim ();
	}
}
