/*
 * Runs a football passing mini-game as a state machine. Awake builds a fresh session with default
 * parameters and a zeroed score. Start takes the field singleton, attaches a drag/drop input
 * controller that sends drags to the quarterback, resets every actor and enters play selection.
 * Update moves PlaySelect to PreSnap to Playing after fixed durations. Playing is left when a ball
 * callback (caught, dropped or intercepted) calls completePlay, and after the post-play duration
 * the loop goes back to play selection. The session's down and scrimmage data, mirrored by a local
 * float yard, drive the field lines, the aimer position and the camera.
 */
using UnityEngine;


public class FootballGameController : MonoBehaviour, IDragDropGameController, IFootballGameDelegate {
	// Class setup
	public static FootballGameController instance;
	private DragDropInputController inputController;

	// view
	public ScoreboardFootball scoreboard;

	public FootballGameSession game;

	// message state
	public float stateTimePlaySelect = 1.0f;
	public float stateTimePresnap = 1.0f;
	public float stateTimePostplayMiss = 1.0f;
	public float stateTimePostplayHit = 2.0f;
	/// <summary>
	/// Playing has no duration check in Update; it waits for a ball callback.
	/// </summary>
	public enum State : int {
		PlaySelect = 0,
		PreSnap = 1,
		Playing = 2,
		PostPlayHit = 3,
		PostPlayMiss = 4
	}

	public FootballQB activeAimer;
	public FootballReceiver[] activeRunners;
	public FootballDefender[] activeDefenders;
	public Football activeBall;
	public FootballCamera throwCam;

	public Vector3 startPosition;

	private FootballField field;
	public State state;
	/// <summary>
	/// Seconds since the last setState, which zeroes it; Update adds to it from the Player time
	/// channel.
	/// </summary>
	public float stateTime;
	/// <summary>
	/// Yard position from 0 to 100 held as a float next to the session's integer line; advanceField
	/// clamps it and resetField sets it from game.lineOfScrim.
	/// </summary>
	public float lineOfScrimmage;

	private void Awake() {
		instance = this;

		game = new FootballGameSession();
		game.setDefaultParams();

		game.resetScore();
	}

	// Use this for initialization
	private void Start() {
		field = FootballField.instance;

		// setup basics
		prepareGame();

		// start game
		resetGame();

		// show stuff
		selectPlay();
	}

	private void prepareGame() {
		prepareInput();
	}

	// sets delegates and gestures
	private void prepareInput() {
		// The input component is added at runtime, and its delegate calls come back through
		// canDrag, startDrag, updateDrag and stopDrag below.
		inputController = (DragDropInputController)gameObject.AddComponent(typeof(DragDropInputController));
		inputController.setDelegate(this);
	}

