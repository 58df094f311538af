/*
 * Runs one timed basketball round: it sets up the court, spawns balls and baskets, steers drag
 * input into shots, scores them and ends the game on timeout or when balls run out. Start reads
 * match rules, builds the layout and input, then resets and begins the first shot. Each frame,
 * Update advances a small state machine (PreShot, Aiming, ShotActive, PostGame) that opens input
 * after a short delay and ticks the inherited timer. The ball reports shots, hits, scores, losses
 * and stuck states back through the delegate methods, which update the session, scoreboard, audio
 * and camera. Both end paths share the gameEndStarted and gameEnded flags, so the summary,
 * high-score save and analytics event run once.
 */
using System.Collections.Generic;
using UnityEngine;
using Tether;
using Sirenix.OdinInspector;

public class BasketballGameController : TimedGameController, IGameControllerDelegate, IDragDropGameController, IBasketballGameDelegate
{
	/// <summary>
	/// Set in Awake; holds the last controller to wake.
	/// </summary>
	public static BasketballGameController instance;

	/// <summary>
	/// PreShot waits stateTimePreShot before aiming opens; Aiming and ShotActive tick the timer;
	/// PostGame does nothing per frame.
	/// </summary>
	public enum State
	{
		PreShot,
		Aiming,
		ShotActive,
		PostGame
	}

	private DragDropInputController inputController;
	public ScoreboardBasketball scoreboard;
	public BasketballCamera gameCamera;
	public ObstacleLayoutModel layoutModel;
	public BasketballAudioModel audioModel;
	public PauseAlertDialog endGameDialog;
	public PauseAlertDialog pauseGameDialog;
	public BasketballScoreSummaryView scoreSummaryView;
	public BasketballHopper hopper;
	public BasketballPregameView pregameTips;

	// INSPECTOR
	public int activeCatalog = 0;

	[HideInInspector] public BasketballGameSession game;

	[Header("Game Balls")]
	public GameObject ballPrefab;
	[HideInInspector] public Basketball activeBall;

	[HideInInspector] public ObstacleParent activeBasket;

	// When a ball is destroyed balls are stored here for later reuse
	private PrefabPool prefabPool;


	// MANAGEMENT
	public Color transitionColor = Colors.white();

	/// <summary>
	/// Only setState writes this, and it also zeroes stateTime.
	/// </summary>
	public State state;
	/// <summary>
	/// Seconds in the current state, counted on the Player time channel, so it freezes while
	/// pauseLevel holds that channel.
	/// </summary>
	public float stateTime;
	[Header ("State management")]
	public float stateTimeSetupTarget = 1f;
	public float stateTimePreShot = 0.2f;
	/// <summary>
	/// Delay after a ball drops through a net before the next basket spawns.
	/// </summary>
	public float timeToNextShot = 0.45f;
	/// <summary>
	/// Where a respawned ball is placed; beginNextShot sets it to the ball's position at the start
	/// of each shot, so a lost ball returns to where that shot began.
	/// </summary>
	private Vector3 startPosition = Vector3.zero;

	/// <summary>
	/// Stays false until the first drag starts; Update reads it each frame.
	/// </summary>
	private bool gotFirstInput = false;

	public bool gameBegun = false;	
	public bool gameEnded = false;
	public bool gameEndStarted = false;
	private int topScore = 0;
	private int topScoreToday = 0;

	public bool showNets = false;
	/// <summary>
	/// Points that one made basket must add for the crowd to cheer.
	/// </summary>
	public float scoreToCheer = 7;

	public float gameEndDelay = 2f;

	#region Unity methods

	void Awake ()
	{
		// Later Awake calls replace this reference.
		instance = this;

		prefabPool = new PrefabPool (transform);
		AudioModel.loadSettings ();

		game = new BasketballGameSession();
		game.setDefaultParams();
		// Copies the default round length into the timer; getGameParameters sets it again in
		// Start.
		timeMax = game.roundTime;
	}

