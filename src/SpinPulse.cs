using UnityEngine;
using UnityEngine.UI;

// Does a repeating animation of scaling or rotating or both.
//  NOTE:  Use different effects to play this once off
public class SpinPulse : MonoBehaviour {

	
	//--------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------

	public Vector3 scaleMin;			// scale when timer at 0
	public Vector3 scaleMax;			// scale when timer at 1
	public bool scaleActive = true;
	public bool scaleReflected = true;
	
	public Anims.Modes scaleMode = Anims.Modes.Linear;
	public float scalePeriod = 1f;

	public bool spinActive = true;
	public Vector3 spinSpeed;


	//--------------------------------------------------------------------------
	// LIFECYCLE
	//--------------------------------------------------------------------------

	void Update() {
		if( scaleActive ) {
			// Time since level load keeps every instance in phase and resets when a new level
			// loads; scalePeriod must be non-zero.
			float time = Time.timeSinceLevelLoad % scalePeriod;
			float pct;

			// Reflected means going up, then back down
			if( scaleReflected ) {
				// Determine which half of the period we're in
				bool isReverseHalf = (Mathf.FloorToInt(Time.timeSinceLevelLoad / scalePeriod) & 0x01) == 1;

				// REVERSE HALF: 1 -> 0
				if( isReverseHalf ) {
					// Feeding the remaining time makes the scale ease back down along the same
					// curve it rose on.
					pct = Anims.getPct(scalePeriod - time, scalePeriod, scaleMode);
				}
				// FORWARD HALF: 0 -> 1
				else {
					pct = Anims.getPct(time, scalePeriod, scaleMode);
				}
			} else {
				pct = Anims.getPct(time, scalePeriod, scaleMode);
			}

			transform.localScale = Vector3.LerpUnclamped( scaleMin, scaleMax, pct );
		}
		if( spinActive ) {
			// Spin accumulates every frame, so spinSpeed is in degrees per second.
			transform.localEulerAngles += spinSpeed * Time.deltaTime;
		}
		
	}
}
