/*
 * Runs one game scene: a static instance, a GunswingerGameSession shared through ActiveGame,
 * terrain and hero spawning, the round timer from TimedGameController, pause and end dialogs,
 * audio and ad callbacks. Awake builds the session and view, Start applies match rules and
 * terrain, then beginGame spawns the hero and starts input and timer. Pausing sets Time.timeScale
 * to timeScalePaused along with input and timer pauses; the unpause, cancel-end and end paths set
 * it back to 1. Ending goes through confirmEndGame, which records high scores in PlayerPrefs and
 * shows the summary. A new game starts behind an interstitial ad whose close or failure calls
 * resetAndBegin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// GunswingerGameController
// singleton core of game logic; instantiates player, enemies
// manages game state, communication among model-view components

public class GunswingerGameController : TimedGameController, IGameControllerDelegate, IAdDisplayDelegate, IGunswingerGameDelegate, IAudioPanelDelegate
{
	public static GunswingerGameController instance;

	public GunswingerGameSession game;
	public ScoreSummaryView scoreSummaryView;
	public PauseAlertDialog endGameDialog;
	public AlertDialog pauseGameDialog;
	public GunswingerAudioModel audioModel;
	public AudioPanel audioPanel;
	public Camera gameCamera;
	public GunswingerTerrainSpawner terrainSpawner;

	public float gameEndDelay = 2f;

	public Vector2 killBufferMin = Vector2.zero;
	public Vector2 killBufferMax = Vector2.zero;

	public Hero hero;

	public bool gameBegun;
	public bool gameEnded;
	public Color transitionColor;

	int topScore;
	int topScoreToday;

	public float timeScalePaused;

	void Awake()
	{
		instance = this;

		Input.multiTouchEnabled = false;

		// Reuses a session left in ActiveGame, otherwise creates one; its mode, parameters and
		// score are reset either way.
		if (GunswingerGameSession.ActiveGame == null)
		{
			GunswingerGameSession.ActiveGame = new GunswingerGameSession();
		}

		// determine game mode
		game = GunswingerGameSession.ActiveGame;
		game.multiplayer = MultiplayerModel.IsMatchInProgress();
		game.setDefaultParams();

		game.resetScore();

		// init paused dialog with music model, so pausing can have a sound
		AudioModel.loadSettings();
		audioPanel.init(this, true);

		// terrain from generated seeds
		terrainSpawner.init();

		prepareView();
	}

	void Start()
	{
		getGameParameters();

		setupTerrain();

		// The span argument is stageMax times 200, e.g. 5 stages give 1000.
		CloudSpawner.instance.SpawnClouds(game.cloudSeed, game.stageMax*200f);

		GradientSky.instance.setTime(timeMax, timeMax);

		timerView.warmup();

		// Input stays paused through the one-second delay passed to beginGame.
		inputPause(true);

		StartCoroutine(beginGame(1f));
	}

	void setupTerrain()
	{
		terrainSpawner.spawnTerrain = true;
		terrainSpawner.spawnTerrainForStage(0, game, true);
	}

	void OnDisable()
	{
	}

	protected override bool canTimeout()
	{
		return true;
	}

	protected override void timeout()
	{
		inputPause(true);
		timerPause();

		// Waits gameEndDelay seconds (2 by default) before the summary; reason code 0 maps to
		// Timeout.
		StartCoroutine(Anims.delay(gameEndDelay, ()=>{
			confirmEndGame(0);
		}));
	}

	// app level pause notifications
	protected override void appPaused()
	{
		// bail if ending/tallying
		if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy)
		{
			return;
		}

		// Base handling runs only when the summary is not showing; then time slows to
		// timeScalePaused and the pause dialog appears with show(false).
		base.appPaused();

		audioModel.PauseMusic(false);

		inputPause(false);

		// pause game time
		Time.timeScale = timeScalePaused;

		// show pause dialog without game effects
		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(false);
	}

	protected override void appResumed()
	{
		// bail if ending/tallying
		if (scoreSummaryView != null && scoreSummaryView.gameObject.activeInHierarchy)
		{
			return;
		}

		// These are cleared before base.appResumed runs, and resuming is done by
		// requestUnpauseGame, which is called only once gameBegun is set.
		timeResumeOnForeground = false;
		inputResumeOnForeground = false;

		base.appResumed();

		audioModel.ResumeMusic(true);

		// unpause from code rather than app state change
		if (gameBegun)
		{
			requestUnpauseGame();
		}
	}

	// audio panel

	public void audioPanelShown()
	{		
		inputPause(false);
	}
	
	public void audioPanelHidden()
	{
		inputStart();
	}

	// pause game

	// interface exposed to PauseAlertDialog
	// could do this on a delegate path but this is just as easy for now

	// if forced, ignore isInputActive() check - don't require user input (app level pause)
	public void requestPauseGame(bool forced = false)
	{
		// A non-forced request while input is already paused does nothing, so a second tap on
		// pause has no effect.
		if (!forced && !isInputActive())
		{
			return;
		}

		audioModel.Play(audioModel.buttonTapped);

		audioModel.PauseMusic(false);

		inputPause(false);

		timerPause();

		// pause game time
		Time.timeScale = timeScalePaused;

		pauseGameDialog.gameObject.SetActive(true);
		pauseGameDialog.show(true);
	}

	public void requestUnpauseGame()
	{
		inputStart();
		timerStart();

		audioModel.ResumeMusic(true);

		Time.timeScale = 1f;

		// Unpausing also closes an open end-game dialog.
		if (endGameDialog.gameObject.activeSelf)
		{
			endGameDialog.hide(true);
		}

		pauseGameDialog.hide(true);
	}

	// start game

	void prepareView()
	{
		// Stage seeds are computed here and again in resetAndBegin for each new game.
		game.computeStageSeeds();

		HeroSpawner.instance.warmup();

		timerView.setStage(0, false);
		timerView.setScore(0f, false);
		setRoundTime(game.roundTime);
		timerReset();
	}

	void resetAndBegin()
	{
		audioModel.StopMusic(false);

		game.resetScore();
		game.computeStageSeeds();

		terrainSpawner.init();
		HeroSpawner.instance.init();
		setupTerrain();

		Vector3 terrainMin, terrainMax;
		GunswingerTerrainSpawner.instance.getTerrainLimits(game.stage, out terrainMin, out terrainMax);

		StartCoroutine(beginGame(0f));
	}

	IEnumerator beginGame(float delay)
	{
		// gameBegun is set before the delay, so an app resume during the wait already calls
		// requestUnpauseGame.
		gameBegun = true;
		gameEnded = false;

		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		audioModel.PlayMusic(audioModel.music, true, true);

		timerView.setStage(game.stage, false);

		// get hero spawn while terrain intro is playing
		hero = HeroSpawner.instance.spawnHero(this, audioModel);
		timerReset();

		// reset score after game preview seeds are generated
		game.resetScore();

		// reset label to avoid number scrolling up from previous score
		timerView.setScore(game.score, false, GameTimerView.ScoreDeltaStyle.Default);

		// Moves the hero to the HeroSpawnPoint under terrain object 0, so it must follow spawnHero
		// and setupTerrain.
		updateSpawnPoint();

		inputStart();
		timerStart();
	}

	// async update - stand-alone methods receive main loop call-ins
	void Update()
	{
		if (timeFlowing)
		{
			updateTimer();

			GradientSky.instance.setTime(timeNow, timeMax);
		}
	}

	public bool isHeroInputActive()
	{
		// Hero input is off while input is paused, after the game has ended, or while the end-game
		// dialog is open.
		if (!isInputActive() || gameEnded || endGameDialog.gameObject.activeSelf)
		{
			return false;
		}

		return true;
	}

	void updateSpawnPoint()
	{
		HeroSpawnPoint spawnPoint = terrainSpawner.getTerrainObject(0).GetComponentInChildren<HeroSpawnPoint>();
		hero.mTransform.position = spawnPoint.transform.position;
	}

	// end game

	public void requestEndGame()
	{
		if (!isInputActive())
		{
			return;
		}

		audioModel.Play(audioModel.buttonTapped);

		audioModel.PauseMusic(false);

		Time.timeScale = timeScalePaused;

		inputPause(false);
		timerPause();

		endGameDialog.show();
	}

	public void cancelEndGame()
	{
		inputStart();
		timerStart();

		Time.timeScale = 1f;

		audioModel.Play(audioModel.buttonTapped);

		audioModel.ResumeMusic(true);

		endGameDialog.hide(true);
	}
	
	// record time, weight multiplier, rank, score
	
	int recordHiScore()
	{
		topScore = PlayerPrefs.GetInt("GUNSWINGER_TopScoreAllTime", 0);
		// Mathf.RoundToInt sends halves to the even integer, e.g. 12.5 becomes 12 and 13.5 becomes
		// 14.
		int finalScore = Mathf.RoundToInt(game.score);

		if (topScore < finalScore)
		{
			topScore = finalScore;
			PlayerPrefs.SetInt("GUNSWINGER_TopScoreAllTime", finalScore);
		}

		// todays top score, reset at midnight
		System.DateTime now = System.DateTime.Now;

		int topScoreTodayYear = PlayerPrefs.GetInt("GUNSWINGER_TopScoreTodayYear", -1);
		int topScoreTodayDay = PlayerPrefs.GetInt("GUNSWINGER_TopScoreTodayDay", -1);

		// The stored day and year default to -1, so a first run reads today's best as 0; a stored
		// day 45 against today 46 also resets it. Day and year are written only when today's best
		// improves.
		if (now.DayOfYear != topScoreTodayDay || now.Year != topScoreTodayYear)
		{
			// reset today top score to zero
			topScoreToday = 0;
		}
		else
		{
			topScoreToday = PlayerPrefs.GetInt("GUNSWINGER_TopScoreToday");
		}

		if (topScoreToday < finalScore)
		{
			topScoreToday = finalScore;
			PlayerPrefs.SetInt("GUNSWINGER_TopScoreToday", topScoreToday);
			PlayerPrefs.SetInt("GUNSWINGER_TopScoreTodayDay", now.DayOfYear);
			PlayerPrefs.SetInt("GUNSWINGER_TopScoreTodayYear", now.Year);
		}

		return topScore;
	}
	
	public void confirmEndGame(int reasonCode = -1)
	{
		// Runs once per game; beginGame clears gameEnded for the next one.
		if (gameEnded)
		{
			return;
		}

		// stop processing transitions etc.
		gameEnded = true;

		// Restores normal time, since the pause and end dialogs leave it at timeScalePaused.
		Time.timeScale = 1f;

		inputPause(true);
		timerPause();

		if (endGameDialog.gameObject.activeInHierarchy)
		{
			endGameDialog.hide(true);
		}

		// GameOutro
		GameSession.EndGameReason endReason;
		// Codes 0 to 3 map to Timeout, NoMoves, Manual and Complete; any other code, including the
		// default -1, reports Unknown with the manual sound.
		switch (reasonCode)
		{
		case 0:
			audioModel.Play(audioModel.gameDoneTimeout);
			endReason = GameSession.EndGameReason.Timeout;
			break;
		case 1:
			audioModel.Play(audioModel.gameDoneNoMoves);
			endReason = GameSession.EndGameReason.NoMoves;
			break;
		case 2:
			audioModel.Play(audioModel.gameDoneManual);
			endReason = GameSession.EndGameReason.Manual;
			break;
		case 3:
			audioModel.Play(audioModel.gameDoneComplete);
			endReason = GameSession.EndGameReason.Complete;
			break;
		default:
			audioModel.Play(audioModel.gameDoneManual);
			endReason = GameSession.EndGameReason.Unknown;
			break;
		}

		audioModel.PauseMusic(true);

		float bonusTime = game.scoreBonusTime(timeNow, timeMax);
		// When scoreBonusTime returns a positive bonus, the score label is updated with the
		// animated flag set, starting from the timer's position.
		if (bonusTime > 0f)
		{
			timerView.setScore(game.score, true, timerView.timer.transform.position, GameTimerView.ScoreDeltaStyle.Default);
		}

		scoreSummaryView.gameObject.SetActive(true);
		// Arguments are evaluated left to right, so recordHiScore updates topScoreToday before it
		// is read as the last argument.
		scoreSummaryView.show(this, endReason, 
			Mathf.RoundToInt(game.score), Mathf.RoundToInt(game.scoreFromTime), game.stage,
			recordHiScore(), topScoreToday);

		Analytics.track("game Done",
			"multiplayer", (game.multiplayer ? 1 : 0),
			"score", Mathf.RoundToInt(game.score)
		);
	}

	public void saveGame()
	{
		audioModel.StopMusic(false);

		GameSession.ActiveGame = game;

		// In a match, the score is reported from inside the blocker's callback; otherwise the home
		// scene is loaded.
		if (MultiplayerModel.IsMatchInProgress()) {
			TransitionView.ShowBlocker(transitionColor, () => {
				MultiplayerModel.ReportScore(Mathf.RoundToInt(game.score));
			});
		} else {
			TransitionView.LoadScene(true, AppModel.HomeScene, transitionColor);
		}
	}

	// ds support
	public void startNewGame()
	{
		// The ad callbacks below restart the game whether the ad closes or fails.
		Ads.Instance.showInterstitial(this);
	}

	// player exiting from game
	public void exitGame()
	{
		TransitionView.LoadScene(true, AppModel.HomeScene, transitionColor);
	}

	// Multiplayer

	void getGameParameters()
	{
		if (MultiplayerModel.IsMatchInProgress())
		{
			Dictionary<string, string> rules = MultiplayerModel.GetMatchRules();
			if (rules != null)
			{
				// Missing keys reach addParams as -1.
				float roundTime = Tools.getFloat("RoundTime", rules, -1f);
				float scoreTime = Tools.getFloat("ScoreTime", rules, -1f);
				float scoreGameDone = Tools.getFloat("ScoreGameDone", rules, -1f);

				game.addParams(roundTime, scoreTime, scoreGameDone);
			}
		}

		setRoundTime(game.roundTime);
	}

	// DS Support

	public void adShown()
	{
		audioModel.PauseMusic(false);

		inputPause(true);
		timerPause();
	}

	public void adHidden()
	{
		resetAndBegin();
	}

	public void adFailed()
	{
		resetAndBegin();
	}
}