	void Start()
	{
		// Must run before prepareGame, because match rules may change activeCatalog, which
		// layoutModel.init reads.
		getGameParameters();
		prepareGame();
		resetAndBegin();
	}

	#endregion

	#region Game handling

	private void prepareGame()
	{
		prepareInput();

		layoutModel.init(activeCatalog);

		// Create a bunch of balls so we have lots
		prefabPool.warmup( ballPrefab, 2 );
	}

	private void prepareInput()
	{
		// Input is added at runtime and reports drags back through the IDragDropGameController
		// methods below.
		inputController = (DragDropInputController)gameObject.AddComponent( typeof( DragDropInputController ) );
		inputController.setDelegate(this);
	}

	private float lastHitSoundTime = 0f;
	public float minTimeToPlayHitSound = 0.1f;

	/// <summary>
	/// Used both at scene start and for a new game from the summary view; resetGame spawns the
	/// first ball before beginNextShot reads its position.
	/// </summary>
	private void resetAndBegin()
	{
		audioModel.StopMusic(false);
		audioModel.PlayMusic(audioModel.music, true, true);
		resetGame();
		StartCoroutine (Anim.delay (0.5f, delegate() {
			scoreboard.spawnQuarterTimer(0);
		}));
		gotFirstInput = false;
		pregameTips.gameObject.Activate();
		pregameTips.show();
		beginNextShot();
	}

	private void resetGame()
	{
		gameEndStarted = false;
		gameEnded = false;
		gameBegun = false;

		// The first ball of a round therefore spawns at the origin.
		startPosition= Vector3.zero;

		lastHitSoundTime = 0;

		game.reset();
		timerReset();
		unpauseLevel();

		layoutModel.reset();

		// Takes one ball from the session's stock, so the hopper count already excludes the ball
		// in play.
		spawnBall();

		scoreboard.setScore( 0, false, Vector3.zero );
		scoreboard.resetClock();
		
		gameCamera.frameCourt();
	}

	/// <summary>
	/// Starts a shot at a new basket after a score; resetShot is the variant that keeps the current
	/// basket after a lost ball.
	/// </summary>
	private void beginNextShot()
	{
		// A ball that lands once the end has started leaves the game in PostGame.
		if (gameEndStarted) return;
		setState(State.PreShot);
		// Multipliers collected from bonus triggers last only until the next shot setup.
		game.resetMultiplier();

		gameBegun = true;
		// A scored ball stays where it landed, so the next shot starts from there.
		startPosition = activeBall.mTransform.position;

		spawnBasket();

		bool isMoney = activeBall != null && activeBall.isMoney;
		game.scoreStage (isMoney);
		scoreboard.setColor(layoutModel.getStripeColor());

		// Show floating labels for these events
		if ( game.stage == 1 ) {
			Color c = layoutModel.getStripeColorStart();
			Vector2 labelPos = layoutModel.getStripePosStart();
			scoreboard.spawnStageIndicator( 1, c, labelPos );
		}
		else if ( game.stage > 0 && game.stage % game.shotsPerStage == 0 )
		{
			Color c = layoutModel.getStripeColor();
			Vector2 labelPos = layoutModel.getCurrentPos();
			scoreboard.spawnStageIndicator( 1 + game.stage / game.shotsPerStage, c, labelPos );
			scoreboard.spawnStageScoreIndicator( game.score, c, labelPos );
			
			if ( game.stage > game.shotsPerStage )
			{
				audioModel.Play(audioModel.crowdCheer);
			}
			
			audioModel.Play(audioModel.scoreBonuses);
		}

		gameCamera.trackBall(activeBall);
		gameCamera.trackBasket(activeBasket.transform);
		gameCamera.frameTargets();

		hopper.show (game.ballsRemain, game.moneyballsRemain);
	}

