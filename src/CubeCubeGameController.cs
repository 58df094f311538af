using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TMPro;
using UnityEngine.UI;


/// <summary>
/// Scene controller for the block puzzle; one instance is reachable through the static field, which
/// Awake overwrites on each load.
/// </summary>
public class CubeCubeGameController : TimedGameController, IGameControllerDelegate, IInstructionViewDelegate, IAdDisplayDelegate, IDragGameDelegate, IAudioPanelDelegate {
	// Class setup
	public static CubeCubeGameController instance;
	public int forceShape = -1;

	// Game setup
	public CubeCubeGameSession game;
	public bool layoutTall = true;
	public int gridRows = 10;
	public int gridCols = 10;
	public float cubeW = 45.0f;
	public float cubeH = 45.0f;
	public float gameEndDelay = 2.0f;
	// layout
	public float gridWidthPct = 95.0f;
	public float gridHeightPct = 95.0f;
	public float gridWidthPctWide = 95.0f;
	public float gridHeightPctWide = 22.0f;
	public float fitCubeStackCount = 10;

	// Game UI
	public InstructionsView helpView;
	public ScoreSummaryView scoreSummaryView;
	public PauseAlertDialog endGameDialog;
	public PauseAlertDialog pauseGameDialog;
	public bool showInstructions = true;

	private CubeCubeSolver solver;

	// Game audio
	public CubeCubeAudioModel audioModel;
	public AudioPanel audioPanel;

	// Game Grid
	public GameGrid gameGrid;
	private DraggableShape heldShape;
	public float blockW;
	public float blockH;
	public GridLayoutGroup gridLayout;
	public Vector2 cubeSize;
	public Vector2 cubeSpacing;
	public Transform inPlayPanel;

	// Game state
	public bool gameBegun;
	public bool gameEnded;
	private int shapesPlaced;
	private int topScore; // stored in PlayerPrefs
	private int topScoreToday;

	public int timeoutMax = 5;
	public int timeoutRemain = 5;



	// Initialization
	private void Awake() {
		// Set before anything else so other views can reach this controller during their own
		// Awake/Start.
		instance = this;
		// Single touch only, so two fingers cannot pick up two shapes; heldShape tracks just one.
		Input.multiTouchEnabled = false;

		// Initialize the playscene game session
		if(null == CubeCubeGameSession.ActiveGame) {
			// Reuse a session left by an earlier scene if one exists; a fresh one is made only
			// when none is active.
			CubeCubeGameSession.ActiveGame = new CubeCubeGameSession();
		}

		game = CubeCubeGameSession.ActiveGame;
		game.multiplayer = MultiplayerModel.IsMatchInProgress();
		game.setDefaultParams();

		AudioModel.loadSettings();
		audioPanel.init(this, true);

		solver = new CubeCubeSolver();
		solver.setupGrid(gameGrid);

		// start the game
		// initial layout -- default now computed after orientation changes
		prepareView();
	}

	private void Start() {
		// Match rules are read here, after every Awake has run, so multiplayer overrides apply
		// before the grid is built.
		getGameParameters(); // call in Start to make sure AppModel has been initialized in Awake already
		setupGameGrid();

		// Block size depends on the grid's RectTransform, so it must be computed after setupGrid
		// and before shapes are spawned with cubeSize.
		computeBlockSize();
		ShapeSpawnerView.instance.warmup();
		timerView.warmup(); // make sure the sphere is seated in centered

		// callbacks for device monitoring
		DeviceMonitor.onResolutionChanged += resolutionChanged;
		DeviceMonitor.onOrientationChanged += orientationChanged;

		if(showInstructions) {
			viewHelp(true);
		} else {
			hideHelp(false);
			// Input stays locked through the one-second lead-in; beginGame unlocks it.
			inputPause(true);
			StartCoroutine(beginGame(1.0f));
		}
	}

	private void setupGameGrid() {
		gameGrid.setupGrid(gridCols, gridRows, game);
	}

