/*
 * Plays a looping tutorial that shows the golf controls with a hand pointer: first a drag that
 * ends in a shot, then a drag that is pulled back to cancel. show() activates the object and
 * starts beginAnim. beginAnim resets the stage with initStage before each demo and runs
 * animateShoot, then animateCancel, tipRepeats times. hide() stops every coroutine on this
 * component, including the Anims tweens started here, and deactivates it. All timing comes from
 * the public fields, and each demo ends with its sprites faded so that the next initStage can
 * restart from a known state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GolfPregameTipView : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last instance woken, so other code can reach the tip view without
	/// holding a reference.
	/// </summary>
	public static GolfPregameTipView instance;
	public Text dragText, dragCancelText;
	public Text shootText, cancelText;
	public Transform pointerMover;
	public SpriteRenderer pointerPressed, pointer, aimCursor;
	public SpriteRenderer aimArrow;
	public LineRenderer aimLine;

	public int tipRepeats = 5;
	public float animStartDelay = 2f;
	public float dragStartDelay = 0.667f;
	public float handRotateTime = 0.5f;
	public float handRotateDelay = 2f;
	public Vector3 handRotateStart = new Vector3(0, 0, 20);
	public Anims.Modes handRotateMode = Anims.Modes.EaseOut;
	public float handDragTime = 2f;
	public float handCancelTime = 1f;
	public Anims.Modes handDragMode = Anims.Modes.EaseOut;
	public Anims.Modes handCancelMode = Anims.Modes.EaseOut;
	public float handDragDist = 150;
	/// <summary>
	/// Counted from the start of the drag, so with the defaults the hand holds still at full drag
	/// for 4 - 2 = 2 seconds before it releases.
	/// </summary>
	public float dragHoldDelay = 4;
	public float dragCancelDelay = 2;
	public float postDragDelay = 1f;
	public float postReleaseFade = 1f;

	void Awake()
	{
		instance = this;
		// Starts hidden; only show() brings it up.
		gameObject.Deactivate();
	}

	public void hide()
	{
		// This also stops the tweens, because they were started on this component; a later show()
		// puts every element back through initStage.
		StopAllCoroutines();
		gameObject.Deactivate();
	}

	public void show()
	{
		gameObject.Activate();
		StartCoroutine(beginAnim());
	}

	/// <summary>
	/// Puts every element in its start pose and hides it, so the fades that follow begin from
	/// nothing; the arrow and line objects stay off until a drag begins.
	/// </summary>
	void initStage()
	{
		aimCursor.gameObject.Activate();
		aimLine.gameObject.Deactivate();
		aimArrow.gameObject.Deactivate();
		pointer.gameObject.Activate();
		pointerMover.transform.localPosition = Vector3.zero;
		pointer.transform.eulerAngles = handRotateStart;

		pointer.Hide();
		aimCursor.Hide();
		pointerPressed.Hide();
		dragText.Hide();
		shootText.Hide();
		dragCancelText.Hide();
		cancelText.Hide();
	}

	IEnumerator beginAnim()
	{
		initStage();
		yield return new WaitForSeconds(animStartDelay);

		for (int remain = tipRepeats; remain > 0; remain--)
		{
			initStage();
			yield return animateShoot();
			initStage();
			yield return animateCancel();
		}
	}

	IEnumerator animateShoot()
	{
		StartCoroutine(Anims.fadeIn(dragText, 1, 0, Anims.Modes.EaseInOut, null));
		yield return new WaitForSeconds(dragStartDelay);
		StartCoroutine(Anims.fadeIn(pointer, 0.2f, 0, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.rotate(pointer.transform, handRotateStart, Vector3.zero, handRotateTime, 0, handRotateMode));
		// The pressed sprite and cursor start fading in 0.1 s before the hand finishes rotating,
		// so it reads as the finger touching down.
		StartCoroutine(Anims.fadeIn(pointerPressed, 0.2f, handRotateTime - 0.1f, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.fadeIn(aimCursor, 0.2f, handRotateTime - 0.1f, Anims.Modes.EaseInOut, null));

		yield return new WaitForSeconds(handRotateDelay);

		// Arrow and hand move in opposite directions: with handDragDist 150, halfway through the
		// hand sits at (-75,-75) and the arrow at (75,75), which shows a pull-back aim.
		var arrowPos = new Vector3(handDragDist, handDragDist, 0); 
		var handPos = new Vector3(-handDragDist, -handDragDist, 0); 
		StartCoroutine(Anims.interp(handDragTime, 0, handDragMode, pct =>
		{
			// LerpUnclamped lets an easing value past 1 carry the hand beyond its end point.
			pointerMover.localPosition = Vector3.LerpUnclamped(Vector3.zero, handPos, pct);
			aimArrow.transform.localPosition = Vector3.LerpUnclamped(Vector3.zero, arrowPos, pct);
			// Redrawn on every step because the line joins the cursor to the moving arrow.
			updateAimLine();
		}, pct =>{
				aimArrow.gameObject.Activate();
				aimLine.gameObject.Activate();
		}));
		// With handDragTime 2, the drag text starts fading out at 1 s and the shoot text starts
		// fading in at 2 - 1 = 1 s, so the captions cross over.
		StartCoroutine(Anims.fadeOut(dragText, 0.5f, handDragTime * 0.5f, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.fadeIn(shootText, 1, handDragTime - 1, Anims.Modes.EaseInOut, null));
		yield return new WaitForSeconds(dragHoldDelay);

		StartCoroutine(Anims.rotate(pointer.transform, Vector3.zero, handRotateStart, handRotateTime, 0, handRotateMode));
		// Release: the hand tilts back, and the arrow and line turn off once the pressed sprite
		// has faded.
		StartCoroutine(Anims.fadeOut(pointerPressed, 0.2f, 0, Anims.Modes.EaseIn, () =>
		{
			aimArrow.gameObject.Deactivate();
			aimLine.gameObject.Deactivate();
		}));

		yield return new WaitForSeconds(postReleaseFade);
		// Staggered fades start at 0, 0.3 and 0.6 s; the last one ends at 0.9 s, inside the
		// default postDragDelay of 1 s.
		StartCoroutine(Anims.fadeOut(aimCursor, 0.3f, 0, Anims.Modes.EaseInOut));
		StartCoroutine(Anims.fadeOut(pointer, 0.3f, 0.3f, Anims.Modes.EaseInOut));
		StartCoroutine(Anims.fadeOut(shootText, 0.3f, 0.6f, Anims.Modes.EaseInOut));
		yield return new WaitForSeconds(postDragDelay);
	}

	IEnumerator animateCancel()
	{
		StartCoroutine(Anims.fadeIn(dragCancelText, 1, 0, Anims.Modes.EaseInOut, null));
		yield return new WaitForSeconds(dragStartDelay);
		StartCoroutine(Anims.fadeIn(pointer, 0.2f, 0, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.rotate(pointer.transform, handRotateStart, Vector3.zero, handRotateTime, 0, handRotateMode));
		StartCoroutine(Anims.fadeIn(pointerPressed, 0.2f, handRotateTime - 0.1f, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.fadeIn(aimCursor, 0.2f, handRotateTime - 0.1f, Anims.Modes.EaseInOut, null));

		yield return new WaitForSeconds(handRotateDelay);

		var arrowPos = new Vector3(handDragDist, handDragDist, 0); 
		var handPos = new Vector3(-handDragDist, -handDragDist, 0); 
		StartCoroutine(Anims.interp(handDragTime, 0, handDragMode, pct =>
		{
			pointerMover.localPosition = Vector3.LerpUnclamped(Vector3.zero, handPos, pct);
			aimArrow.transform.localPosition = Vector3.LerpUnclamped(Vector3.zero, arrowPos, pct);
			updateAimLine();
		}, pct =>{
				aimArrow.gameObject.Activate();
				aimLine.gameObject.Activate();
		}));

		StartCoroutine(Anims.fadeOut(dragCancelText, 0.5f, handDragTime * 0.5f, Anims.Modes.EaseInOut, null));
		StartCoroutine(Anims.fadeIn(cancelText, 1, handDragTime - 1, Anims.Modes.EaseInOut, null));
		yield return new WaitForSeconds(dragHoldDelay);

		// Runs the drag in reverse: 1 - pct carries the hand and arrow back to the origin over
		// handCancelTime, and the arrow and line are hidden when it finishes.
		StartCoroutine(Anims.interp(handCancelTime, 0, handCancelMode, pct =>
		{
			pointerMover.localPosition = Vector3.LerpUnclamped(Vector3.zero, handPos, 1 - pct);
			aimArrow.transform.localPosition = Vector3.LerpUnclamped(Vector3.zero, arrowPos, 1 - pct);
			updateAimLine();
		}, null, () =>
		{
			aimArrow.gameObject.Deactivate();
			aimLine.gameObject.Deactivate();
		}));

		// Counted from the start of the return, so with the defaults the hand rests at the origin
		// for 1 s before it releases.
		yield return new WaitForSeconds(dragCancelDelay);

		StartCoroutine(Anims.rotate(pointer.transform, Vector3.zero, handRotateStart, handRotateTime, 0, handRotateMode));
		StartCoroutine(Anims.fadeOut(pointerPressed, 0.2f, 0, Anims.Modes.EaseIn, () =>
		{
			aimArrow.gameObject.Deactivate();
			aimLine.gameObject.Deactivate();
		}));

		yield return new WaitForSeconds(postReleaseFade);
		StartCoroutine(Anims.fadeOut(aimCursor, 0.3f, 0, Anims.Modes.EaseInOut));
		StartCoroutine(Anims.fadeOut(pointer, 0.3f, 0.3f, Anims.Modes.EaseInOut));
		StartCoroutine(Anims.fadeOut(cancelText, 0.3f, 0.6f, Anims.Modes.EaseInOut));

		yield return new WaitForSeconds(postDragDelay);
	}

	/// <summary>
	/// Point 0 is the cursor and point 1 is the arrow, both given as world positions.
	/// </summary>
	void updateAimLine()
	{
		aimLine.SetPosition(0, aimCursor.transform.position);
		aimLine.SetPosition(1, aimArrow.transform.position);
	}
}