	/// <summary>
	/// Puts a respawned ball back in front of the same basket; the basket is reset but not
	/// replaced, and the stage does not advance.
	/// </summary>
	private void resetShot()
	{
		if (gameEndStarted) return;
		setState( State.PreShot );
		game.resetMultiplier();

		activeBasket.reset();

		gameCamera.trackBall(activeBall);
		gameCamera.trackBasket(activeBasket.transform);
		gameCamera.frameTargets();

		hopper.show (game.ballsRemain, game.moneyballsRemain);
	}

	private void beginShotReady()
	{
		setState(State.Aiming);
		inputStart();
		timerStart();
	}

	/// <summary>
	/// Takes regular balls first and money balls only when regular ones are gone. Returns false
	/// when both counts are zero, which callers treat as out of moves. The ball object is fetched
	/// from the pool once and reused for every later spawn.
	/// </summary>
	private bool spawnBall()
	{
		bool spawnMoneyBall = false;
		if (game.ballsRemain > 0) {
			game.ballsRemain--;
		} else if (game.moneyballsRemain > 0) {
			game.moneyballsRemain--;
			spawnMoneyBall = true;
			// Places the money-ball label one unit above the start, centred on x = 0.
			Vector3 ballPos = startPosition + Vector3.up;
			ballPos.x = 0;
			// Little hack to make text show behind hopper
			StartCoroutine(Anim.delay (0.3f, delegate() {
				scoreboard.spawnMoneyball( ballPos );
			}));
		} else {
			return false;
		}

		if ( activeBall == null ) 
		{
			GameObject ballObj = prefabPool.getInstance( ballPrefab );
			activeBall = ballObj.GetComponent<Basketball>();
			activeBall.setDelegate(this);
		}

		if ( activeBall != null ) {
			activeBall.mTransform.position = startPosition;

			activeBall.setMoneyball(spawnMoneyBall);
			activeBall.setReady();
			activeBall.reset();
		}
		return true;
	}

	public bool setState( State newState )
	{
		state = newState;
		stateTime = 0.0f;
		
		return true;
	}

	void Update ()
	{
		float lastTime = timeNow;

		// Until the first drag, timeBuffer is refreshed every frame to one frame's delta plus
		// 0.01.
		if(!gotFirstInput){
			timeBuffer = Time.deltaTime + 0.01f;
		}

		switch (state)
		{
			case State.PreShot:
			{
				// Keep it a state for at least X time so the player can't shoot too fast
				if ( stateTime >= stateTimePreShot )
				{
					beginShotReady();
				}
				break;
			}
			case State.Aiming:
			{
				
				updateTimer();
				break;
			}
			case State.ShotActive:
			{
				updateTimer();
				break;
			}
			case State.PostGame:
			{
				break;
			}
		}
		
		stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
		scoreboard.setTime( timeNow );

		showTimerWarnings(lastTime);
	}

	/// <summary>
	/// Shows a quarter marker when the whole-second count crosses 90, 60 or 30 in one frame. For
	/// example, lastTime 91.01 (floor 91) to timeNow 90.99 (floor 90) spawns marker 1. At most one
	/// marker fires per frame.
	/// </summary>
	private void showTimerWarnings(float lastTime)
	{
		int passed = Mathf.FloorToInt(lastTime);
		int now = Mathf.FloorToInt(timeNow);

		if (passed > 90 && now <= 90) {
			scoreboard.spawnQuarterTimer(1);
		} else if (passed > 60 && now <= 60) {
			scoreboard.spawnQuarterTimer(2);
		} else if (passed > 30 && now <= 30) {
			scoreboard.spawnQuarterTimer(3);
		}
	}

	private void clearBaskets()
	{
		layoutModel.reset();
	}

	private void spawnBasket()
	{
		layoutModel.spawnNextObstable( activeBall.mTransform.position );
		activeBasket = (ObstacleParent)layoutModel.getLastItem();
		activeBasket.reset();
	}

	#endregion

	#region IDragDropGameController interface

