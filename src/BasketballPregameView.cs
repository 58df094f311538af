/*
 * Plays a repeating tutorial cue of a pointer that taps, drags down, sweeps left and right, drags
 * back up and releases, with tap, drag and release captions and a trail of aim dots that stretches
 * and turns with the drag. show activates the object and runs beginAnim, which waits
 * animStartDelay and then runs the hand sequence tipRepeats times, resetting the stage before each
 * pass, before hiding itself. Each step starts fades and tweens side by side with StartCoroutine
 * and yields only on a pointer move or a wait. That way the steps run in order while their effects
 * overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasketballPregameView : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened view.
    /// </summary>
    public static BasketballPregameView instance;

    //--------------------------------------------------------------------------
    // PARAMETERS
    //--------------------------------------------------------------------------

    [Header("Text to Display")]
    public Text tapText;
    public Text dragText;
    public Text releaseText;

    public Transform pointerMover;
    public Transform pointerSpinner;

    [Header("Finger movement cues")]
    public Transform pointerPos1;
    public Transform pointerPos2;
    public Transform pointerPos3;
    public Transform pointerPos4;
    public GameObject pointerPressed;
    public Image pointer;

    [Header("Aim dots")]
    public float aimDotStepMax = 32;
    public Image[] aimDots;
    public Transform aimDotParent;
    public Color aimDotColorStart;
    public Color aimDotColorEnd;
    
    [Header("Timing")]
    public int tipRepeats = 5;
    public float animStartDelay = 2;
    
    public float handTapTime = 0.4f;
    public Vector3 handRotateStart = new Vector3( 0, 0, 20 );
    public Anims.Modes handRotateMode = Anims.Modes.EaseOut;
    public float tapHoldDelay = 0.5f;
    public float handMoveTime = 0.5f;
    public float fadeTime = 0.5f;


    //--------------------------------------------------------------------------
    // LIFECYCLE
    //--------------------------------------------------------------------------

    void Awake() {
        instance = this;
        // The view starts hidden until show is called.
        gameObject.Deactivate();
    }
    
    public void hide() {
        // Stops the running sequence along with every fade, tween and alignment loop it started on
        // this component.
        StopAllCoroutines();
        gameObject.Deactivate();
    }
    public void show() {
        gameObject.Activate();
        StartCoroutine( beginAnim() );
    }

    private void initStage() {
        pointer.gameObject.Activate();
        pointerMover.transform.localPosition = Vector3.zero;
        pointerSpinner.transform.eulerAngles = handRotateStart;
        aimDotParent.gameObject.Deactivate();
        for( int i = 0; i < aimDots.Length; i++ ) {
            // Spreads the dots evenly along the colour gradient. With 5 dots, the fractions are 0,
            // 0.25, 0.5, 0.75 and 1.
            float pct = (float) i / (float) ( aimDots.Length - 1 );
            aimDots[i].color = Color.Lerp( aimDotColorStart, aimDotColorEnd, pct );
        }

		Tools.Hide( pointer );
        Tools.Hide( pointerPressed );
        Tools.Hide( tapText );
        Tools.Hide( dragText );
        Tools.Hide( releaseText );
    }

    private IEnumerator beginAnim() {
        initStage();
        yield return new WaitForSeconds( animStartDelay );
        
        // Counts down from tipRepeats; a value of zero or less goes straight to hide.
        for( int remain = tipRepeats; remain > 0; remain-- ) {

            // Each pass ends with the captions and pointer faded out and the dots hidden, so the
            // stage is reset before the next one.
            initStage();
            yield return animateHand();
            yield return new WaitForSeconds( 0.5f );
        }

        hide();
    }
    
    private IEnumerator animateHand() {
        // The pointer jumps to the first cue point before it fades in.
        pointerMover.position = pointerPos1.position;
        StartCoroutine( Anims.fadeIn( tapText, fadeTime, 0, Anims.Modes.EaseInOut, null ) );
        StartCoroutine( Anims.fadeIn( pointer, 0.3f, 0, Anims.Modes.EaseInOut, null ) );

        yield return animateFingerDown();
        yield return animateMoveDown();
        StartCoroutine( Anims.fadeOut( tapText, fadeTime, 0, Anims.Modes.EaseInOut, null ) );
        StartCoroutine( Anims.fadeIn( dragText, fadeTime, 0.3f, Anims.Modes.EaseInOut, null ) );
        
        yield return animateMoveLeftRight();
        StartCoroutine( Anims.fadeOut( dragText, fadeTime, 0, Anims.Modes.EaseInOut, null ) );
        StartCoroutine( Anims.fadeIn( releaseText, fadeTime, 0.3f, Anims.Modes.EaseInOut, null ) );

        yield return animateMoveUp();
        yield return animateFingerUp();
        StartCoroutine( Anims.fadeOut( releaseText, fadeTime, 0, Anims.Modes.EaseInOut, null ) );
        // Only the pointer fade-out is awaited, so the next pass waits until the pointer has gone.
        yield return Anims.fadeOut( pointer, 0.3f, 0, Anims.Modes.EaseInOut, null );
    }

    private IEnumerator animateFingerDown() {
        // The hand rotates upright over handTapTime, and the pressed overlay starts fading in at
        // 75% of that time (0.3 s with the defaults). The tapHoldDelay wait (0.5 s) outlasts the
        // 0.4 s rotation.
        StartCoroutine( Anims.rotate( pointerSpinner, handRotateStart, Vector3.zero, handTapTime, 0, handRotateMode ) );
        StartCoroutine( Anims.fadeIn( pointerPressed, 0.2f, handTapTime * 0.75f, Anims.Modes.EaseInOut ) );
        yield return new WaitForSeconds( tapHoldDelay );
    }
    private IEnumerator animateFingerUp() {
        StartCoroutine( Anims.rotate( pointerSpinner, Vector3.zero, handRotateStart, handTapTime, 0, handRotateMode ) );
        StartCoroutine( Anims.fadeOut( pointerPressed, 0.2f, handTapTime * 0.75f, Anims.Modes.EaseInOut ) );
        yield return new WaitForSeconds( tapHoldDelay );
    }
    private IEnumerator animateMoveDown() {
        aimDotParent.gameObject.Activate();
        StartCoroutine( Anims.interp( handMoveTime, 0, Anims.Modes.EaseInOut, (pct) => {
            // Dot i sits (i+1) steps up from the parent. At the end of the move, with
            // aimDotStepMax 32, the first dot is at 32 and the third at 96.
            float stepSize = Mathf.Lerp( 0, aimDotStepMax, pct);
            for( int i = 0; i < aimDots.Length; i++ ) {
                aimDots[i].transform.localPosition = Vector3.up * stepSize * (i+1);
            } 
        } ) );
        yield return Anims.move( pointerMover, pointerPos1.position, pointerPos2.position, handMoveTime, 0, Anims.Modes.EaseInOut );
    }
    private IEnumerator animateMoveUp() {
        aimDotParent.gameObject.Activate();
        StartCoroutine( Anims.interp( handMoveTime, 0, Anims.Modes.EaseInOut, (pct) => {
            // Uses 1 - pct to run the stretch in reverse, so the dots collapse back to the parent
            // before it is deactivated in onDone.
            float stepSize = Mathf.Lerp( 0, aimDotStepMax, 1f - pct);
            for( int i = 0; i < aimDots.Length; i++ ) {
                aimDots[i].transform.localPosition = Vector3.up * stepSize * (i+1);
            } 
        },
        onDone: ()=>{
            aimDotParent.gameObject.Deactivate();
        } ) );
        yield return Anims.move( pointerMover, pointerPos2.position, pointerPos1.position, handMoveTime, 0, Anims.Modes.EaseInOut );
    }
    private IEnumerator animateMoveLeftRight() {
        // The dot trail keeps re-aiming for the whole sweep and stops once the pointer is back at
        // pointerPos2.
        Coroutine align = StartCoroutine( alignAimDotParent() );
        yield return Anims.move( pointerMover, pointerPos2.position, pointerPos3.position, handMoveTime, 0, Anims.Modes.EaseInOut );
        yield return Anims.move( pointerMover, pointerPos3.position, pointerPos4.position, handMoveTime, 0, Anims.Modes.EaseInOut );
        yield return Anims.move( pointerMover, pointerPos4.position, pointerPos3.position, handMoveTime, 0, Anims.Modes.EaseInOut );
        yield return Anims.move( pointerMover, pointerPos3.position, pointerPos4.position, handMoveTime, 0, Anims.Modes.EaseInOut );
        yield return Anims.move( pointerMover, pointerPos4.position, pointerPos2.position, handMoveTime, 0, Anims.Modes.EaseInOut );
        StopCoroutine( align );
    }

    private IEnumerator alignAimDotParent() {
        while( true ) {
            // The dots point from the pointer back toward pointerPos1, the tap point. When the two
            // coincide, straight up is used so that a zero vector is never normalized.
            Vector3 dragDir = pointerPos1.position - pointerMover.position;
			Vector3 dir;
			if( dragDir.magnitude < Mathf.Epsilon ) {
                dir = Vector3.up;
			} else {
				dir = dragDir.normalized;
			}
			// The signed angle from up becomes the parent's Z rotation, so the dot column, which
			// is laid out along local up, lines up with the drag direction.
			float degZ = Vector2.SignedAngle( Vector2.up, dir );
			aimDotParent.eulerAngles = new Vector3( 0, 0, degZ );
			yield return null;
		}
    }
}