	private void Update() {
		// TimedGameController
		if(timeFlowing) {
			updateTimer();
		}
	}

	// Handle display size and rotation changes
	private void OnDisable() {
		// Unsubscribe from the static events, otherwise they keep a reference to this destroyed
		// controller after a scene change.
		DeviceMonitor.onResolutionChanged -= resolutionChanged;
		DeviceMonitor.onOrientationChanged -= orientationChanged;
	}


	private bool updateLayoutDirection() {
		return false;
	}

	// keep grid blocks in scale
	private void resolutionChanged(Vector2 resolution) {
		updateLayoutDirection();
		computeBlockSize();
	}

	private void orientationChanged(DeviceOrientation orientation) {}



	// the available time, counts down when resume is allowed
	private void consumeTimeout() {
		// time counts down if allowed to resume, and time is flowing
		// setTimeout uses the remaining value, so the display needs to be updated even when time is frozen,
		// such as when pausing the timer to resume via the pause dialog
		// setTimeout can handle unset values (-1) using the game description text, and show the countdown otherwise
		if(timeFlowing) {
			// If there's no time, player will be forced to play out the current shape or end the game.
			if(timeoutRemain == 0) {
				// With no pauses left the timer cannot be frozen; the dialogs are told so below.
				allowTimePause = false;
			} else {
				allowTimePause = true;
				// A negative count means unlimited pauses and is never decremented.
				if(timeoutRemain > 0) {
					timeoutRemain -= 1;
				}
				timerView.setStage(timeoutRemain);
			}
		}
		// update pause dialog on every call
		endGameDialog.setTimeouts(timeoutRemain, allowTimePause);
		// Runs even when time is frozen, so both dialogs always show the current count and whether
		// pausing is allowed.
		pauseGameDialog.setTimeouts(timeoutRemain, allowTimePause);
	}

	protected override void timeout() {
		consumeTimeout();
		inputPause(true);
		timerPause();

		// Return any shape still being dragged to the spawner so it cannot be dropped onto the
		// grid after time ran out.
		if(null != heldShape) {
			ShapeSpawnerView.instance.dropShape(heldShape);
			heldShape.drop(true);
			heldShape = null;
		}

		timerView.spawnTimesUp();
		audioModel.Play(audioModel.timesUp);
		endGameDialog.hide(true);

		if(audioPanel.gameObject.activeInHierarchy) {
			audioPanel.hide();
		}

		// The delay lets the times-up effect play; confirmEndGame ignores a repeat call if the
		// game already ended.
		StartCoroutine(Anims.delay(gameEndDelay, () => {
			confirmEndGame(0);
		}));
	}

	// Coroutine when app is paused
	protected override void appPaused() {
		// Help or score summary already hold the game paused, so backgrounding must not consume a
		// pause or open the pause dialog.
		if((null!=helpView && helpView.gameObject.activeInHierarchy) || (null!=scoreSummaryView && scoreSummaryView.gameObject.activeInHierarchy)) {
			return;
		}

		consumeTimeout();
		base.appPaused();

		audioModel.PauseMusic();

		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(false);
	}

	// Coroutine when app is paused
	protected override void appResumed() {
		if((null!=helpView && helpView.gameObject.activeInHierarchy) || (null!=scoreSummaryView && scoreSummaryView.gameObject.activeInHierarchy)) {
			return;
		}

		// Stay paused on return; the player resumes through the pause dialog.
		timeResumeOnForeground = false;
		inputResumeOnForeground = false;
		base.appResumed();

		// We're just listening to the current session here; don't change state.

		audioModel.ResumeMusic();
	}


	// IAudioPanelDelegate
	public void audioPanelShown() {
		inputPause(false);
	}
	public void audioPanelHidden() {
		inputStart();
	}



	// ui - pause requested, or started from the game
	public void requestPauseGame() {
		// Ignored while input is locked, so a pause cannot be stacked on a dialog, timeout or game
		// end.
		if(!isInputActive()) { return; }

		audioModel.Play(audioModel.buttonTapped);
		audioModel.PauseMusic();

		consumeTimeout();
		inputPause(true);
		conditionalTimerPause();

		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(true);
	}



