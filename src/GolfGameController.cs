/*
 * Runs one round of a timed golf game in Unity. It builds terrain around the current stage, spawns
 * and launches the ball, and reacts to the ball stopping, dropping into the hole or leaving play,
 * scoring strokes and advancing holes until the stage limit or the clock ends the round. Awake
 * binds the shared session, audio and delegates, and Start reads match rules, lays out terrain and
 * starts beginGame after one second. The shotStarted/shotEnded pair is shared shot state: fireBall
 * sets it, and ballStopped, ballEnteredHole, killBall or skipHole close it, which gates both shot
 * input and the timeout. confirmEndGame runs once per round, guarded by gameEnded, and a new round
 * waits for an interstitial ad callback before resetAndBegin.
 */
using System.Collections;
using UnityEngine;
using Firebase.Messaging;
using com.meltalia.sgframework;
using System.Collections.Generic;

/*
 * GolfGameController.cs
 * 
 * Main game controller
 */
public class GolfGameController : TimedGameController, IGameControllerDelegate, IAdDisplayDelegate, IGolfGameDelegate, IAudioPanelDelegate
{
	/// <summary>
	/// Set in Awake, so it points at the most recently woken controller.
	/// </summary>
	public static GolfGameController instance = null;
	/// <summary>
	/// The same object as GolfGameSession.ActiveGame; Awake creates a session only when none exists
	/// yet.
	/// </summary>
	public GolfGameSession game = null;

	public GolfShotMeter shotMeter;
	public ScoreSummaryView scoreSummaryView;
	public GolfPauseAlertDialog endGameDialog;
	public AlertDialog pauseGameDialog;

	public GolfAudioModel audioModel = null;
	public AudioPanel audioPanel;
	public GolfPregameTipView pregameView;
	public GolfTimerView golfTimerView;
	public GolfDifficultyView difficultyView;

	/// <summary>
	/// The new modifier hides an inherited member of the same name; setKillLimits reads this camera
	/// for the viewport corners.
	/// </summary>
	public new Camera gameCamera = null;
	public GolfTerrainSpawner terrainSpawner = null;

	public GolfClub golfClub = null;
	public GolfBall golfBall = null;

	public GameObject golfBallPrefab;

	/// <summary>
	/// On stage 0 this is the GolfTee's transform, and on later stages the ball spawn point of the
	/// previous terrain's GolfHoleTee (see updateGolfTee).
	/// </summary>
	public Transform currentTee = null;
	public GolfHole prevFlag = null;
	public GolfHole currentFlag = null;
	/// <summary>
	/// Null, like prevFlag, while the stage is 0.
	/// </summary>
	public GolfHoleTee currentHoleTee = null;

	/// <summary>
	/// Ball position at the last launch; killBall and skipHole respawn the ball here.
	/// </summary>
	public Vector3 lastFirePos = Vector3.zero;

	public GameObject skipHoleBtn;

	public int forceShape = -1;

	/// <summary>
	/// Seconds between the time's-up banner and confirmEndGame.
	/// </summary>
	public float gameEndDelay = 2.0f;
	/// <summary>
	/// Added once per bonus shown in scoreShot, so the final confirmEndGame waits for the bonus
	/// displays.
	/// </summary>
	public float bonusDelayStep = 1.333f;
	public float perfectBonusScale = 1.333f;

	/// <summary>
	/// Set in beginGame; appResumed unpauses only after this is true.
	/// </summary>
	public bool gameBegun = false;
	public bool gameEnded = false;

	public bool shotStarted = false;
	public bool shotEnded = false;

	/// <summary>
	/// World distance from the flag within which a stopped ball plays the groan.
	/// </summary>
	public float tooCloseGroanDist = 3f;

	/// <summary>
	/// Extra margin around the visible area: setKillLimits subtracts the min buffer from the
	/// lower-left corner and adds the max buffer to the upper-right.
	/// </summary>
	public Vector2 killBufferMin = Vector2.zero;
	public Vector2 killBufferMax = Vector2.zero;

	private int topScore = 0;
	private int topScoreToday = 0;
	/// <summary>
	/// Time scale applied while a pause or end dialog is open; every resume path sets it back to 1.
	/// </summary>
	public float timeScalePaused = 1f;

	//  -------------------------------------
	//  game setup and view display

