/*
 * Runs the end-of-game summary popup. show() stores the delegate, puts every element back to its
 * hidden starting state, picks buttons by whether a multiplayer match is running, fills the title
 * and score texts, then starts showSequence. That sequence fades in the window, then the stat
 * rows, then the score rows with sounds and light haptics, and finally the buttons and their
 * fuses. setStats is separate from show and must be called to fill the stat texts and ball images.
 * The button handlers close the popup with an animation and pass the choice to gameDelegate, while
 * updateScore can rewrite the final and high score texts afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BasketballScoreSummaryView : MonoBehaviour {
	public IGameControllerDelegate gameDelegate;
	/// <summary>
	/// Base duration for every fade here, and the waits scale from it; at 0.3 each score row waits
	/// 0.45 s, and each value starts about 0.1 s after its label.
	/// </summary>
	protected float animSpeed						= 0.3f;

	public SummaryAudioModel audioModel;

	public GameObject background;

	public GameObject popupWindow;
	public GameObject statsWindow;
	public GameObject scoreWindow;

	public Text windowTitle;
	public Image finalSeparator;

	public Image[] remainBallImages;
	public Text ballValue;
	public Text ballLabel;
	public Text finalValue;
	public Text finalLabel;

	public Text dayScoreValue;
	public Text dayScoreLabel;
	public Text dayScoreNew;

	public Text highScoreValue;
	public Text highScoreLabel;
	public Text highScoreNew;

	public Button submitBtn;
	public Button quitBtn;
	public Button restartBtn;

	public GameObject statParentShotHit;
	public GameObject statParentShotHitMB;
	public GameObject statParentShot;
	public GameObject statParentShotMB;
	public GameObject statParentPct;
	public GameObject statParentPctMB;
	public GameObject statParentPts;
	public GameObject statParentPtsMB;

	public Text statTextShot;
	public Text statTextShotMB;
	public Text statTextShotHit;
	public Text statTextShotHitMB;
	public Text statTextPct;
	public Text statTextPctMB;
	public Text statTextPts;
	public Text statTextPtsMB;
	

	/// <summary>
	/// Any reason not matched below, including future enum values, shows "Game Over".
	/// </summary>
	protected void setTitle(GameSession.EndGameReason reason) {
		switch (reason) {
			case GameSession.EndGameReason.Timeout:			windowTitle.text = "Time's Up";			break;
			case GameSession.EndGameReason.NoMoves:			windowTitle.text = "Out of Balls";		break;
			case GameSession.EndGameReason.Complete:		windowTitle.text = "Game Complete";		break;
			default:										windowTitle.text = "Game Over";			break;
		}
	}
	/// <summary>
	/// In a match only submit is shown; otherwise restart and quit are shown. This must run before
	/// showButtons, which fades in only buttons active in the hierarchy.
	/// </summary>
	protected void setupButton() {
		if (MultiplayerModel.IsMatchInProgress()) {
			if (submitBtn != null)		submitBtn.gameObject.SetActive(true);
			if (restartBtn != null)		restartBtn.gameObject.SetActive(false);
			if (quitBtn != null)		quitBtn.gameObject.SetActive(false);
		} else {
			if (submitBtn != null)		submitBtn.gameObject.SetActive(false);
			if (restartBtn != null)		restartBtn.gameObject.SetActive(true);
			if (quitBtn != null)		quitBtn.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Sets up the starting state for the intro: popup scale back to one (hide shrinks it to 0.3),
	/// and background and buttons at alpha zero. The three buttons are used directly here, so all
	/// must be assigned.
	/// </summary>
	protected virtual void hideComponents() {
		popupWindow.transform.localScale = Vector3.one;
		Tools.setAlpha(background, 0f);
		Tools.Hide(statsWindow);
		Tools.Hide(scoreWindow);
		Tools.Hide(windowTitle);
		Tools.Hide(finalSeparator);
		
		// Zero scale lets showScores spring each image from 0 to 1.
		for (int i=0; i<remainBallImages.Length; i++) {
			remainBallImages[i].transform.localScale		= Vector3.zero;
		}

		Tools.Hide(ballLabel);
		Tools.Hide(ballValue);
		Tools.Hide(finalLabel);
		Tools.Hide(finalValue);

		Tools.Hide(dayScoreNew);
		Tools.Hide(dayScoreLabel);
		Tools.Hide(dayScoreValue);

		Tools.Hide(highScoreNew);
		Tools.Hide(highScoreLabel);
		Tools.Hide(highScoreValue);

		// Alpha is cleared rather than deactivating the buttons, so the active flags set by
		// setupButton still decide which ones showButtons reveals.
		Tools.setAlpha(submitBtn.gameObject, 0f);
		Tools.setAlpha(restartBtn.gameObject, 0f);
		Tools.setAlpha(quitBtn.gameObject, 0f);

		Tools.Hide(statParentShot);
		Tools.Hide(statParentShotMB);
		Tools.Hide(statParentShotHit);
		Tools.Hide(statParentShotHitMB);
		Tools.Hide(statParentPct);
		Tools.Hide(statParentPctMB);
		Tools.Hide(statParentPts);
		Tools.Hide(statParentPtsMB);
	}

	/// <summary>
	/// Fills the shot, hit, percentage and points texts, then lights ball images. The last image
	/// stands for the money ball, and the others are lit from second-to-last downward, one per ball
	/// left. Example with 5 images, ballsRemain 2 and moneyBallsRemain 1: images 4, 3 and 2 turn
	/// white, while 0 and 1 stay half transparent.
	/// </summary>
	public void setStats(BasketballGameSession game, int ballsRemain, int moneyBallsRemain) {
		statTextShot.text		= Formatter.commaSep(game.statsShot);
		statTextShotMB.text		= Formatter.commaSep(game.statsShotMB);

		statTextShotHit.text	= Formatter.commaSep(game.statsShotHit);
		statTextShotHitMB.text	= Formatter.commaSep(game.statsShotHitMB);

		statTextPct.text		= Formatter.commaSep(game.getShotPct(false), 0);
		statTextPctMB.text		= Formatter.commaSep(game.getShotPct(true), 0);

		statTextPts.text		= Formatter.commaSep(game.statsScoreNormal, 0);
		statTextPtsMB.text		= Formatter.commaSep(game.statsScoreMB, 0);

		// Dim everything first so images lit by an earlier call do not stay white.
		for (int i=0; i<remainBallImages.Length; i++) {
			remainBallImages[i].color = Colors.white(.5f);
		}

		if (moneyBallsRemain > 0) {
			remainBallImages[remainBallImages.Length - 1].color = Colors.white();		// white
		}

		// Stops when balls run out or images run out, so a count larger than the images lights
		// them all and zero or less lights none.
		for (int i=remainBallImages.Length-2; i>=0; i--) {
			if (ballsRemain <= 0) {
				break;
			}
			remainBallImages[i].color = Colors.white();
			ballsRemain -= 1;
		}
	}

	/// <summary>
	/// remainScore is what the ball row displays.
	/// </summary>
	private void setLabels(int finalScore, int topScore, int topScoreToday, int remainScore) {
		ballValue.text			= Formatter.commaSep(remainScore);
		finalValue.text			= Formatter.commaSep(finalScore);

		dayScoreValue.text		= Formatter.commaSep(topScoreToday);
		highScoreValue.text		= Formatter.commaSep(topScore);
	}

	/// <summary>
	/// Looks up the fuses on every call, so it covers whatever buttons exist now. When a fuse runs
	/// out it invokes its button's onClick as if tapped, and fuses with no Button on the same
	/// object are skipped.
	/// </summary>
	protected void startFuses(float delay = 0f) {
		ButtonFuse[] fuses = gameObject.GetComponentsInChildren<ButtonFuse>();
		if (fuses.Length > 0) {
			foreach (ButtonFuse fuse in fuses) {
				Button btn = fuse.gameObject.GetComponent<Button>();
				if (btn != null) {
					fuse.startFuse(delay, ()=> {
						btn.onClick.Invoke();
					});
				}
			}
		}
	}
	/// <summary>
	/// Called first in hide so a running fuse cannot click a button once the popup is closing.
	/// </summary>
	protected void stopFuses() {
		ButtonFuse[] fuses = gameObject.GetComponentsInChildren<ButtonFuse>();
		if (fuses.Length > 0) {
			foreach (ButtonFuse fuse in fuses) {
				fuse.stopFuse();
			}
		}
	}

	/// <summary>
	/// Ball images spring in 0.2 s apart; with 5 images the wait is 1.0 s. Then the ball, final,
	/// day-best and all-time-best rows each fade label then value, 1.5·animSpeed apart.
	/// </summary>
	private IEnumerator showScores(bool newToday, bool newHigh) {
		yield return Anims.fadeIn(scoreWindow, animSpeed);

		float delay = 0f;
		for (int i=0; i<remainBallImages.Length; i++) {
			StartCoroutine(Anims.scale(remainBallImages[i].transform, 0f, 1f, 1f, delay, Anims.Modes.Spring));
			delay += 0.2f;
		}

		yield return new WaitForSeconds(delay);												AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);

		StartCoroutine(Anims.fadeIn(ballLabel, animSpeed));
		StartCoroutine(Anims.fadeIn(ballValue, animSpeed, animDelay: animSpeed * 0.333f));
		yield return new WaitForSeconds(animSpeed * 1.5f);									AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
		audioModel.Play(audioModel.finalScoreRow);

		StartCoroutine(Anims.fadeIn(finalLabel, animSpeed));
		StartCoroutine(Anims.fadeIn(finalValue, animSpeed, animDelay: animSpeed * 0.333f));
		yield return new WaitForSeconds(animSpeed * 1.5f);

		// Colours start at alpha zero so the fades raise only alpha and keep the yellow or gray
		// tint; when not new, the "new" marker is left at alpha zero and never faded in.
		if (newToday) {																	AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
			dayScoreLabel.color				= Colors.yellowLt(0f);
			dayScoreValue.color				= Colors.yellowLt(0f);
			dayScoreNew.color				= Colors.yellowLt(0f);
			StartCoroutine(Anims.fadeIn(dayScoreNew, animSpeed, animDelay: animSpeed * 0.666f));
			audioModel.Play(audioModel.highScoreRowNew);
		} else {
			dayScoreLabel.color				= Colors.grayVeryLight(0f);
			dayScoreValue.color				= Colors.grayVeryLight(0f);
			dayScoreNew.color				= Colors.grayVeryLight(0f);
			audioModel.Play(audioModel.highScoreRowOld);
		}

		StartCoroutine(Anims.fadeIn(dayScoreLabel, animSpeed));
		StartCoroutine(Anims.fadeIn(dayScoreValue, animSpeed, animDelay: animSpeed * 0.333f));
		yield return new WaitForSeconds(animSpeed * 1.5f);

		if (newHigh) {																	AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
			highScoreLabel.color			= Colors.yellowLt(0f);
			highScoreValue.color			= Colors.yellowLt(0f);
			highScoreNew.color				= Colors.yellowLt(0f);
			StartCoroutine(Anims.fadeIn(highScoreNew, animSpeed, animDelay: animSpeed * 0.666f));
			audioModel.Play(audioModel.highScoreRowNew);
		} else {
			highScoreLabel.color			= Colors.grayVeryLight(0f);
			highScoreValue.color			= Colors.grayVeryLight(0f);
			highScoreNew.color				= Colors.grayVeryLight(0f);
			audioModel.Play(audioModel.highScoreRowOld);
		}

		StartCoroutine(Anims.fadeIn(highScoreLabel, animSpeed));
		StartCoroutine(Anims.fadeIn(highScoreValue, animSpeed, animDelay: animSpeed * 0.333f));
		yield return new WaitForSeconds(animSpeed * 1.5f);
	}
	/// <summary>
	/// Each stat's normal and money-ball texts fade together, with a wait on the money-ball one
	/// before the next pair. Four pairs at 0.2 s add 0.8 s after the window fade.
	/// </summary>
	private IEnumerator showStats() {
		yield return Anims.fadeIn(statsWindow, animSpeed);

		float statSpeed = 0.2f;
		AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
		StartCoroutine(Anims.fadeIn(statParentShot, statSpeed));
		yield return Anims.fadeIn(statParentShotMB, statSpeed);
		AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
		StartCoroutine(Anims.fadeIn(statParentShotHit, statSpeed));
		yield return Anims.fadeIn(statParentShotHitMB, statSpeed);
		AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
		StartCoroutine(Anims.fadeIn(statParentPct, statSpeed));
		yield return Anims.fadeIn(statParentPctMB, statSpeed);
		AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
		StartCoroutine(Anims.fadeIn(statParentPts, statSpeed));
		yield return Anims.fadeIn(statParentPtsMB, statSpeed);
	}

	/// <summary>
	/// Order matters: hideComponents resets visuals before setupButton and the labels are applied,
	/// and the coroutine reads the already-set button states when it reaches showButtons.
	/// </summary>
	public void show(IGameControllerDelegate del, GameSession.EndGameReason reason, int finalScore, int highScore, int topScoreToday, int remainScore) {
		gameDelegate = del;

		hideComponents();
		setupButton();
		setTitle(reason);

		setLabels(finalScore, highScore, topScoreToday, remainScore);
		// Both bests arrive already raised to this score when it beat them, so reaching either one
		// counts as new; e.g. final 500 against day 500 and high 500 gives both true.
		StartCoroutine(showSequence(finalScore >= topScoreToday, finalScore >= highScore));
	}

	/// <summary>
	/// Background and title fade one after the other, taking 2·animSpeed in total.
	/// </summary>
	public IEnumerator showWindow() {
		yield return Anims.fadeIn(background, animSpeed);
		yield return Anims.fadeIn(windowTitle, animSpeed);
	}
	/// <summary>
	/// Fuses start with no delay, at the same moment the buttons begin fading in.
	/// </summary>
	public IEnumerator showButtons() {
		if (submitBtn != null		&& submitBtn.gameObject.activeInHierarchy) {
			StartCoroutine(Anims.fadeIn(submitBtn.gameObject, animSpeed));
		}
		if (restartBtn != null		&& restartBtn.gameObject.activeInHierarchy) {
			StartCoroutine(Anims.fadeIn(restartBtn.gameObject, animSpeed));
		}
		if (quitBtn != null			&& quitBtn.gameObject.activeInHierarchy) {
			StartCoroutine(Anims.fadeIn(quitBtn.gameObject, animSpeed));
		}
		startFuses();
		yield return new WaitForSeconds(animSpeed);
	}

	/// <summary>
	/// Each stage waits for the previous one, so buttons and fuses only appear after every score
	/// row.
	/// </summary>
	private IEnumerator showSequence(bool newToday, bool newHigh) {
		yield return showWindow();
		yield return showStats();
		yield return showScores(newToday, newHigh);
		yield return showButtons();
	}

	/// <summary>
	/// The animated path fades the background while shrinking the popup to 0.3 scale, and
	/// deactivates the object when the shrink ends. The next show restores the scale.
	/// </summary>
	public void hide(bool animated) {
		stopFuses();
		if (animated) {
			StartCoroutine(Anims.fadeOut(background, animSpeed));
			StartCoroutine(Anims.scale(popupWindow.transform, 1f, 0.3f, animSpeed * 1.1f, animDelay: 0f, mode: Anims.Modes.EaseIn, onDone: ()=> {
				gameObject.SetActive(false);
			}));
		} else {
			gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// The handlers below all hide first, then notify the delegate; with no delegate, save and new
	/// game only close the popup.
	/// </summary>
	public void saveGame() {
		hide(true);
		
		if (gameDelegate != null)		gameDelegate.saveGame();
	}
	public void newGame() {
		hide(true);

		if (gameDelegate != null)		gameDelegate.startNewGame();
	}
	/// <summary>
	/// Without a delegate this loads the home scene directly.
	/// </summary>
	public void exitGame() {
		hide(true);

		if (gameDelegate != null)	gameDelegate.exitGame();
		else						TransitionView.LoadScene(true, AppModel.HomeScene, Colors.black());
	}

	/// <summary>
	/// Rewrites texts after show. Each colour keeps its current alpha, so a row not yet faded in
	/// stays invisible. The tint is yellow when newScore reaches newHighScore, so 800 against 800
	/// counts. The day-best row is not touched.
	/// </summary>
	public void updateScore(int newScore, int newHighScore) {
		if (finalValue != null) {
			finalValue.text	= Formatter.commaSep(newScore);
		}
		if (highScoreValue != null) {
			highScoreValue.text = Formatter.commaSep(newHighScore);

			if (newScore >= newHighScore) {
				highScoreLabel.color			= Colors.yellowLt(highScoreLabel.color.a);
				highScoreValue.color			= Colors.yellowLt(highScoreValue.color.a);
				highScoreNew.color				= Colors.yellowLt(highScoreNew.color.a);
			} else {
				highScoreLabel.color			= Colors.grayVeryLight(highScoreLabel.color.a);
				highScoreValue.color			= Colors.grayVeryLight(highScoreValue.color.a);
				highScoreNew.color				= Colors.grayVeryLight(highScoreNew.color.a);
			}
		}

	}
}