	// ui - unpaused, or restarted from the game
	public void requestUnpauseGame() {
		// start, maintaing remaining time until the count down resumes, if allowed
		inputStart();
		timerStart();

		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic();

		if(endGameDialog.gameObject.activeInHierarchy) {
			endGameDialog.hide(false);
		}
		if(audioPanel.gameObject.activeInHierarchy) {
			audioPanel.hide();
		}
		pauseGameDialog.hide(true);
	}



	// layout menu and screen
	private void computeBlockSize() {
		Rect container = this.GetComponent<RectTransform>().rect;

		// GameObject
		float w = Screen.width;
		float h = Screen.height;
		if(gameGrid.gameObject.transform is RectTransform) {
			RectTransform rt = (RectTransform)gameGrid.gameObject.transform;
			Rect r = rt.rect;
			if(layoutTall) {
				// Percentages are clamped to 0..1, so a value over 100 cannot make the grid larger
				// than its rect.
				h = Mathf.Clamp01(gridHeightPct / 100) * r.height;
				w = Mathf.Clamp01(gridWidthPct / 100) * r.width;
			} else {
				h = Mathf.Clamp01(gridHeightPctWide / 100) * r.height;
				w = Mathf.Clamp01(gridWidthPctWide / 100) * r.width;
			}
			
			float fitWidth = Mathf.Clamp01(gridWidthPct / 100) * container.width;
			// Cube size comes from the container width, then is capped by the grid's smaller side;
			// e.g. width 450 at 95% over 10 cubes gives 42.75, and a 400 by 380 grid caps it at
			// Floor(38) = 38.
			cubeW = cubeH = fitWidth / fitCubeStackCount;
			float maxCubeSize = Mathf.Min(w, h) / fitCubeStackCount;
			if(cubeW > maxCubeSize) {
				cubeW = cubeH = Mathf.Floor(maxCubeSize);
			}
			cubeSize = new Vector2(cubeW, cubeH);
			float spacing = 2.5f;
			cubeSpacing = new Vector2(spacing, spacing);

			gridLayout.cellSize = cubeSize;
			gridLayout.spacing = cubeSpacing;

			// The grid needs the same size and spacing as the layout so getGridPos maps drop
			// positions to the right cells.
			gameGrid.setGridSize(cubeSize, cubeSpacing);
		}
	}

	private void prepareView() {
		if(helpView != null) {
			helpView.gameObject.SetActive(false);
		}

		gameGrid.audioModel = audioModel;
		ShapeSpawnerView.instance.audioModel = audioModel;

		// for the moment, just mod the existing gui
		timerView.setStage(-1);
		timerView.setScore(0.0f);
		setRoundTime(game.roundTime);
		timerReset();
	}

	private void resetAndBegin() {
		// return to the grid
		audioModel.StopMusic();
		// The grid is rebuilt before shapes are cleared so the solver sees an empty board when the
		// new set spawns.
		setupGameGrid();

		// and the game progresses
		ShapeSpawnerView.instance.clearShapes();
		StartCoroutine(beginGame(0.0f));
	}

	private IEnumerator beginGame(float delay) {
		gameBegun = true;
		gameEnded = false;
		shapesPlaced = 0;

		// Pauses are restored before the delay so the count is correct if the game is paused
		// during the wait.
		timeoutRemain = timeoutMax;
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		audioModel.PlayMusic(audioModel.music, true, true); // loop, continue from last time used
		timerView.setStage(timeoutRemain);
		timerReset();

		game.resetScore();
		timerView.setScore(game.score);
		ShapeSpawnerView.instance.setCellSize(cubeSize, cubeSpacing);
		ShapeSpawnerView.instance.spawnShapes(this, 0);

		inputStart();
		timerStart();
	}




	// [Shape delegation]

