/*
 * Drives the HUD stroke counter and a ball-moving indicator. setStrokes splits the count into
 * strokes from earlier stages plus a "+n" for the current stage. setSpin starts a per-frame copy
 * of the ball's rotation onto the icon, which runs until stopSpin clears the ball; stopSpin then
 * fades the group and shrinks the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GolfShotMeter : MonoBehaviour 
{
	public Text strokeValueAll, strokeValueStage;
	public Image strokeIcon, strokeBG;

	GolfBall spinningBall = null;
	public GameObject ballMovingGroup;
	public Image ballMovingIcon;

	// Reset state
	public void reset()
	{
		strokeValueAll.text = string.Empty;
		strokeValueStage .text = string.Empty;
	}

	public void setStrokes(int all, int stage)
	{
		// With all 7 and stage 2, this shows 5 and +2.
		strokeValueAll.text = (all - stage).commaSep();

		if (stage > 0) { strokeValueStage.text = "+" + stage.commaSep(); } 
		else { strokeValueStage.text = string.Empty; }
	}

	public void stopSpin()
	{
		spinningBall = null;
		StartCoroutine(Anims.fadeOut(ballMovingGroup, 0.3f, 0.0f, Anims.Modes.EaseInOut));
		var xform = ballMovingIcon.transform;
		StartCoroutine(Anims.scale(xform, 1, 0, 0.33f, 0, Anims.Modes.EaseIn, ()=>
		{
			xform.localScale = Vector3.one;
		}));
	}

	public void setSpin(GolfBall ball)
	{
		ballMovingIcon.transform.localScale = Vector3.one;
		spinningBall = ball;
		StopAllCoroutines();
		StartCoroutine(Anims.fadeIn(ballMovingGroup, 0.3f, 0.0f, Anims.Modes.EaseInOut));
		StartCoroutine(updateSpin());
	}

	IEnumerator updateSpin()
	{
		while (spinningBall != null) 
		{
			ballMovingIcon.transform.localRotation = spinningBall.mTransform.localRotation;
			yield return null;
		}
	}
}
