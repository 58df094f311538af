/*
 * Shows a round banner that slides in from one side, holds, then slides out the other way while
 * its background fades and a highlight sweeps across. setupRound or setupMessage activates the
 * object, sets the caption and hides the background and highlight through reset. play then runs
 * playLocal, which places the effect, waits for any delay and slides the foreground in. It then
 * holds for animTimeIn plus animDelay and slides the foreground out before deactivating the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RoundIntroEffect : UIEffectBase {

	//--------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------

	public float offsetY;
	public Text roundText;
	public GameObject foreground;
	public GameObject background;
	public Image highlight;

	public float scaleMin = 1f;
	public float scaleMax = 1f;
	public float fadeInTime = 0.3f;
	public float animTimeIn = 0.5f;
	public float animTimeOut = 0.5f;
	public Anims.Modes animModeIn = Anims.Modes.SpringTight;
	public Anims.Modes animModeOut = Anims.Modes.EaseIn;
	public float animDist = 1f;

	public float highlightSpeed = 0.5f;
	public float highlightStart = -200f;
	public float highlightEnd = 200f;
	public float highlightSpin = 10f;
	public float highlightScale = 1f;


	//--------------------------------------------------------------------------
	// PUBLIC
	//--------------------------------------------------------------------------

	public void setupRound( int round, int max ) {
		gameObject.Activate();
		reset();
		// Any round at or beyond max reads as the final one; for example, round 3 of 3.
		if( round >= max ) {
			roundText.text = "Final Round";
		} else {
			roundText.text = "Round " + round;
		}
	}
	public void setupMessage( string msg ) {
		gameObject.Activate();
		reset();
		roundText.text = msg;
	}
	public override void reset() {
		Tools.Hide( background );
		Tools.Hide( highlight );
	}
	public override void play( float delay ) {
		StartCoroutine(playLocal(delay));
	}
	private IEnumerator playLocal( float delay ) {
		Transform xform = foreground.transform;
		Rect rectParent = transform.parent.worldRect();
		Rect rectCamera = xform.screenRect( Camera.main );
		// offsetY is a fraction of the parent's height; 0.25 raises the effect by a quarter of it.
		transform.localPosition = Vector3.up * (rectParent.height * offsetY);
		// The banner starts left of centre by animDist times the parent width plus the banner's
		// own screen width, so at 1 it begins fully out of view. end mirrors start to the right.
		Vector3 start = new Vector3( -animDist * (rectParent.width + rectCamera.width), xform.localPosition.y, 0 );
		Vector3 mid = new Vector3( 0, start.y, 0 );
		Vector3 end = new Vector3( -start.x, start.y, 0 );
		if( delay > 0 ) {
			yield return new WaitForSeconds( delay );
		}

		DeviceMonitor.highFPS( animTimeIn );

		// The highlight starts only once the background has faded in. It fades in for half of
		// highlightSpeed and out for the other half while it moves from highlightStart to
		// highlightEnd, spins to highlightSpin and grows from zero to highlightScale.
		StartCoroutine( Anims.fadeIn(background, fadeInTime, 0, Anims.Modes.EaseOut, () => {
			Transform xformHL = highlight.transform;
			Vector3 startHL = new Vector3( highlightStart, xformHL.localPosition.y, 0 );
			Vector3 endHL = new Vector3( highlightEnd, xformHL.localPosition.y, 0 );
			StartCoroutine( Anims.fadeIn( highlight, highlightSpeed * .5f, 0, Anims.Modes.EaseOut, () => {
				StartCoroutine( Anims.fadeOut( highlight, highlightSpeed * .5f, 0, Anims.Modes.EaseOut ) );
			}));
			StartCoroutine( Anims.interp( highlightSpeed, 0, Anims.Modes.EaseInOut, (pct) => {
				xformHL.localPosition = Vector3.LerpUnclamped( startHL, endHL, pct );
				xformHL.localEulerAngles = Vector3.LerpUnclamped( Vector3.zero, new Vector3(0,0,highlightSpin), pct );
				xformHL.localScale = Vector3.LerpUnclamped( Vector3.zero, Vector3.one * highlightScale, pct );
			}));
		}));
		StartCoroutine( Anims.localMove(xform, start, mid, animTimeIn, 0, animModeIn ) );

		// The banner holds at the centre for animDelay after its slide-in ends.
		yield return new WaitForSeconds( animTimeIn + animDelay );

		DeviceMonitor.highFPS( animTimeOut );
		StartCoroutine( Anims.fadeOut( background, animTimeOut, 0, Anims.Modes.EaseIn ) );
		// The object deactivates at the end, so the next effect must go through a setup call,
		// which reactivates it.
		StartCoroutine( Anims.localMove(xform, mid, end, animTimeOut, 0, animModeOut, () => {
			gameObject.Deactivate();
		}));
	}
}