	public bool pickupShape(DraggableShape shape, bool forced = false) {
		// allow only one shape at a time
		if(!isInputActive()) { return false; }

		heldShape = shape;
		// show the shape is active above the grid
		shape.pickup(inPlayPanel);
		audioModel.Play(audioModel.shapePickup);
		return true;
	}

	public void dragShape(DraggableShape shape) {
		// in case drag ends up picking up a shape that can't be dragged (because of a timeout)
		if(!isInputActive()) {
			shape.drop(true);
			return;
		}

		// update its own position unless timed out and input disabled; update any associated logic
		shape.drag();
	}

	public void dropShape(DraggableShape shape, bool onlyToParent = false) {
		// always release the shape
		if(heldShape == shape) {
			heldShape = null;
		}

		// The slot is computed before the check, and the same position is passed to placement so
		// the two cannot differ.
		Vector2 shapePos = gameGrid.getGridPos(shape);

		// Check for shape placement
		if(gameGrid.canPlaceShape(shape, shapePos)) {
			shapesPlaced += 1;
			audioModel.Play(audioModel.shapePlaced);
			shape.place(gameGrid, shapePos, false, 0f, () => {
				// place its cubes, then check for filled lines
				float fillColor = gameGrid.placeShape(shape, shapePos, inPlayPanel);
				timerView.setScore(game.score, true, shape.transform.position);
				// fills counts lines cleared by this shape; 0 breaks the streak.
				int fills = gameGrid.checkFills(fillColor);
				if(fills > 0) {
					if(fills > 1) {
						timerView.setScoreWithBonus(game.score, fills - 1, true, 1.0f);
						// Bonus sound index starts at 0 for a double clear, so fills - 2 is 0 for
						// two lines and 1 for three.
						audioModel.Play(audioModel.scoreBonuses, fills - 2);
					} else {
						timerView.setScore(game.score, true, shape.transform.position);
					}

					// Boost on new streaks
					if(game.streak > 1) {
						game.scoreStreak();
						timerView.setScoreWithBonus(game.score, game.streak - 2, false, 1.0f); // 1 = streak, 2 = 2max, 3 = 3max, ...
						audioModel.Play(audioModel.scoreStreaks, game.streak - 2);
					}
				} else {
					game.resetStreak();
				}

				// remove the shape panel from inPlayPanel and the spawner panel
				ShapeSpawnerView.instance.placeShape(shape);

				// update the solver states
				updateBlocksMoved();

				// unlock the shape so it can fall after the animations above
				shape.deactivate();
			});
		} else {
			// return it to its spot in the spawner panel
			audioModel.Play(audioModel.shapeDropped, shape.cells);
			ShapeSpawnerView.instance.dropShape(shape);
			shape.drop(true);
		}
	}

	public bool tapShape(DraggableShape shape) {
		return false;
	}



	// ui - viewing help
	public void hideHelp(bool animated) {
		if(null == helpView) {
			return;
		}

		helpView.gameObject.SetActive(false);
	}
	public void viewHelp(bool forced = false) {
		// Unless forced, help opens only while input is active and spends one pause like the pause
		// button.
		if(null == helpView || (!isInputActive() && !forced)) { return; }
		if(!forced) {
			consumeTimeout();
		}
		inputPause(true);
		timerPause();

		LoadingScreenView.Hide();

		int seenInstructions = PlayerPrefs.GetInt("FTUE_seen_cubecube", 0);
		// The view count is stored so getGameParameters shows instructions only while it is zero.
		PlayerPrefs.SetInt("FTUE_seen_cubecube", seenInstructions + 1);
		showInstructions = false;

		helpView.showInstructions(this);
	}

	public void instructionsDone() {
		if(!gameBegun) {
			StartCoroutine(beginGame(0.0f));
		} else {
			inputStart();
			timerStart();
		}
	}



	// specifics
	private void updateBlocksMoved() {
		updateSolver();
	}