	void Awake()
	{
		GolfGameController.instance = this;		// static reference to current instance for ease of access

		// Input reports a single touch at a time for the whole app.
		Input.multiTouchEnabled = false;

		if (GolfGameSession.ActiveGame == null) {
			GolfGameSession.ActiveGame = new GolfGameSession ();
		}

		game = GolfGameSession.ActiveGame;
		// The multiplayer flag is set before the defaults; Start's getGameParameters may then
		// overlay match rules on them.
		game.multiplayer = MultiplayerModel.IsMatchInProgress ();
		game.setDefaultParams ();
		game.resetScore ();

		AudioModel.loadSettings ();
		// This controller is the panel's delegate, so showing and hiding the panel pauses and
		// restarts input.
		audioPanel.init (this, true);

		// Both receive this controller as their delegate; beginGame later replaces golfBall with a
		// spawned ball and sets it there.
		golfClub.gameDelegate = this;
		golfBall.gameDelegate = this;

		terrainSpawner.init ();

		// prepareView needs game.roundTime, so it runs after the session is bound.
		prepareView ();
	}

	private void Start()
	{
		// Rules and stage seeds are set before setupTerrain, which passes the session to the
		// spawner.
		getGameParameters ();
		setupTerrain ();

		// Cloud span scales with the stage count, e.g. stageMax 9 gives 1800 units.
		CloudSpawner.instance.SpawnClouds (game.weatherSeed, game.stageMax * 200f);
		// The sky starts at the full-time position; Update moves it as timeNow drops.
		GradientSky.instance.setTime (timeMax, timeMax);
		BackgroundLayerSelector.instance.selectLayers(game.clutterSeed);
		updateGolfTee ();

		Vector3 terrainMin, terrainMax;
		// Stage 0 limits frame the camera on the first tee and flag.
		GolfTerrainSpawner.instance.getTerrainLimits(0, out terrainMin, out terrainMax);
		GolfCamera.instance.showHoleObjects (currentTee, currentFlag.transform, false, terrainMin, terrainMax);

		golfTimerView.warmup ();

		GolfBallSpawner.instance.init ();
		GolfBallSpawner.instance.warmup ();
		GolfFX.instance.warmup ();

		pregameView.gameObject.Activate ();
		pregameView.show ();

		// Input stays paused until beginGame calls inputStart after its one-second wait.
		inputPause (true);
		StartCoroutine (beginGame (1f));
	}

	void setupTerrain()
	{
		// Terrain is spawned for stages -1, 0 and 1, so one terrain on each side of the current
		// hole exists.
		terrainSpawner.spawnTerrain = true;
		terrainSpawner.spawnTerrainForStage(-1, game);

		GameObject prevTerrain = terrainSpawner.getTerrainObject(-1);
		// Stage -1 gets the after-hole state, tee raised and flag lowered; the null check covers a
		// spawner with no terrain there.
		if (prevTerrain != null) {
			prevTerrain.GetComponentInChildren<GolfHoleTee> ().raiseTee (false);
			prevTerrain.GetComponentInChildren<GolfHole> ().lowerFlag (false);
		}

		terrainSpawner.spawnTerrainForStage(0, game);
		terrainSpawner.spawnTerrainForStage(1, game);
	}

	void setKillLimits()
	{
		// The ball is null after confirmEndGame.
		if (golfBall == null) {
			return;
		}
		
		// Viewport corners (0,0) and (1,1) are mapped to world space; Min/Max order them even if
		// an axis flips. Example: view x -10..10, killBufferMin.x 2, killBufferMax.x 3 gives kill
		// limits x -12..13.
		Vector3 v0 = new Vector3(0, 0, gameCamera.transform.position.z);
		Vector3 v1 = new Vector3(1, 1, gameCamera.transform.position.z);

		Vector3 w0 = gameCamera.ViewportToWorldPoint(v0);
		Vector3 w1 = gameCamera.ViewportToWorldPoint(v1);

		golfBall.setKillLimits(Mathf.Min(w0.x, w1.x) - killBufferMin.x, Mathf.Min(w0.y, w1.y) - killBufferMin.y,
			Mathf.Max(w0.x, w1.x) + killBufferMax.x, Mathf.Max(w0.y, w1.y) + killBufferMax.y);
	}

	private void Update()
	{
		// The sky tint follows the remaining time only while the base class reports time flowing.
		if (timeFlowing) {
			updateTimer ();
			GradientSky.instance.setTime (timeNow, timeMax);
		}
	}

	public bool isShotInputActive()
	{
		// Shots are accepted only between shots, before the game ends, and with no end dialog
		// open.
		if (!isInputActive () || shotStarted || shotEnded || gameEnded || endGameDialog.gameObject.activeSelf) {
			return false;
		}

		return true;
	}

	// from TimedGameController
	protected override bool canTimeout()
	{
		// No timeout while a ball is in flight; it is allowed again once an end-of-shot callback
		// clears shotStarted or sets shotEnded.
		if (shotStarted && !shotEnded) {
			return false;
		}
		return true;
	}

	private void OnDisable()
	{
	}

	private bool updateLayoutDirection()
	{
		return false;
	}

