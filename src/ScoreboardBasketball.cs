/*
 * Drives the in-game basketball scoreboard: the clock text, the score text, and floating effects
 * taken from a PrefabPool built in Awake. setScore, setScoreWithBonus and spawnStageScoreIndicator
 * all update displayScore, so each floating label shows the change since the last score shown.
 * setTime tracks lastTime both to redraw the clock only on whole-second changes and to sound the
 * ten-second warning once. Effects are handed to a ScoreAnim3D on the instance, or parented under
 * fxParent or the clock.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardBasketball : MonoBehaviour {
	public TimerAudioModel audioModel;
	public Camera cam3D;
	public Camera camUI;
	public Text scoreValue;
	public Text gameClock;

	public Vector2 quaterTimerPos			= new Vector2(0f, 0.5f);

	public Color stageColor					= Colors.white();

	[Header("Quarter warnings")]
	public Vector3 quarterWarnStart			= new Vector3(10f, 100f, 0f);
	public Vector3 quarterWarnEnd			= new Vector3(10f, -20f, 0f);
	public float quarterWarnShow			= 1f;
	public float quarterWarnScale			= 0.7f;


	/// <summary>
	/// Shared builder; getSB empties it on every call, so each caller must finish with it before
	/// the next call.
	/// </summary>
	private StringBuilder _stringbuilder;
	private StringBuilder getSB() {
		if (_stringbuilder == null) {
			_stringbuilder = new StringBuilder();
		} else {
			_stringbuilder.Remove(0, _stringbuilder.Length);
		}

		return _stringbuilder;
	}

	/// <summary>
	/// Last score written to the text; score deltas are measured from it.
	/// </summary>
	private float displayScore;
	/// <summary>
	/// Whole second last shown; used for redraw and for crossing the warning threshold.
	/// </summary>
	private int lastTime;

	private PrefabPool prefabPool;
	/// <summary>
	/// The pool must exist before any spawn, and two instances of each common effect are created
	/// ahead of use.
	/// </summary>
	void Awake() {
		prefabPool = new PrefabPool(transform);
		prefabPool.warmup(spriteEffectPrefab, 2);
		prefabPool.warmup(scoreDeltaPrefab, 2);
		prefabPool.warmup(scoreBonusPrefab, 2);
	}
	public Transform fxParent;
	public GameObject scoreDeltaPrefab;
	public GameObject scoreBonusPrefab;
	public GameObject outOfMovesPrefab;
	public GameObject timesUpPrefab;
	public GameObject gameCompletePrefab;
	public GameObject[] quarterTimerPrefabs;
	public GameObject stageViewPrefab;
	public GameObject stageScorePrefab;
	
	public GameObject streakPrefab;
	public Sprite[] streakNames;
	public Sprite[] streakSubtitles;

	public GameObject spriteEffectPrefab;
	public Sprite swishSprite;
	public Sprite bankSprite;
	public Sprite moneyballSprite;
	public Sprite stuckSprite;

	public bool setStageColorToScores;

	/// <summary>
	/// displayScore is zeroed first so the setScore call computes a zero delta, and it is not
	/// animated.
	/// </summary>
	public void reset() {
		displayScore = 0f;
		lastTime = 0;
		setScore(0f, false, Vector3.zero);
	}

	public void setColor(Color newColor) {
		stageColor = newColor;
	}

	/// <summary>
	/// Floors the time, and rewrites the clock only when the second changes. The warning fires on
	/// the step from above 10 to 10 or below, e.g. 11.2 then 10.9, and not again while lastTime
	/// stays at or below 10. With canWarn false, lastTime is still updated.
	/// </summary>
	public void setTime(float gameTime, bool canWarn=true) {
		int timeInt = Mathf.FloorToInt(gameTime);
		if (timeInt != lastTime) {
			gameClock.text = Formatter.asGameTimeLookup(timeInt);
		}
		if (canWarn && lastTime > 10 && timeInt <= 10) {
			audioModel.Play(audioModel.timeWarn10s);
		}

		lastTime = timeInt;
	}

	public void setScore(float newScore, bool animated, Vector3 atPos) {
		scoreValue.text						= Formatter.commaSep(newScore, 0);

		float delta							= newScore - displayScore;
		displayScore						= newScore;

		if (animated) {
			spawnScoreDeltaEffect(delta, atPos);
		}
	}

	private void spawnScoreDeltaEffect(float delta, Vector3 atPos) {
		string label						= string.Empty;
		// Only a positive delta gets a "+"; zero shows without one.
		if (delta > 0) {
			label							= "+" + Formatter.commaSep(delta, 0);
		} else {
			label							= Formatter.commaSep(delta, 0);
		}
		
		GameObject gob						= prefabPool.getInstance(scoreDeltaPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		if (setStageColorToScores)			anim.setColorText(stageColor);

		anim.show(label, atPos);
	}

	/// <summary>
	/// Works like setScore but uses the bonus prefab with a streak sprite. index is capped at the
	/// last name, e.g. 3 names and index 7 pick name 2.
	/// </summary>
	public void setScoreWithBonus(float newScore, int index, Vector3 atPos) {
		scoreValue.text						= Formatter.commaSep(newScore, 0);

		float delta							= newScore - displayScore;
		displayScore						= newScore;

		string label						= string.Empty;
		if (delta > 0) {
			label							= "+" + Formatter.commaSep(delta, 0);
		} else {
			label							= Formatter.commaSep(delta, 0);
		}

		GameObject gob						= prefabPool.getInstance(scoreBonusPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		int streak							= Mathf.Min(index, streakNames.Length - 1);
		Sprite spr							= streakNames[streak];

		if (setStageColorToScores)			anim.setColorText(stageColor);

		anim.show(spr, null, label, atPos);
	}

	/// <summary>
	/// Projects the clock's UI position into 3D: screen point from camUI, then a ray from cam3D
	/// onto the z=0 plane. If the ray misses the plane, ScreenToWorldPoint is used instead. which
	/// is clamped into the prefab range.
	/// </summary>
	public void spawnQuarterTimer_old(int which) {
		if (quarterTimerPrefabs.Length == 0)	return;

		which								= Mathf.Clamp(which, 0, quarterTimerPrefabs.Length - 1);

		GameObject gob						= prefabPool.getInstance(quarterTimerPrefabs[which]);
		
		Vector3 screenPos					= camUI.WorldToScreenPoint(gameClock.transform.position);
		Ray ray								= cam3D.ScreenPointToRay(screenPos);
		Plane plane							= new Plane(Vector3.back, Vector3.zero);
		float dist;

		Vector3 atPos;
		if (plane.Raycast(ray, out dist)) {
			atPos							= ray.GetPoint(dist);
		} else {
			atPos							= cam3D.ScreenToWorldPoint(screenPos);
		}
		gob.transform.position				= atPos;


		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();
		if (anim != null) {
			anim.show(atPos);
		}
	}

	/// <summary>
	/// Plays the 30 s warning, attaches the marker to the clock, and scales it up while it slides.
	/// After the slide it fades out and deactivates.
	/// </summary>
	public void spawnQuarterTimer(int which) {
		if (quarterTimerPrefabs.Length == 0)	return;

		audioModel.Play(audioModel.timeWarn30s);

		which								= Mathf.Clamp(which, 0, quarterTimerPrefabs.Length - 1);

		GameObject gob						= prefabPool.getInstance(quarterTimerPrefabs[which]);
		Transform tr						= gob.transform;
		tr.SetParent(gameClock.rectTransform, false);

		Rect rect							= gameClock.rectTransform.rect;
		
		// Start and offset are multiples of the clock rect size. With a 100×40 rect and the
		// defaults, the start is (1000, 4000) and the end is (2000, 3200).
		Vector3 at0							= new Vector3(quarterWarnStart.x * rect.width, quarterWarnStart.y * rect.height, 0f);
		Vector3 at1							= at0 + new Vector3(quarterWarnEnd.x * rect.width, quarterWarnEnd.y * rect.height, 0f);

		StartCoroutine(Anims.scale(tr, 0f, quarterWarnScale, 0.5f, 0f, Anims.Modes.EaseOut));
		StartCoroutine(Anims.localMove(tr, at0, at1, 0.7f, 0f, Anims.Modes.EaseOut, delegate {
			StartCoroutine(Anims.fadeOut(gob, 0.4f, quarterWarnShow, Anims.Modes.EaseInOut, delegate {
				gob.Deactivate();
			}));
		}));
	}

	/// <summary>
	/// The anim is searched on children; without one, the instance appears with no text set.
	/// </summary>
	public void spawnStageIndicator(int which, Color color, Vector3 atPos) {
		GameObject gob						= prefabPool.getInstance(stageViewPrefab);
		ScoreAnim3D anim					= gob.GetComponentInChildren<ScoreAnim3D>();
		if (anim != null) {
			anim.setColorText(color);
			anim.show(string.Format("STAGE {0}", which), atPos);
		}
	}

	/// <summary>
	/// Also moves displayScore, so the next delta counts from here. The label always has a "+ "
	/// prefix, e.g. 1200 after 1000 gives "+ 200".
	/// </summary>
	public void spawnStageScoreIndicator(float newScore, Color color, Vector3 atPos) {
		scoreValue.text						= Formatter.commaSep(newScore, 0);

		float delta							= newScore - displayScore;
		displayScore						= newScore;

		GameObject gob						= prefabPool.getInstance(stageScorePrefab);
		ScoreAnim3D anim					= gob.GetComponentInChildren<ScoreAnim3D>();
		if (anim != null) {
			string label					= string.Format("+ {0}", Formatter.commaSep(delta, 0));
			anim.setColorText(color);
			anim.show(label, atPos);
		}
	}

	/// <summary>
	/// The three end banners are placed under fxParent without keeping world position, and made
	/// last sibling so they draw above the other UI there.
	/// </summary>
	public void spawnTimesUp(System.Action<Vector3> onDone=null) {
		GameObject gob						= prefabPool.getInstance(timesUpPrefab);
		
		gob.transform.SetParent(fxParent, false);
		gob.transform.SetAsLastSibling();
	}

	public void spawnOutOfMoves(System.Action<Vector3> onDone=null) {
		GameObject gob						= prefabPool.getInstance(outOfMovesPrefab);

		gob.transform.SetParent(fxParent, false);
		gob.transform.SetAsLastSibling();
	}

	public void spawnGameComplete(System.Action<Vector3> onDone=null) {
		GameObject gob						= prefabPool.getInstance(gameCompletePrefab);

		gob.transform.SetParent(fxParent, false);
		gob.transform.SetAsLastSibling();
	}

	/// <summary>
	/// The swish, bank, moneyball and stuck effects share one prefab and differ only in the sprite
	/// passed.
	/// </summary>
	public void spawnSwish(Vector3 atPos) {
		GameObject gob						= prefabPool.getInstance(spriteEffectPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		anim.show(swishSprite, atPos);
	}

	public void spawnBank(Vector3 atPos) {
		GameObject gob						= prefabPool.getInstance(spriteEffectPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		anim.show(bankSprite, atPos);
	}

	public void spawnMoneyball(Vector3 atPos) {
		GameObject gob						= prefabPool.getInstance(spriteEffectPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		anim.show(moneyballSprite, atPos);
	}

	public void spawnStuck(Vector3 atPos) {
		GameObject gob						= prefabPool.getInstance(spriteEffectPrefab);
		ScoreAnim3D anim					= gob.GetComponent<ScoreAnim3D>();

		anim.show(stuckSprite, atPos);
	}

	/// <summary>
	/// Leaves lastTime at 0, so the ten-second warning can only fire after the clock has first gone
	/// above 10.
	/// </summary>
	public void resetClock() {
		setTime(0f, false);
	}
}