	// Spawn new shapes, and check for game end
	private void updateSolver(bool skipAutoSolve = false) {
		// may be from a saved game
		// term: no shapes? spawn new ones
		if(ShapeSpawnerView.instance.shapes.Count < 1) {
			// An empty tray means every shape was placed; refill it, then run the check again so
			// the new set is tested for any legal move.
			ShapeSpawnerView.instance.spawnShapes(this, game.stage);
			updateBlocksMoved();
			return;
		}

		// use solver
		if(solver.checkGameComplete()) {
			inputPause(true);
			timerPause();

			if(null != heldShape) {
				ShapeSpawnerView.instance.dropShape(heldShape);
				heldShape.drop(true);
				heldShape = null;
			}

			timerView.spawnOutOfMoves();
			audioModel.Play(audioModel.cantPlace);
			StartCoroutine(Anims.delay(gameEndDelay, () => {
				confirmEndGame(1);
			}));
		} // solve-able
	}



	// UI ViewEndGameInterface
	// View control
	public void requestEndGame() {
		if(!isInputActive()) { return; }

		audioModel.Play(audioModel.buttonTapped);
		audioModel.PauseMusic();

		consumeTimeout();
		inputPause(true);
		conditionalTimerPause();
		
		endGameDialog.gameObject.SetActive(true);
		endGameDialog.show(true);
	}

	public void cancelEndGame() {
		// start, maintaing remaining time until the count down resumes, if allowed
		inputStart();
		timerStart();

		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic();

		endGameDialog.hide(true);
		if(audioPanel.gameObject.activeInHierarchy) {
			audioPanel.hide();
		}
	}

	// Game over: Record scores and show scoring panel
	private int recordHiScore() {
		topScore = PlayerPrefs.GetInt("HIGHSCORE_cubecube", 0);
		// Scores are floats in the session; the stored best is the rounded value.
		int finalScore = Mathf.RoundToInt(game.score);
		if(topScore < finalScore) {
			topScore = finalScore;
			PlayerPrefs.SetInt("HIGHSCORE_cubecube", finalScore);
		}
		
		DateTime now = DateTime.Now;
		int lastDay = PlayerPrefs.GetInt("CUBECUBE_TopScoreTodayDay", -1);
		int lastYear = PlayerPrefs.GetInt("CUBECUBE_TopScoreTodayYear", -1);
		// Day and year are both compared, so a day number that repeats in a new year still resets
		// the daily best.
		if(now.DayOfYear != lastDay || now.Year != lastYear) {
			// reset daily score
			topScoreToday = 0;
		} else {
			// check previous best
			topScoreToday = PlayerPrefs.GetInt("CUBECUBE_TopScoreToday");
		}

		// record score for today
		if(topScoreToday < finalScore) {
			topScoreToday = finalScore;
			PlayerPrefs.SetInt("CUBECUBE_TopScoreToday", topScoreToday);
			PlayerPrefs.SetInt("CUBECUBE_TopScoreTodayDay", now.DayOfYear);
			PlayerPrefs.SetInt("CUBECUBE_TopScoreTodayYear", now.Year);
		}

		return topScore;
	}