	// from TimedGameController
	protected override void timeout()
	{
		// Input and timer stop and the club is dropped before the banner, so no shot can start
		// during the gameEndDelay wait.
		inputPause (true);
		timerPause ();

		golfClub.drop ();
		golfClub.aimDisabled = true;

		golfTimerView.spawnTimesUp (null);
		StartCoroutine (Anims.delay (gameEndDelay, delegate {
			// Code 0 maps to the Timeout reason in confirmEndGame.
			confirmEndGame(0);
		}));
	}

	// from TimedGameController
	protected override void appPaused()
	{
			// Once the score summary is up, backgrounding neither pauses nor opens the pause
			// dialog.
			if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy)
				return;

			base.appPaused ();

			audioModel.PauseMusic (false);

			inputPause (false);
			Time.timeScale = timeScalePaused;

			pauseGameDialog.gameObject.SetActive (true);
			pauseGameDialog.show (false);
	}

	// from TimedGameController
	protected override void appResumed()
	{
			if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy)
				return;

			// Both flags are cleared ahead of base.appResumed; input and timer restart through
			// requestUnpauseGame below, which also hides the pause dialog, and only after
			// gameBegun is set.
			timeResumeOnForeground = false;
			inputResumeOnForeground = false;

			base.appResumed ();

			audioModel.ResumeMusic (true);
			if (gameBegun) {
				requestUnpauseGame ();
			}

	}

	// from IAudioPanelDelegate
	public void audioPanelShown()
	{
		inputPause (false);
	}

	// from IAudioPanelDelegate
	public void audioPanelHidden()
	{
		inputStart ();
	}

	public void requestPauseGame(bool forced = false)
	{
		// forced skips the input check, letting a caller open the dialog while input is paused.
		if (!forced && !isInputActive ()) {
			return;
		}

		audioModel.Play (audioModel.buttonTapped);
		audioModel.PauseMusic (false);

		inputPause (false);
		timerPause ();
		Time.timeScale = timeScalePaused;

		pauseGameDialog.gameObject.SetActive (true);
		pauseGameDialog.show (true);
	}

	public void requestUnpauseGame()
	{
		inputStart ();
		timerStart ();

		audioModel.ResumeMusic (true);
		Time.timeScale = 1.0f;
		// Aim stays disabled after the dialog closes, as in cancelEndGame and skipHole.
		golfClub.aimDisabled = true;

		// The end dialog can be open under the pause dialog; both are closed.
		if (endGameDialog.gameObject.activeSelf) {
			endGameDialog.hide (true);
		}
		pauseGameDialog.hide (true);
	}

	//  -------------------------------------
	//  view preparation

	private void prepareView()
	{
		golfClub.audioModel = audioModel;

		// The HUD and clock are zeroed from the session defaults; Start sets the round time again
		// after reading match rules.
		golfTimerView.setStage(0, false, Vector3.zero, 0);
		golfTimerView.setScore(0, false, GameTimerView.ScoreDeltaStyle.Default);

		setRoundTime(game.roundTime);
		timerReset();

		shotMeter.reset();
	}

	//  -------------------------------------
	//  game constructor

	void resetAndBegin()
	{
		// Fresh round after an ad: score reset, seeds recomputed, spawner re-initialised and
		// terrain for stages -1..1 rebuilt before the tee and camera are updated.
		audioModel.StopMusic (false);

		game.resetScore ();
		game.computeStageSeeds ();
		terrainSpawner.init();
		setupTerrain ();
		updateGolfTee ();

		Vector3 terrainMin, terrainMax;
		GolfTerrainSpawner.instance.getTerrainLimits(game.stage, out terrainMin, out terrainMax);
		GolfCamera.instance.showHoleObjects (currentTee, currentFlag.transform, false, terrainMin, terrainMax);
		GolfBallSpawner.instance.init ();


		// No delay on a replay, unlike the one-second delay from Start.
		StartCoroutine (beginGame (0f));
	}

	private IEnumerator beginGame(float delay)
	{
		// Flags are reset before the wait, so gameBegun is already true during it.
		gameBegun = true;
		gameEnded = false;
		shotEnded = false;
		shotStarted = false;
		currentFlag.raiseFlag (false);

		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}

		audioModel.PlayMusic (audioModel.music, true);

		golfTimerView.setStage(game.stage, false, Vector3.zero, 0);
		timerReset();
		// The score is reset again here, after the delay.
		game.resetScore();
		golfTimerView.setScore (game.score, false, GameTimerView.ScoreDeltaStyle.Default);
		shotMeter.setStrokes (game.allStrokes, game.stageStrokes);

		// The difficulty banner appears only when difficulty is more than 0.05 from 0.5, e.g. 0.56
		// shows it and 0.53 does not.
		if (Mathf.Abs(game.difficulty - 0.5f) > 0.05f) {
			difficultyView.show (game.difficulty, true);
		}

		// A spawned ball replaces the current reference, then is placed on the tee.
		golfBall = GolfBallSpawner.instance.spawnBall (this, audioModel);

		golfBall.teleport (currentTee.position);

		// The hole effect gets stage+1, so stage 0 passes 1.
		GolfFX.instance.spawnHoleEffect (currentFlag.transform, game.stage+1);

		audioModel.Play(audioModel.ballReadyFirst, 0.3f);

		updateDistanceToHole ();

		Vector3 terrainMin, terrainMax;
		GolfTerrainSpawner.instance.getTerrainLimits(game.stage, out terrainMin, out terrainMax);
		GolfCamera.instance.showHoleObjects (currentTee, currentFlag.transform, false, terrainMin, terrainMax);


		// Input and timer start only after the ball and camera are in place.
		inputStart ();
		timerStart ();
	}

	// from IGolfGameDelegate
	public void clubPullStart()
	{
		pregameView.hide();
		audioModel.Play (audioModel.clubPull);
	}

	// from IGolfGameDelegate
	public void clubPullCancel()
	{
		audioModel.Play (audioModel.clubRelease);
	}

	// from IGolfGameDelegate
	public void clubAimUpdate(int degrees)
	{
		audioModel.Play (audioModel.clubAdjust);
	}

	// from IGolfGameDelegate
	public void clubAimLoosened()
	{
		audioModel.Play (audioModel.clubAimLoosened);
	}

	// from IGolfGameDelegate
	public void clubAimTightened()
	{
		audioModel.Play(audioModel.clubAimTightened);
	}

	// coroutine to simulate shots for monkey testing
	private IEnumerator MonkeyMode()
	{
        yield return null;
	}

	// simulate human striking a random ball
	private float about(float mean)
	{
		// Adds two uniform values in [0,1], so the result lies in [mean/2, 1.5·mean] and peaks at
		// mean; mean 2 gives 1..3.
		return mean / 2.0f * (1 + UnityEngine.Random.value + UnityEngine.Random.value);
	}

	private void strokeTheMonkey()
	{
		// Effective distance, with altitude counting a quarter: distance 40 and altitude 8 give d
		// = 42.
		float d = currentFlag.currentDistance + currentFlag.currentAltitude * 0.25f;

		// Ground shot with chance (60−d)/60 when the flag is under 4 units up; d 20 gives 2/3 and
		// a force near 0.3, but never below 0.02.
		if (UnityEngine.Random.value * 60 > d && currentFlag.currentAltitude < 4.0f) {
			float f = Mathf.Max (0.02f, about (0.015f * d));
			// currentDirection picks the sign of the x direction.
			float s = currentFlag.currentDirection == true ? 1.0f : -1.0f;

			fireBall (new Vector3 (s, 0.0f, 0.0f), f);
		} else {
			// Lofted shot: angle around altitude+50 degrees in radians, force from inverting range
			// = v²·sin(2a)/g. Altitude 0 and d 100 give a ≈ 0.87, sin(2a) ≈ 0.985 and force ≈
			// sqrt(0.437) ≈ 0.66 before jitter.
			float a = about((currentFlag.currentAltitude + 50) * Mathf.Deg2Rad);
			float g = Mathf.Sin (a * 2);
			float f = Mathf.Max (0.04f, about (Mathf.Sqrt(0.0043f * d / g)));
			float x = Mathf.Cos (a);
			float s = currentFlag.currentDirection == true ? 1.0f : -1.0f;
			float y = Mathf.Sin (a);
			fireBall (new Vector3 (x * s, y, 0.0f), f);
		}
	}

	// all launches go through here whether human or monkey
	//  returns true for ball-is-out-of-play
	public bool fireBall(Vector3 dir, float forcePct)
	{
		// Shot state is set first, so isShotInputActive rejects input until an end-of-shot
		// callback.
		shotStarted = true;
		shotEnded = false;
		lastFirePos = golfBall.mTransform.position;
		// Keeps the base class from resuming input on its own during the flight.
		inputAllowResume = false;

		// Limits come from the camera at launch time.
		setKillLimits ();

		// The stroke is counted before launch, so the meter already shows it during the flight.
		game.addStroke(1);
		shotMeter.setStrokes (game.allStrokes, game.stageStrokes);
		shotMeter.setSpin (golfBall);

		// The sound index scales with force: 5 clips at 0.5 force play index 2.
		audioModel.Play (audioModel.ballShot, Mathf.FloorToInt(audioModel.ballShot.Length*forcePct));

		golfBall.launch (dir, forcePct);

		currentFlag.hideDistance (true);

		// Returns false on every path.
		return false;
	}

	// called by GolfBall via IGolfGameDelegate
	public bool ballAudioActive(GolfBall ball)
	{
		// Ball sounds play only while a shot is in flight.
		return shotStarted;
	}

	// called by GolfBall via IGolfGameDelegate
	public void ballCollided(GolfBall ball, Vector3 moveDelta)
	{
	}

	// called by GolfBall via IGolfGameDelegate
	public void ballBounced(GolfBall ball, int size)
	{
	}

	// called by GolfBall via IGolfGameDelegate
	public void ballStopped(GolfBall ball)
	{
		// Only the first stop per shot is handled; later ones just stop the spin and refresh the
		// distance.
		if (!shotEnded) {
			shotStarted = false;
			shotEnded = true;
			inputStart ();

			// With time left, shotEnded is reopened for the next shot; when time is out it stays
			// true, which blocks shot input.
			if (timeNow > 0) {
				shotEnded = false;
				GolfFX.instance.spawnReadyEffect (ball.mTransform);
				audioModel.Play (audioModel.ballReady);
			}

			// Example: with tooCloseGroanDist 3, a ball resting 2.5 units from the flag plays the
			// groan.
			if ((ball.mTransform.position - currentFlag.transform.position).magnitude <= tooCloseGroanDist) {
				audioModel.Play (audioModel.tooCloseGroan);
			}
		}

		shotMeter.stopSpin ();
		updateDistanceToHole ();
	}

	// called by GolfBall via IGolfGameDelegate
	public void ballEnteredHole(GolfBall ball)
	{
		// Scores once per shot, even if the hole callback repeats.
		if (!shotEnded) {
			shotStarted = false;
			shotEnded = true;

			shotMeter.stopSpin ();
			StartCoroutine (scoreShot ());
		}
	}

	//  -------------------------------------
	//  scoring

	private IEnumerator scoreShot()
	{
		// Sums bonusDelayStep for each bonus shown so the final end waits for them.
		float totalBonusDelay = 0;

		currentFlag.hideDistance (false);

		// Positive means the stage's stroke count earned a bonus; the sound index is
		// stageStrokes−1, so one stroke plays the first clip.
		if (game.scoreStageStrokes () > 0) {
			golfTimerView.setScoreWithShotBonus (game.score, golfBall.mTransform.position, game.stageStrokes, true);
			audioModel.Play (audioModel.scoreBonuses, (game.stageStrokes - 1));

			totalBonusDelay += bonusDelayStep;
		}

		// Hole in one; the streak bonus needs a streak above 1, and its display and sound index
		// use streak−2, so a streak of 2 uses entry 0.
		if (game.stageStrokes <= 1) {
			audioModel.Play (audioModel.ballInHoleOne);
			if (game.streak > 1) {
				GolfFX.instance.spawnBombEffect (currentFlag.transform.position);
				game.scoreStreak ();
				// A streak reaching stageMax gets the larger perfect display.
				if (game.streak >= game.stageMax) {
					golfTimerView.setScoreWithShotBonus (game.score, golfBall.mTransform.position, 0, true, perfectBonusScale);
				} else {
					golfTimerView.setScoreWithShotBonus (game.score, golfBall.mTransform.position, game.streak - 2, false);
				}
				audioModel.Play (audioModel.scoreStreaks, (game.streak - 2), bonusDelayStep);

				totalBonusDelay += bonusDelayStep;
			}

			golfBall.enableDrums (true);
		} else {
			audioModel.Play (audioModel.ballInHole);
			// Any hole that took more than one stroke breaks the streak.
			game.resetStreak ();
		}

		game.scoreStageDone ();
		golfTimerView.setScore (game.score, true, golfBall.mTransform.position, GameTimerView.ScoreDeltaStyle.FlyToScore3D);

		// The stage advances before the checks below, so with stageMax 9 the ninth hole leaves
		// stage at 9 and ends the game with code 3.
		game.nextStage ();
		shotMeter.setStrokes (game.allStrokes, game.stageStrokes);

		if (timeNow <= 0.0f) {
			// defer till time timeout anim
			inputStart ();
		} else if (game.stage >= game.stageMax) {
			if (totalBonusDelay > 0) {
				yield return new WaitForSeconds (totalBonusDelay);
			}
			confirmEndGame (3);
		} else {
			yield return advanceHole (false);
		}
	}

	public void confirmSkipHole()
	{
		// Entry point for the skip choice in the end dialog.
		StartCoroutine (skipHole ());
	}

	private IEnumerator skipHole()
	{
		// A ball still in flight is discarded and a new one placed at the last launch point.
		if (shotStarted) {
			shotStarted = false;
			shotEnded = true;

			shotMeter.stopSpin ();

			golfBall.deactivate ();
			golfBall = GolfBallSpawner.instance.spawnBall (this, audioModel);
			golfBall.mTransform.position = lastFirePos;
		}

		// The end dialog had set the paused time scale.
		Time.timeScale = 1.0f;

		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic (true);

		endGameDialog.hide (true);
		golfClub.aimDisabled = true;

		currentFlag.hideDistance (false);

		// A skip breaks the streak and adds no stage score.
		game.resetStreak ();

		game.nextStage ();
		shotMeter.setStrokes (game.allStrokes, game.stageStrokes);

		// Same ordering as scoreShot: stage advanced first, then time-out, last hole, or next
		// hole. The dialog paused the clock, so it restarts for the pending timeout to fire.
		if (timeNow <= 0.0f) {
			timerStart ();
			inputStart ();
		} else if (game.stage >= game.stageMax) {
			confirmEndGame (3);
		} else {
			timerStart ();
			
			// true teleports the ball to the new tee, since it was never holed.
			yield return advanceHole (true);
		}
	}

	private IEnumerator advanceHole(bool moveBall)
	{
		// Reads the already advanced game.stage: the tee becomes the previous terrain's hole tee
		// and the flag the new stage's.
		updateGolfTee ();

		if (moveBall == false) {
			// A scored hole waits 1.5 s before the tee rises; a skip starts at once.
			yield return new WaitForSeconds (1.5f);
		}

		// currentHoleTee is null only at stage 0 (see updateGolfTee).
		if (currentHoleTee != null) {
			if (moveBall == true) {
				golfBall.teleport (currentHoleTee.ballSpawnTransform.position);
			}
			currentHoleTee.raiseTee (true);
			prevFlag.lowerFlag (true);
			currentFlag.raiseFlag (false);

			updateDistanceToHole ();

			audioModel.Play(audioModel.lowerFlag);
			audioModel.Play(audioModel.raiseTee);

			yield return new WaitForSeconds (1.0f);

			Vector3 terrainMin, terrainMax;
			GolfTerrainSpawner.instance.getTerrainLimits (game.stage, out terrainMin, out terrainMax);
			GolfCamera.instance.showHoleObjects (currentHoleTee.transform, currentFlag.transform, true, terrainMin, terrainMax);

			if (game.streak > 0) {
				audioModel.Play (audioModel.levelTransitionStreak);
			} else {
				audioModel.Play (audioModel.levelTransition);
			}
		} else {
			GolfCamera.instance.showHole (game.stage, true);
			currentFlag.raiseFlag (false);
			golfBall.teleport (currentTee.position);
		}

		// Timing for a scored hole: 1.5 + 1.0 + 0.5 = 3.0 s until input returns, then 0.667 s more
		// before the hole effect.
		yield return new WaitForSeconds (0.5f);

		setKillLimits ();

		// Clearing shotEnded here reopens shot input that scoring had blocked.
		shotEnded = false;
		inputStart ();

		yield return new WaitForSeconds (0.667f);

		GolfFX.instance.spawnHoleEffect (currentFlag.transform, game.stage+1);

		audioModel.Play(audioModel.ballReadyFirst);
	}

	public void killBall(GolfBall ball, bool nearGround)
	{
		shotStarted = false;
		shotEnded = true;

		// A ball that ended left of its launch point goes back to the tee, otherwise to the launch
		// point; fired at x 5 and lost at x −3 means back to the tee.
		bool teeOff = ball.mTransform.position.x < lastFirePos.x;
		// The out-of-play effect shows only away from the ground, facing right for a tee-off.
		if (!nearGround) {
			GolfFX.instance.spawnForeEffect(ball.mTransform.position, teeOff ? Vector3.right : Vector3.left);
		}

		shotMeter.stopSpin ();

		// The lost ball is deactivated and a fresh one spawned, as in skipHole.
		ball.deactivate ();
		golfBall = GolfBallSpawner.instance.spawnBall (this, audioModel);
		if (teeOff) {
			golfBall.mTransform.position = currentTee.position;
		} else {
			golfBall.mTransform.position = lastFirePos;
		}

		audioModel.Play (audioModel.outOfBounds);
		audioModel.Play (audioModel.ballReadyFirst, 0.3f);

		setKillLimits ();
		updateDistanceToHole ();

		// Shot input returns at once, without the delay advanceHole uses.
		shotEnded = false;
		inputStart();
	}

	//  -------------------------------------

	void updateGolfTee()
	{
		GameObject prevStage;
		GameObject curStage;

		// After stage 0 the ball starts from the previous terrain's hole tee; on stage 0 it starts
		// from the current terrain's GolfTee and there is no previous flag.
		if (game.stage > 0) {
			prevStage = terrainSpawner.getTerrainObject (game.stage - 1);
			currentHoleTee = prevStage.GetComponentInChildren<GolfHoleTee> ();
			prevFlag = prevStage.GetComponentInChildren<GolfHole> ();
			currentTee = currentHoleTee.ballSpawnTransform;

			curStage = terrainSpawner.getTerrainObject (game.stage);
			currentFlag = curStage.GetComponentInChildren<GolfHole> ();
		} else {
			curStage = terrainSpawner.getTerrainObject (game.stage);
			currentFlag = curStage.GetComponentInChildren<GolfHole> ();
			GolfTee tee = curStage.GetComponentInChildren<GolfTee> ();
			currentTee = tee.transform;
			currentHoleTee = null;
			prevFlag = null;
		}
	}

	void updateDistanceToHole()
	{
		// Skipped when the ball is gone, e.g. after confirmEndGame.
		if (golfBall != null && currentFlag != null) {
			currentFlag.setDistance (golfBall.mTransform.position);
			currentFlag.showDistance (true);
		}
	}

	//  -------------------------------------
	//  confirm ending the game

	public void requestEndGame()
	{
		// Ignored while input is paused, such as with another dialog open.
		if (!isInputActive ()) {
			return;
		}

		audioModel.Play (audioModel.buttonTapped);
		audioModel.PauseMusic (false);
		Time.timeScale = timeScalePaused;

		inputPause (false);
		timerPause ();

		// No skip on the last hole: with stageMax 9, stages 8 and up get 0 skips and stages 0–7
		// get 1.
		if (game.stage >= (game.stageMax - 1)) {
			endGameDialog.setSkips (0);
		} else {
			endGameDialog.setSkips (1);
		}

		endGameDialog.show (false);
	}

	public void cancelEndGame()
	{
		// Mirrors requestUnpauseGame, with a tap sound and only the end dialog to close.
		inputStart ();
		timerStart ();
		Time.timeScale = 1.0f;

		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic (true);
		endGameDialog.hide(true);
		golfClub.aimDisabled = true;
	}
		
	private int recordHiScore()
	{
		// The all-time best is compared against the rounded score, e.g. 123.6 becomes 124.
		topScore = PlayerPrefs.GetInt ("GOLF_TopScoreAllTime", 0);

		int score = Mathf.RoundToInt (game.score);
		if (topScore < score) {
			topScore = score;
			PlayerPrefs.SetInt ("GOLF_TopScoreAllTime", score);
		}

		System.DateTime now = System.DateTime.Now;
		// The -1 defaults never match a real date, so the first run starts today's best at 0; day
		// and year are written only with a new daily best.
		int day = PlayerPrefs.GetInt ("GOLF_TopScoreTodayDay", -1);
		int year = PlayerPrefs.GetInt ("GOLF_TopScoreTodayYear", -1);
		if (now.DayOfYear != day || now.Year != year) {
			topScoreToday = 0;
		} else {
			topScoreToday = PlayerPrefs.GetInt ("GOLF_TopScoreToday");
		}
		if (topScoreToday < score) {
			topScoreToday = score;
			PlayerPrefs.SetInt ("GOLF_TopScoreToday", topScoreToday);
			PlayerPrefs.SetInt ("GOLF_TopScoreTodayDay", now.DayOfYear);
			PlayerPrefs.SetInt ("GOLF_TopScoreTodayYear", now.Year);
		}

		// Returns the all-time best; today's best is left in topScoreToday.
		return topScore;
	}

	public void confirmEndGame(int reasonCode = -1)
	{
		// Both the timeout and the last hole can call this; only the first call runs.
		if (gameEnded) {
			return;
		}
		gameEnded = true;
		Time.timeScale = 1.0f;

		inputPause (true);
		timerPause ();

		if (endGameDialog.gameObject.activeInHierarchy) {
			endGameDialog.hide (true);
		}

		// The ball is hidden and dropped, so later ball and distance updates see null.
		if (golfBall != null) {
			golfBall.gameObject.Deactivate ();
			golfBall = null;
		}

		// The game-done bonus is added before the summary reads the score.
		game.scoreGameDone ();
		golfTimerView.setScore (game.score, true, GameTimerView.ScoreDeltaStyle.Default);

		GameSession.EndGameReason endReason;
		// 0 is timeout, 1 no moves, 2 manual, 3 complete; any other code, including the default
		// -1, is Unknown with the manual sound.
		switch (reasonCode) {
			case 0:
				audioModel.Play (audioModel.gameDoneTimeout);
				endReason = GameSession.EndGameReason.Timeout;
				break;
			case 1:
				audioModel.Play (audioModel.gameDoneNoMoves);
				endReason = GameSession.EndGameReason.NoMoves;
				break;
			case 2:
				audioModel.Play (audioModel.gameDoneManual);
				endReason = GameSession.EndGameReason.Manual;
				break;
			case 3:
				audioModel.Play (audioModel.gameDoneComplete);
				endReason = GameSession.EndGameReason.Complete;
				break;
			default:
				audioModel.Play (audioModel.gameDoneManual);
				endReason = GameSession.EndGameReason.Unknown;
				break;
		}

		audioModel.PauseMusic (true);

		// The leftover-time bonus is shown, flying from the timer, only when positive.
		if (game.scoreBonusTime(timeNow, timeMax) > 0) {
			golfTimerView.setScore (game.score, true, golfTimerView.timer.transform.position);
		}

		scoreSummaryView.gameObject.SetActive(true);
		// Arguments evaluate left to right, so recordHiScore updates topScoreToday before it is
		// passed.
		scoreSummaryView.show(this, endReason,
			Mathf.RoundToInt(game.score), Mathf.RoundToInt(game.scoreFromTime), game.stage, recordHiScore(), topScoreToday);

		// Logs the multiplayer flag and the rounded score.
		Analytics.track ("game Done", "multiplayer", game.multiplayer ? 1 : 0, "score",  Mathf.RoundToInt(game.score));
	}

	public void saveGame()
	{
		audioModel.StopMusic (false);

		// The session is stored as the active base GameSession.
		GameSession.ActiveGame = game;

		Color bgColor = ColorController.instance.getColor (ColorController.Element.Background1);
		// In a match, the rounded score is reported behind a blocker instead of loading the home
		// scene.
		if (MultiplayerModel.IsMatchInProgress ()) {
			TransitionView.ShowBlocker (bgColor, delegate() {
				MultiplayerModel.ReportScore (Mathf.RoundToInt(game.score));
			});
		} else {
			TransitionView.LoadScene (true, AppModel.HomeScene, bgColor);
		}
	}

	public void startNewGame()
	{
		// The restart happens only when the ad calls back through adHidden or adFailed.
		Ads.Instance.showInterstitial (this);
	}

	public void exitGame()
	{
		Color bgColor = ColorController.instance.getColor (ColorController.Element.Background1);
		TransitionView.LoadScene (true, AppModel.HomeScene, bgColor);
	}

	//  -------------------------------------
	//  get game parameters

	void getGameParameters()
	{
		if (MultiplayerModel.IsMatchInProgress ()) {
			Dictionary<string, string> rule = MultiplayerModel.GetMatchRules ();
			// Match rules override the defaults only inside a match with a non-null rule set.
			if (rule != null) {
				float roundTime = Tools.getFloat ("RoundTime", rule);
				float scoreStageClear = Tools.getFloat ("ScoreStageClear", rule);
				float scoreStroke1 = Tools.getFloat ("ScoreStroke1", rule);
				float scoreStroke2 = Tools.getFloat ("ScoreStroke2", rule);
				float scoreStroke3 = Tools.getFloat ("ScoreStroke3", rule);
				float scoreStroke4 = Tools.getFloat ("ScoreStroke4", rule);
				float scoreStroke5 = Tools.getFloat ("ScoreStroke5", rule);
				float scoreStroke6 = Tools.getFloat ("ScoreStroke6", rule);
				float scoreStroke7 = Tools.getFloat ("ScoreStroke7", rule);
				float scoreBonusTime = Tools.getFloat ("ScoreBonusTime", rule);
				float scoreStreak = Tools.getFloat ("ScoreStreak", rule);
				float scoreGameDone = Tools.getFloat ("ScoreGameDone", rule);
				int stageMax = Tools.getInt ("StageMax", rule);
				int strokeMax = Tools.getInt ("StrokeMax", rule);
				int ballMax = Tools.getInt ("BallMax", rule);
				int skillzDifficulty = Tools.getInt ("skillz_difficulty", rule);
				int difficultyOverride = Tools.getInt ("CourseDifficulty", rule);

				game.addParams (roundTime, scoreBonusTime, scoreStreak, scoreGameDone, scoreStageClear,
								scoreStroke1, scoreStroke2, scoreStroke3, scoreStroke4, scoreStroke5, scoreStroke6, scoreStroke7,
								stageMax, strokeMax, ballMax, skillzDifficulty, difficultyOverride);
			}
		}

		// Seeds are computed and the timer set on every path, since rules may have changed the
		// round time.
		game.computeStageSeeds ();
		setRoundTime (game.roundTime);
	}

	//  -------------------------------------
	//  interstitial ad delegates

	// from IAdDisplayDelegate
	public void adShown()
	{
		// Music, input and timer stop for the ad; beginGame, reached through resetAndBegin, starts
		// them again.
		audioModel.PauseMusic (false);
		inputPause (true);
		timerPause ();
	}

	// from IAdDisplayDelegate
	public void adHidden()
	{
		// Closing the ad starts a fresh round.
		resetAndBegin ();
	}

	// from IAdDisplayDelegate
	public void adFailed()
	{
		// A failed ad still starts a round, so the game doesn't wait on it.
		resetAndBegin ();
	}
}