	/// <summary>
	/// Drags are accepted only while aiming, with input active and a ball that permits dragging;
	/// taps use the same test.
	/// </summary>
	public bool canDrag()
	{

		return isInputActive() && state == State.Aiming && activeBall.canDrag();
	}

	public bool canTap()
	{
		return canDrag();
	}

	public bool isDragInputActive()
	{
		return true;
	}

	/// <summary>
	/// Returns false, so this game does not let the base class resume input on its own.
	/// </summary>
	public override bool allowInputResume()
    {
	    return false;
    }

	public bool startDrag( GameObject obj, Vector3 dragPos, Vector2 dragPos2D )
	{
		if ( !canDrag() )
		{
			return false;
		}

		// Marks the first real input, which stops the per-frame timeBuffer refresh in Update.
		gotFirstInput = true;

		if (pregameTips.gameObject.activeSelf)
		{
			pregameTips.hide();
		}

		audioModel.Play(audioModel.aimStart, game.streak);

		return activeBall.dragStart(dragPos2D);
	}

	public bool updateDrag( GameObject obj, Vector3 dragPos, Vector2 dragPos2D )
	{
		if ( !canDrag() )
		{
			return false;
		}
		
		return activeBall.dragUpdate(dragPos2D);
	}

	/// <summary>
	/// Not gated by canDrag, so a drag that began while allowed is always finished on the ball.
	/// </summary>
	public void stopDrag( GameObject obj, Vector3 dragPos, Vector2 dragPos2D )
	{
		activeBall.dragEnd(dragPos2D);
	}
	
	#endregion

	#region Scoring and Shooting

	/// <summary>
	/// Called by the ball on release; the shot is recorded and the state moves to ShotActive, where
	/// the timer keeps running.
	/// </summary>
	public void ballShot(Basketball ball)
	{
		game.recordShotTaken(ball.isMoney);
		setState(State.ShotActive);

		audioModel.Play(audioModel.aimRelease, game.streak);
		if (game.streak > 1 || ball.onFire) {
			audioModel.Play(audioModel.onFireShoot);
		}
	}

	public void ballHitRim(Basketball ball, GameObject off)	
	{ 
		audioModel.Play(audioModel.ballHitRim, game.streak);
		audioModel.triggerImpact(audioModel.impactOnRim);
	}

	/// <summary>
	/// Obstacle, boundary and backboard hits share lastHitSoundTime, so only one of their sounds
	/// plays per minTimeToPlayHitSound window. With 0.1, hits at 1.00, 1.05 and 1.12 seconds play
	/// at 1.00 and 1.12 only. Rim hits are not limited.
	/// </summary>
	public void ballHitObstacle(Basketball ball, GameObject off)
	{ 
		float currentTime = Time.timeSinceLevelLoad;
		if (currentTime - lastHitSoundTime > minTimeToPlayHitSound) {
			lastHitSoundTime = currentTime;
			audioModel.Play(audioModel.ballHitObstacle, game.streak);
			audioModel.triggerImpact(audioModel.impactOnObstacle);
		}
	}

	public void ballHitBoundary(Basketball ball, GameObject off)
	{ 
		float currentTime = Time.timeSinceLevelLoad;
		if (currentTime - lastHitSoundTime > minTimeToPlayHitSound) {
			lastHitSoundTime = currentTime;
			audioModel.Play(audioModel.ballHitBoundary, game.streak);
			audioModel.triggerImpact(audioModel.impactOnBoundary);
		}
	}

	public void ballHitBackboard(Basketball ball, GameObject off)
	{ 
		float currentTime = Time.timeSinceLevelLoad;
		if (currentTime - lastHitSoundTime > minTimeToPlayHitSound) {
			lastHitSoundTime = currentTime;
			audioModel.Play(audioModel.ballHitBackboard, game.streak);
			audioModel.triggerImpact(audioModel.impactOnBackboard);
		}
	}
	