	// reset field, state, scoreboard
	private void resetGame() {
		activeBall.setDelegate(this);
		activeBall.reset(startPosition, activeAimer.mTransform.parent);

		activeAimer.setDelegate(this);
		activeAimer.reset();
		activeAimer.moveToStart(startPosition);
		activeAimer.pickupBall(activeBall);

		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].setDelegate(this);
			activeRunners[i].reset();
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].setDelegate(this);
			activeDefenders[i].reset();
		}

		scoreboard.resetClock();
		// The camera snaps back to the origin without animation; resetField then moves it to the
		// session's line.
		throwCam.advanceField(Vector3.zero, false);
		
		// game.reset must run before resetField, which reads game.lineOfScrim and game.lineToMake.
		game.reset();
		resetField(game.lineOfScrim, false);
	}
	
	/// <summary>
	/// Always returns true; shows the enum name on the scoreboard and restarts the state clock.
	/// </summary>
	public bool setState(State newState) {
		scoreboard.setState(newState.ToString());
		state = newState;
		stateTime = 0.0f;
		return true;
	}

	// Update is called once per frame
	private void Update() {
		if(Input.GetKeyDown(KeyCode.Space)) {
			Debug.Break();
		}

		// update statemachine
		switch(state) {
			case State.PlaySelect:
				// Checks run before stateTime is advanced, so with stateTimePlaySelect at 1.0 the
				// move to PreSnap happens on the first frame after a full second has built up.
				if(stateTime >= stateTimePlaySelect) {
					beginPresnap();
				}
				break;
			case State.PreSnap:
				if(stateTime >= stateTimePresnap) {
					beginPlay();
				}
				break;
			case State.PostPlayHit:
				if(stateTime >= stateTimePostplayHit) {
					selectPlay();
				}
				break;
			case State.PostPlayMiss:
				if(stateTime >= stateTimePostplayMiss) {
					selectPlay();
				}
				break;
		}

		stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
		scoreboard.setTime(0.0f, stateTime);
	}

	private void selectPlay() {
		setState(State.PlaySelect);

		// Read before the aimer is reset, so receivers and defenders line up where resetField or
		// advanceField last put the aimer.
		Vector3 snapPos = activeAimer.mTransform.position;
		activeAimer.reset();
		activeAimer.pickupBall(activeBall);

		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].setLineOfScrimmage(snapPos, true);
			FootballRoute.RouteID route = FootballRoute.instance.randomRoute();
			// True for even indices, so runners 0 and 2 get true while 1 and 3 get false.
			activeRunners[i].setRoute(route, (i & 1) == 0);
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].setLineOfScrimmage(snapPos, true);
			activeDefenders[i].setRole(FootballDefender.Role.CoverZone, (i & 1) == 0);
		}

		scoreboard.setYardMarker(game.down, game.lineOfScrim, game.lineToMake);
	}

	private void beginPresnap() {
		setState(State.PreSnap);
		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].moveToRouteStart();
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].moveToCoverageStart();
		}
	}

	private void beginPlay() {
		setState(State.Playing);
		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].startRoute();
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].startCoverage();
		}

		// wait for hit or miss
	}

	private void completePlay(bool hit) {
		if(hit) {
			setState(State.PostPlayHit);
		} else {
			setState(State.PostPlayMiss);
		}
	}

	// Drag event delegate
	public bool canDrag() {
		// Dragging is only possible during Playing and when the aimer allows it.
		return state == State.Playing && activeAimer.canDrag();
	}

	// Tap event delegate
	public bool canTap() {
		return canDrag();
	}


	public bool isDragInputActive() {
		return true;
	}

	public bool allowInputResume() {
		return false;
	}

	public bool startDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D) {
		// canDrag is checked again here, and short-circuiting means dragStart is not called when
		// it fails.
		return canDrag() && activeAimer.dragStart(dragPos2D);
	}

	public bool updateDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D) {
		return activeAimer.dragUpdate(dragPos2D);
	}

	public void stopDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D) {
		activeAimer.dragEnd(dragPos2D);
	}


	// FootballGameDelegate

	public void ballThrown(Football ball, FootballQB throwBy) {

	}
	public void ballCaught(Football ball, FootballReceiver wr) {
		// Yards gained is the new clamped yard minus the old one: a line at 40 and a catch at yard
		// 55 gives 15.
		float yardsGained = advanceField(wr.mTransform.position);
		game.scoreCompletion(yardsGained);
		scoreboard.setScore(game.score, true, wr.mTransform.position);

		// lineOfScrimmage is clamped to 100, so reaching this branch means the catch was at the
		// end zone.
		if(lineOfScrimmage >= 100) {
			// end zone, TD
			game.scoreTD();
			scoreboard.setScore(game.score, true, wr.mTransform.position);
			StartCoroutine(Anims.delay(1.0f, () => {
				game.resetField();
				resetField(game.lineOfScrim, true);
			}));
		} else if(game.setLineOfScrimmage(Mathf.FloorToInt(lineOfScrimmage)) == false) {
			game.nextDown();
			if(game.down > 4) {
				// reset everything there is no hope
				game.resetField();
				resetField(game.lineOfScrim, true);
			}
		}

		// The last argument is true only on first down.
		field.setLines(game.lineOfScrim, game.lineToMake, true, game.down == 1);

		setHappyOffense();
		// The play counts as a hit only while game.down is at most 4 after the updates above.
		completePlay(game.down <= 4);
	}

	public void ballDropped(Football ball) {
		// ball dropped
		game.nextDown();
		if(game.down > 4) {
			// reset everything there is no hope
			game.resetField();
			resetField(game.lineOfScrim, true);
		}

		scoreboard.showIncomplete(ball.mTransform.position);
		setHappyDefense();
		completePlay(false);
	}

	public void ballIntercepted(Football ball, FootballDefender def) {
		// ball intercepted
		game.scoreINT();
		scoreboard.setScore(game.score, true, def.mTransform.position);

		scoreboard.showInterception(def.mTransform.position);
		game.resetField();
		resetField(game.lineOfScrim, true);

		setHappyDefense();
		completePlay(false);
	}

	private void setHappyOffense() {
		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].setState(FootballReceiver.State.Celebrating);
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].setState(FootballDefender.State.Complaining);
		}
	}

	private void setHappyDefense() {
		for(int i = 0; i < activeRunners.Length; ++i) {
			activeRunners[i].setState(FootballReceiver.State.Complaining);
		}

		for(int i = 0; i < activeDefenders.Length; ++i) {
			activeDefenders[i].setState(FootballDefender.State.Celebrating);
		}
	}

	/// <summary>
	/// Sets the float yard, the aimer and the camera to a whole yard; the field lines are drawn
	/// without animation.
	/// </summary>
	private void resetField(int toYard, bool animated) {
		lineOfScrimmage = toYard;
		field.setLines(game.lineOfScrim, game.lineToMake, false, false);

		Vector3 pos = activeAimer.mTransform.position;
		// Only z changes, since the field maps yards onto the z axis.
		pos.z = field.getPosForYard(lineOfScrimmage);

		activeAimer.setLineOfScrimmage(pos);
		throwCam.advanceField(pos, animated);
	}

	private float advanceField(Vector3 newPos) {
		float thisYard = lineOfScrimmage;
		lineOfScrimmage = Mathf.Clamp(field.getYardForPos(newPos), 0.0f, 100.0f);
		Vector3 pos = activeAimer.mTransform.position;
		pos.z = field.getPosForYard(lineOfScrimmage);
		activeAimer.setLineOfScrimmage(pos);
		throwCam.advanceField(pos, true);

		return lineOfScrimmage - thisYard;
	}

	public void requestEndGame() {
		newGame();
	}

	public void confirmEndGame(GameSession.EndGameReason reason) {

	}

	public void newGame() {
		resetGame();
		selectPlay();
	}

	/// <summary>
	/// In a multiplayer match the rounded score is reported behind a black blocker; otherwise a
	/// local game restarts.
	/// </summary>
	public void saveGame() {
		if(MultiplayerModel.IsMatchInProgress()) {
			TransitionView.ShowBlocker(Colors.black(), () => {
				MultiplayerModel.ReportScore(Mathf.RoundToInt(game.score));
			});
		} else {
			newGame();
		}
	}

	public void exitGame() {
		TransitionView.LoadScene(true, AppModel.HomeScene, null);
	}
}