	// delegate: end the game
	public void confirmEndGame(int reasonCode = -1) {
		// begin this once
		if(gameEnded) { return; }
		gameEnded = true;

		// ensure this is locked, whether forced or not
		inputPause(true);
		timerPause();

		// clean up ui, if interrupted
		if(audioPanel.gameObject.activeInHierarchy) {
			audioPanel.hide();
		}
		if(endGameDialog.gameObject.activeInHierarchy) {
			endGameDialog.hide(true);
		}

		// compute filled cube streak and stage bonuses and point values
		game.scoreStagesClear();
		timerView.setScore(game.score, true);

		GameSession.EndGameReason reason;
		switch(reasonCode) {
			case 0:
				audioModel.Play(audioModel.gameDoneTimeout);
				reason = GameSession.EndGameReason.Timeout;
				break;
			case 1:
				audioModel.Play(audioModel.gameDoneNoMoves);
				reason = GameSession.EndGameReason.NoMoves;
				break;
			case 2:
				audioModel.Play(audioModel.gameDoneManual);
				reason = GameSession.EndGameReason.Manual;
				break;
			case 3:
				audioModel.Play(audioModel.gameDoneComplete);
				reason = GameSession.EndGameReason.Complete;
				break;
			default:
				audioModel.Play(audioModel.gameDoneManual);
				reason = GameSession.EndGameReason.Unknown;
				break;
		}

		audioModel.PauseMusic(true);

		scoreSummaryView.gameObject.SetActive(true);
		// recordHiScore runs inside this call and sets topScoreToday, so the argument list order
		// matters: that field is read after it.
		scoreSummaryView.show(this, reason, Mathf.RoundToInt(game.score), Mathf.RoundToInt(game.scoreFromStages), game.stage, recordHiScore(), topScoreToday);

		Analytics.track("game Done", "multiplayer", (game.multiplayer ? 1 : 0), "score", Mathf.RoundToInt(game.score));
	}

	// delegate: show ad and restart a new game (also do this after backgrounding)
	public void saveGame() {
		audioModel.StopMusic();
		// The session is handed on so the next scene can read the finished score.
		GameSession.ActiveGame = game;
		if(MultiplayerModel.IsMatchInProgress()) {
			TransitionView.ShowBlocker(Colors.black(), () => {
				MultiplayerModel.ReportScore(Mathf.RoundToInt(game.score));
			});
		} else {
			TransitionView.LoadScene(true, AppModel.HomeScene, Colors.black());
		}
	}

	// IAdDisplayDelegate
	public void startNewGame() {
		// in case of skip, ad is already dismissed and provides failed status to ensure a new game will start
		Ads.Instance.showInterstitial(this);
	}

	public void exitGame() {
		TransitionView.LoadScene(true, AppModel.HomeScene, Colors.black());
	}



	// GameSession
	private void getGameParameters() {
		// in multiplayer mode, these may be overridden
		if(MultiplayerModel.IsMatchInProgress()) {
			Dictionary<string, string> rules = MultiplayerModel.GetMatchRules();
			if(null != rules) {
				// -1 marks a rule not present; addParams receives the whole set for every value.
				float roundTime = Tools.getFloat("RoundTime", rules, -1.0f);
				
				float scorePlaceCube = Tools.getFloat("ScorePlaceCube", rules, -1.0f);
				float scoreClearRow = Tools.getFloat("ScoreClearRow", rules, -1.0f);
				float scoreClearRowCombo = Tools.getFloat("ScoreClearRowCombo", rules, -1.0f);
				float scoreClearRowStreak = Tools.getFloat("ScoreClearRowStreak", rules, -1.0f);
				float scoreGameDone = Tools.getFloat("ScoreGameDone", rules, -1.0f);
				float scoreStageClear = Tools.getFloat("ScoreStageClear", rules, -1.0f);
				
				int timeoutMax = Tools.getInt("TimeoutMax", rules, -1);
				
				game.addParams(roundTime, scorePlaceCube, scoreClearRow, 
					scoreClearRowCombo, scoreClearRowStreak, 
					scoreGameDone, scoreStageClear, 
					timeoutMax
				);
			}
		}

		// Local copy used by beginGame to refill timeoutRemain each round.
		timeoutMax = game.timeoutMax;

		setRoundTime(game.roundTime);

		// preferences
		int seenInstructions = PlayerPrefs.GetInt("FTUE_seen_cubecube", 0);
		showInstructions = seenInstructions <= 0;
	}

	// IAdDisplayDelegate 

	// Ad started: mute the game screen game effects and music
	public void adShown() {
		audioModel.PauseMusic();
		inputPause(true);
		timerPause();
	}

	// the ad finished or skipped before time expired
	public void adHidden() {
		// Shown, skipped or failed ad all lead to a fresh round.
		resetAndBegin();
	}

	public void adFailed() {
		// ad wasn't there, so call the logic to advance
		resetAndBegin();
	}
}
