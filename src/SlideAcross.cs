using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Caption that springs to the centre while scaling up, then eases off the opposite side and
/// deactivates itself.
/// </summary>
public class SlideAcross : UIEffectBase {
	
	//--------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------

	public float offsetY;

	public float scaleMin = 1f;			// scale when sliding in and out
	public float scaleMax = 1f;			// scale when at the target position
	public float animTimeIn = 0.5f;		// In how many seconds to reach target position
	public float animTimeOut = 0.5f;	// Out how many seconds to reach off screen
	public float animDist = 1f;			// How far off screen we should transition, in screens; 1 = 1 full screen off


	//--------------------------------------------------------------------------
	// PUBLIC
	//--------------------------------------------------------------------------

	public override void play( float delay ) {
		Transform xform = transform;
		Text caption = gameObject.GetComponentInChildren<Text>();
		Rect rectParent = xform.parent.worldRect();
		Rect rectCamera = xform.screenRect( Camera.main );
		// Unlike RoundIntroEffect, the vertical offset goes into the slide positions rather than
		// the object's own position.
		Vector3 start = new Vector3( -animDist * (rectParent.width + rectCamera.width), rectParent.height * offsetY, 0 );
		Vector3 mid = new Vector3( 0, start.y, 0 );
		Vector3 end = new Vector3( -start.x, start.y, 0 );

		if( caption != null ) {
			StartCoroutine( Anims.fadeIn( caption, 0.25f, delay, Anims.Modes.EaseInOut ) );
		}
		StartCoroutine( Anims.scale( xform, scaleMin, scaleMax, 0.25f, delay, Anims.Modes.EaseOut ) );
		// The whole exit is scheduled from this completion callback, so it is timed from the
		// moment the caption arrives, not from play.
		StartCoroutine( Anims.localMove(xform, start, mid, animTimeIn, delay, Anims.Modes.SpringTight, () => {
			DeviceMonitor.highFPS();
			// The fade and shrink start halfway through the exit move, so they finish together
			// with it.
			float delayOut = animDelay + animTimeOut * .5f;
			if( caption != null ) {
				StartCoroutine( Anims.fadeOut( caption, animTimeOut * .5f, delayOut, Anims.Modes.EaseIn ) );
			}
			StartCoroutine( Anims.scale( xform, scaleMax, scaleMin, animTimeOut * .5f, delayOut, Anims.Modes.EaseIn ) );
			// The move uses animDelay as its own delay, giving a hold at the centre before
			// leaving.
			StartCoroutine( Anims.localMove(xform, mid, end, animTimeOut, animDelay, Anims.Modes.EaseIn, () => {
				gameObject.Deactivate();
			}));
		}));
	}

}
