using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Signals shakeShakeDelegate when the smoothed frame-to-frame change in acceleration exceeds
/// shakeThreshold.
/// </summary>
public class ShakeDetector : MonoBehaviour {


	//--------------------------------------------------------------------------
	// PARAMETERS
	//--------------------------------------------------------------------------

	public Text outputVal;
	public Text outputVec;
	public float inputFilterWidthInSeconds = 1f;
	public float shakeThreshold = 1f;
	public float sampleRateMin = 0.5f;
	/// <summary>
	/// Frame-time bounds of the filter step, named as rates: sampleRateMax (1/60 s) is the lower
	/// bound and sampleRateMin (0.5 s) the upper.
	/// </summary>
	public float sampleRateMax = 0.0167f;

	public IShakeDelegate shakeDelegate;

    /// <summary>
    /// Cool-down after a shake, so one hard motion does not fire repeatedly.
    /// </summary>
    private float shakeDelay = 0.5f;

	//--------------------------------------------------------------------------
	// PRIVATE VARIABLES
	//--------------------------------------------------------------------------

	private Vector3 inputBuffer;
	private Vector3 lastAccel;
	private float shakeTimer;



	//--------------------------------------------------------------------------
	// LIFECYCLE
	//--------------------------------------------------------------------------

	void Start() {
		inputBuffer = Vector3.zero;
		lastAccel = Vector3.zero;
		shakeTimer = 0;
	}

	void Update() {
		if( shakeTimer > 0 ) {
			shakeTimer -= Time.deltaTime;
		} else if( shakeDelegate != null ) {
			// Dividing by the filter width makes the low-pass respond more slowly as the width
			// grows.
			float lambda = Mathf.Clamp( Time.deltaTime, sampleRateMax, sampleRateMin ) / inputFilterWidthInSeconds;
			Vector3 diffAccel = Input.acceleration - lastAccel;
			// Only changes in acceleration are filtered, so a device held still at any tilt
			// settles back toward zero.
			inputBuffer = Vector3.Lerp( inputBuffer, diffAccel, lambda );
			// Compared against the squared length, so a threshold of 1 means a smoothed change of
			// length 1.
			if( inputBuffer.sqrMagnitude > shakeThreshold ) {
				shakeDelegate.shakeActivated();
				inputBuffer = Vector3.zero;
				shakeTimer = shakeDelay;
			}
		}
		// Did I remember to save the last value read from the kernel?
		lastAccel = Input.acceleration;

		if( outputVal != null ) {
			// Shown multiplied by 100, so a squared length of 0.37 displays as 37.
			outputVal.text = Mathf.FloorToInt( inputBuffer.sqrMagnitude * 100f ).ToString();
		}
		if( outputVec != null ) {
			outputVec.text = inputBuffer.ToString();
		}
	}
}