	/// <summary>
	/// A basket without rim contact scores as a bank when the ball banked or bounced at least once,
	/// and as a swish otherwise; any rim hit scores as a normal shot.
	/// </summary>
	public void ballScored(Basketball ball, BasketballNet net)
	{
		float oldScore = game.score;

		// They scored
		if ( ball.activeShotRimHits <= 0 )
		{
			int numBanks = ball.activeShotBanks + ball.activeShotBounces;
			if ( numBanks > 0 )
			{
				game.scoreBankShot(ball.isMoney, numBanks);
				scoreboard.spawnBank( ball.mTransform.position );
				audioModel.Play(audioModel.ballHitNet, game.streak);
			} else {
				game.scoreSwish(ball.isMoney);
				scoreboard.spawnSwish( ball.mTransform.position );
				audioModel.Play(audioModel.ballHitSwish, game.streak);
			}
			audioModel.triggerImpact(audioModel.impactOnSwish);
		}
		else
		{
			game.scoreShot(ball.isMoney);
			audioModel.Play(audioModel.ballHitNet, game.streak);
			audioModel.triggerImpact(audioModel.impactOnScore);
		}
		scoreboard.setScore( game.score, true, ball.mTransform.position );

		// Cheers when this basket added at least scoreToCheer, or when it lands after the end has
		// started with the clock at zero.
		if ((game.score - oldScore >= scoreToCheer) || ((gameEndStarted) && (timeNow <= 0))){
			audioModel.Play(audioModel.crowdCheer);
		}

		// Extra effect for new streak
		if ( game.streak >= 2 ) {
			ball.setOnFire();
			audioModel.Play(audioModel.onFireStarted);
		}

		Vector2 velocity = ball.mRB.velocity;

		// With a net, the ball is held in it for timeToNextShot before the next basket; without
		// one, the next shot begins at once.
		if ( net != null )
		{
			ball.setInNet();
			net.animateScore( ball.mTransform.position, velocity );
			
			// Wait then exit this scoring state
			StartCoroutine( Anim.delay( timeToNextShot, delegate() 
			{
				activeBasket.gameObject.Deactivate();
				// We need to reset balls, goals, etc
				ball.setReady();
				beginNextShot();
			} ));
		}
		else
		{
			ball.setReady();
			activeBasket.gameObject.Deactivate();
			beginNextShot();
		}
	}

	/// <summary>
	/// A lost ball ends any streak and costs a ball; the next ball respawns at the shot's start, or
	/// the game ends if none remain.
	/// </summary>
	public void ballHitKill(Basketball ball)
	{
		if ( game.streak > 1 || ball.onFire)
		{
			audioModel.Play(audioModel.onFireLost);
			ball.clearOnFire();
		}
		game.resetStreak();

		BasketballFX.instance.spawnLostBall( ball.mTransform, ball.isMoney );
		audioModel.Play(audioModel.crowdBoo);
		audioModel.triggerImpact(audioModel.impactOnLostBall);
		ball.Deactivate();

		// Spawn a new ball
		if (!spawnBall()) {
			outOfMoves();
		} else {
			resetShot();
		}
	}

	/// <summary>
	/// A stuck ball is refunded before spawnBall takes one again, so the counts end unchanged. For
	/// example, 3 regular balls: 3 becomes 4, then spawnBall brings it back to 3.
	/// </summary>
	public void ballStuck(Basketball ball)
	{
		if ( game.streak > 1 || ball.onFire)
		{
			audioModel.Play(audioModel.onFireLost);
			ball.clearOnFire();
		}
		game.resetStreak();

		// Spawn a text saying they got stuck
		Vector3 pos = ball.mTransform.position;
		pos.x *= 0.5f;
		scoreboard.spawnStuck(pos);

		if (ball.isMoney) {
			game.moneyballsRemain++;
		} else {
			game.ballsRemain++;
		}

		ball.Deactivate();

		// Spawn a new ball
		if (!spawnBall()) {
			outOfMoves();
		} else {
			resetShot();
		}
	}

