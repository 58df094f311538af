/*
 * Extends the game timer view with a floating pop-up for shot bonuses. setScoreWithShotBonus
 * records the new score at once but defers the score effects. spawnShotBonusEffect places a pooled
 * pop-up over the ball's screen position, scales it up and moves it upward. When it finishes, it
 * calls back with the text's position, which is where the delta effect and collection start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GolfTimerView : GameTimerView
{
	// Shot Params
	public float showBonusMoveMin = 100f;
	public float shotBonusMoveMax = 300f;
	public float shotBonusDelayMin = 0.25f;
	public float shotBonusScaleTime = 1f;
	public Anims.Modes shotBonusScaleMode = Anims.Modes.Spring;
	public float shotBonusMoveTime = 1f;
	public Anims.Modes shotBonusMoveMode = Anims.Modes.EaseOut;

	public void setScoreWithShotBonus(float newScore, Vector3 startPos, int bonusIndex, bool combo = true, float extraScale=1)
	{
		// Equal scores produce no pop-up and no change.
		if (Mathf.Abs(currentScore - newScore) < Mathf.Epsilon)
			return;

		float delta = newScore - currentScore;
		// A non-animated setScore before the callback already holds this delta, so it then adds
		// nothing.
		int snaps = scoreSnaps;
		spawnShotBonusEffect(delta, startPos, bonusIndex, combo, extraScale, 
			(pos)=>{ 
				if (snaps != scoreSnaps)
					return;
				spawnScoreDeltaEffect(delta, pos, ScoreDeltaStyle.Default);
				startCollecting(delta);				
			});
		// Set immediately, so a second call made before the pop-up lands measures its delta from
		// this score.
		currentScore = newScore;
	}

	public void spawnShotBonusEffect(float delta, Vector3 startPos, int bonusIndex, bool combo, float extraScale, Action<Vector3> onDone)
	{
		DeviceMonitor.highFPS(); // hudAnims are more important - lock frames for a bit here!

		// Calc delay
		float setupDelay = shotBonusDelayMin;
		float lapse = Time.timeSinceLevelLoad - lastInfoEffectTime;
		// Pushed forward by the added wait, so pop-ups close together queue instead of overlapping.
		lastInfoEffectTime = Time.timeSinceLevelLoad;
		// Example: with shotBonusDelayMin 0.25, minInfoEffectTime 0.5 and a lapse of 0.2, the wait
		// becomes 0.25 + 0.5 - 0.2 = 0.55 s, and the mark moves 0.3 s ahead of now.
		if (minInfoEffectTime > lapse)
		{
			setupDelay = setupDelay + minInfoEffectTime - lapse;
			lastInfoEffectTime += minInfoEffectTime - lapse;
		}

		// Spawn element
		GameObject go = prefabPool.getInstance(bonusAddPrefab);
		Transform xform = go.transform;
		// Parented two levels up with worldPositionStays false, so the zeroed local values are
		// relative to that parent.
		xform.SetParent(transform.parent.parent, false);
		xform.localScale = Vector3.one;
		xform.localPosition = Vector3.zero;

		// Setup text
		Text text = go.GetComponentInChildren<Text>();
		if (text != null)
		{
			text.text = "+" + Mathf.RoundToInt(delta);
			text.color = ColorController.textPrimary();
		}

		Image bonusImg = go.GetComponentInChildren<Image>();
		if (combo)
		{
			// Clamped so that an index past the end reuses the last sprite and a negative index
			// uses the first.
			var comboSpriteIdx = Mathf.Clamp(bonusIndex, 0, comboSprites.Length - 1);
			bonusImg.sprite = comboSprites[comboSpriteIdx];
		}
		else
		{
			var streakSpriteIdx = Mathf.Clamp(bonusIndex, 0, streakSprites.Length - 1);
			bonusImg.sprite = streakSprites[streakSpriteIdx];
		}


		// Calc 3D Score Vec
		Vector3 screenPoint = camera3D.WorldToScreenPoint(startPos);
		Ray screenRay = cameraUI.ScreenPointToRay(screenPoint);
		Plane plane = new Plane(Vector3.back, score.transform.position);
		float enter = 0.0f;
		Vector3 scorePos;
		if (plane.Raycast(screenRay, out enter))
			scorePos = screenRay.GetPoint(enter);
		else
			scorePos = cameraUI.ScreenToWorldPoint(screenPoint);

		// Calc paths
		Vector3 startVec = scorePos + (Vector3.up * showBonusMoveMin);
		Vector3 finalVec = startVec + (Vector3.up * shotBonusMoveMax);

		var scaleMax = bonusAnimScaleMax * extraScale;

		// Calc bonus anim steps
		float fadeInTime = 0.25f;
		float fadeOutTime = 0.15f;
		float fadeOutDelay = 0.5f;
		StartCoroutine(Anims.fadeIn(text, fadeInTime, setupDelay));
		StartCoroutine(Anims.scale(xform, 0f, scaleMax, shotBonusScaleTime, setupDelay, shotBonusScaleMode));
		StartCoroutine(Anims.move(xform, startVec, finalVec, shotBonusMoveTime, setupDelay, shotBonusMoveMode, ()=>{

			DeviceMonitor.highFPS(); // Failsafe in case this starts late-

			StartCoroutine(Anims.fadeOut(text, fadeOutTime, fadeOutDelay));
			// onDone fires when the fade-out delay ends and uses the text's position at that
			// moment.
			if (onDone != null) StartCoroutine(Anims.delay(fadeOutDelay, ()=>{ onDone(text.transform.position); }));

			float shrinkTime = 0.4f;
			// Once shrunk, the pooled object is deactivated rather than destroyed.
			StartCoroutine(Anims.scale(xform, scaleMax, 0f, shrinkTime, fadeOutDelay, Anims.Modes.EaseIn, ()=>{ go.Deactivate(); } ));
		}));
	}
}