	public void ballHitBonusTrigger(Basketball ball, BonusTrigger trigger)
	{
		switch (trigger.bonusType)
		{
			case BonusTrigger.BonusType.Constant:
			{
				audioModel.Play(audioModel.scoreCollectible);
				audioModel.triggerImpact(audioModel.impactOnCollect);
				// A constant bonus changes the score at once, so the scoreboard is updated here
				// without the animated flag.
				game.scoreBonusValue(trigger.bonusTier, ball.isMoney);

				scoreboard.setScore( game.score, false, ball.mTransform.position );

				BasketballFX.instance.spawnBonusEffect(trigger.bonusTier, trigger.bonusType, ball.mTransform);
				BasketballFX.instance.spawnBonusCollect(trigger.bonusTier, trigger.transform);
				
				break;
			}
			case BonusTrigger.BonusType.Multiplier:
			{
				audioModel.Play(audioModel.scoreCollectibleMultiplier);
				audioModel.triggerImpact(audioModel.impactOnCollect);
				// A multiplier bonus leaves the score unchanged until a later score uses it.
				game.scoreBonusMultiplier(trigger.bonusTier);
				
				BasketballFX.instance.spawnBonusEffect(trigger.bonusTier, trigger.bonusType, ball.mTransform);
				BasketballFX.instance.spawnMultiplierCollect(trigger.bonusTier, trigger.transform);
					
				break;
			}
		}
	}

	/// <summary>
	/// Only the first of outOfMoves and timeout takes effect; both wait gameEndDelay, then call the
	/// reason overload of confirmEndGame.
	/// </summary>
	private void outOfMoves() {
		if (gameEndStarted) {
			return;
		}
		gameEndStarted = true;

		inputPause(true);
		timerPause();
		setState(State.PostGame);

		scoreboard.spawnOutOfMoves(null);
		audioModel.Play(audioModel.timesUp, 0);
		endGameDialog.hide(true);

		StartCoroutine( Anim.delay( gameEndDelay, delegate() {
			confirmEndGame(GameSession.EndGameReason.NoMoves);
		}));
	}

	protected override void timeout() {
		if (gameEndStarted) {
			return;
		}
		gameEndStarted = true;

		inputPause(true);
		timerPause();
		if (state == State.Aiming) {
			// Cancels a drag in progress so the ball isn't left mid-aim when input pauses.
			activeBall.cancelDrag();
		}
		setState(State.PostGame);

		scoreboard.spawnTimesUp(null);
		audioModel.Play(audioModel.timesUp, 0);
		endGameDialog.hide(true);

		StartCoroutine( Anim.delay( gameEndDelay, delegate()
		{
			confirmEndGame(GameSession.EndGameReason.Timeout);
		}));
	}

	/// <summary>
	/// Skipped while the score summary is showing, so the pause dialog never covers it.
	/// </summary>
	protected override void appPaused()
	{
		if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy) {
			return;
		}

		base.appPaused();
		
		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(false);
	}

	protected override void appResumed()
	{
		if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy) {
			return;
		}
		
		// Clearing both resume flags before the base handler runs leaves the game paused behind
		// the dialog shown in appPaused.
		timeResumeOnForeground = false;
		inputResumeOnForeground = false;
		
		base.appResumed();
	}

	public void requestPauseGame() {
		// Does nothing unless input is active.
		if (!isInputActive()) return;
		
		audioModel.Play(audioModel.buttonTapped);
		audioModel.PauseMusic(false);
		
		inputPause(true);
		timerPause();
		pauseLevel();
		
		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(true);
	}

	public void requestUnpauseGame() {
		inputStart();
		timerStart();
		unpauseLevel();
		
		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic(true);

		if (endGameDialog.gameObject.activeInHierarchy) {
			endGameDialog.hide(false);
		}
		pauseGameDialog.hide(true);
	}

	public void requestEndGame() {
		if (!isInputActive()) return;
		
		audioModel.Play(audioModel.buttonTapped);
		audioModel.PauseMusic(false);
		
		inputPause(true);
		timerPause();
		pauseLevel();
		
		endGameDialog.gameObject.SetActive(true);
		endGameDialog.show(true);
	}

	public void cancelEndGame() {
		inputStart();
		timerStart();
		unpauseLevel();
		
		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic(true);
		endGameDialog.hide(true);
	}

	/// <summary>
	/// Resumes play, then treats the active ball as lost through ballHitKill, which costs a ball
	/// and any streak.
	/// </summary>
	public void abandonBall() {
		inputStart();
		timerStart();
		unpauseLevel();
		
		audioModel.Play(audioModel.buttonTapped);
		audioModel.ResumeMusic(true);
		endGameDialog.hide(true);

		ballHitKill(activeBall);
	}

	private void pauseLevel() {
		if (activeBall != null) {
			activeBall.pause();
		}
		// Pause level updates
		TimeModel.Instance.pause(TimeModel.Channel.Level);
		TimeModel.Instance.pause(TimeModel.Channel.Player);
	}

	private void unpauseLevel() {
		if (activeBall != null) {
			activeBall.unpause();
		}
		// Resume level updates
		TimeModel.Instance.unpause(TimeModel.Channel.Level);
		TimeModel.Instance.unpause(TimeModel.Channel.Player);
	}

	/// <summary>
	/// Keeps an all-time best and a best for the current day. The daily best counts only when the
	/// stored day-of-year and year both match today; otherwise it starts from zero. Both values
	/// stay in fields for the summary view.
	/// </summary>
	private int recordHiScore()
	{
		topScore = PlayerPrefs.GetInt("HIGHSCORE_Basketball_v2", 0);
		int score = Mathf.RoundToInt( game.score );
		if ( topScore < score )
		{
			topScore = score;
			PlayerPrefs.SetInt("HIGHSCORE_Basketball_v2", score );
		}

		// Now if that's not enough, track how close we are from the top today
		System.DateTime time = System.DateTime.Now;

		int todayDay = PlayerPrefs.GetInt("TopScoreTodayDay_Basketball", -1);
		int todayYear = PlayerPrefs.GetInt("TopScoreTodayYear_Basketball", -1);
		if (time.DayOfYear != todayDay || time.Year != todayYear) {
			topScoreToday = 0;
		} else {
			topScoreToday = PlayerPrefs.GetInt("TopScoreToday_Basketball");
		}
		if ( topScoreToday < score )
		{
			topScoreToday = score;
			PlayerPrefs.SetInt("TopScoreToday_Basketball", topScoreToday );
			PlayerPrefs.SetInt("TopScoreTodayDay_Basketball", time.DayOfYear );
			PlayerPrefs.SetInt("TopScoreTodayYear_Basketball", time.Year );
		}
			
		return topScore;
	}

	/// <summary>
	/// Proceeds only when no end path has started; it sets gameEndStarted itself, then passes the
	/// code on as an EndGameReason.
	/// </summary>
	public void confirmEndGame(int reasonCode = -1) {
		if (gameEndStarted) {
			return;
		}
		gameEndStarted = true;

		confirmEndGame((GameSession.EndGameReason)reasonCode);
	}

	/// <summary>
	/// Guarded by gameEnded, so the bonus, summary and analytics run once per round.
	/// </summary>
	public void confirmEndGame(GameSession.EndGameReason reason) {

		if ( gameEnded )
		{
			return;
		}
		gameEnded = true;

		inputPause(true);
		timerPause();

		int ballsRemain = game.ballsRemain;
		int moneyballsRemain = game.moneyballsRemain;
		// For reasons other than NoMoves the ball in play was unused, and since spawnBall already
		// deducted it, it is added back. Timing out with 3 regular balls left and a regular ball
		// in play scores 4.
		if (reason != GameSession.EndGameReason.NoMoves) {
			if (activeBall.isMoney)	{ moneyballsRemain++; }
			else { ballsRemain++; }
		}
		float scoreExtra = game.scoreBallRemain(ballsRemain, moneyballsRemain);
		if ( scoreExtra > 0 ) {
			scoreboard.setScore( game.score, true, activeBall.mTransform.position );
		}

		if ( endGameDialog.gameObject.activeInHierarchy )
		{
			endGameDialog.hide(true);
		}

		switch (reason) {
			case GameSession.EndGameReason.Timeout:
				audioModel.Play(audioModel.gameDoneTimeout, 0);
				break;
			case GameSession.EndGameReason.NoMoves:
				audioModel.Play(audioModel.gameDoneNoMoves, 0);
				break;
			case GameSession.EndGameReason.Manual:
				audioModel.Play(audioModel.gameDoneManual, 0);
				break;
			case GameSession.EndGameReason.Complete:
				audioModel.Play(audioModel.gameDoneComplete, 0);
				break;
			default:
				audioModel.Play(audioModel.gameDoneManual, 0);
				break;
		}
		audioModel.PauseMusic(true);

		recordHiScore();

		scoreSummaryView.gameObject.SetActive(true);
		scoreSummaryView.setStats( game, ballsRemain, moneyballsRemain );
		scoreSummaryView.show( this, reason, Mathf.RoundToInt(game.score), 
				topScore, topScoreToday, Mathf.RoundToInt(scoreExtra) );

		bool isCash = false;
		float entry = 0f;
		// The entry fee comes from the last match info, cash or points by the IsCash flag, scaled
		// by 100 and truncated to int. An entry of 1.5 reports "150"; with no match info it
		// reports "0".
		if (TetherSkillzDelegateCommon.lastMatchInfo != null) {
			if (TetherSkillzDelegateCommon.lastMatchInfo.IsCash.HasValue) {
				isCash = TetherSkillzDelegateCommon.lastMatchInfo.IsCash.Value;
			}
			if (isCash) {
				if (TetherSkillzDelegateCommon.lastMatchInfo.EntryCash.HasValue) {
					entry = 100f * TetherSkillzDelegateCommon.lastMatchInfo.EntryCash.Value;
				}
			} else {
				if (TetherSkillzDelegateCommon.lastMatchInfo.EntryPoints.HasValue) {
					entry = 100f * TetherSkillzDelegateCommon.lastMatchInfo.EntryPoints.Value;
				}
			}
		}
		
		Analytics.track("game Done", "score", Mathf.RoundToInt(game.score), "isCash", isCash, "entryFee", ((int)entry).ToString());
	}

	/// <summary>
	/// Hands the finished session to GameSession.ActiveGame; in a match the rounded score is
	/// reported behind a blocker, otherwise the home scene loads.
	/// </summary>
	public void saveGame() {
		audioModel.StopMusic(false);

		GameSession.ActiveGame = game;
		
		// Ending a match, report that too
		if (MultiplayerModel.IsMatchInProgress())
		{
			TransitionView.ShowBlocker(transitionColor, delegate() {
				MultiplayerModel.ReportScore(Mathf.RoundToInt(game.score));
			});
		} else {
			TransitionView.LoadScene(true, AppModel.HomeScene, transitionColor);
		}
	}

	public void startNewGame() {
		resetAndBegin();
	}

	public void exitGame() {
		TransitionView.LoadScene(true, AppModel.HomeScene, transitionColor);
	}

	/// <summary>
	/// A value under "ActiveCatalog" in the match rules replaces the inspector value; without that
	/// key or with null rules the current value stays.
	/// </summary>
	private void getGameParameters() {
		if (MultiplayerModel.IsMatchInProgress())
		{
			// Grab our settings
			Dictionary<string, string> parameters = MultiplayerModel.GetMatchRules();
			if (parameters != null) {
				activeCatalog = Tools.getInt ("ActiveCatalog", parameters, activeCatalog);
			}
		}

		setRoundTime(game.roundTime);
	}
	#endregion

}
