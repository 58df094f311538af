using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End-of-game summary for CubeCube, Golf and Gunswinger: a title for the end reason, the final,
/// bonus and stage values, the day's and all-time bests, and the buttons. show() is the entry
/// point; the buttons' onClick call saveGame, newGame or exitGame, which hide the view and pass
/// the choice to the game's delegate.
/// </summary>
public class ScoreSummaryView : MonoBehaviour
{
    public IGameControllerDelegate gameDelegate;
    public float animSpeed = 0.3f;

    public Text windowTitle;
    public Text finalValue;
    public Text bonusValue;
    public Text stageValue;

    public Text dayScoreLabel;
    public Text dayScoreValue;
    public Text dayScoreNew;

    public Text highScoreLabel;
    public Text highScoreValue;
    public Text highScoreNew;

    public Button submitBtn;
    public Button restartBtn;
    public Button quitBtn;

    /// <summary>
    /// highScore and topScoreToday are the bests after this game was recorded, so a final score
    /// equal to one of them set it.
    /// </summary>
    public void show(IGameControllerDelegate del, GameSession.EndGameReason reason, int finalScore, int bonusScore, int stage, int highScore, int topScoreToday)
    {
        gameDelegate = del;
        StopAllCoroutines();
        stopFuses();

        setTitle(reason);
        setText(finalValue, Formatter.commaSep(finalScore));
        setText(bonusValue, Formatter.commaSep(bonusScore));
        setText(stageValue, stage.ToString());
        setText(dayScoreValue, Formatter.commaSep(topScoreToday));
        setText(highScoreValue, Formatter.commaSep(highScore));
        setBest(dayScoreLabel, dayScoreValue, dayScoreNew, finalScore >= topScoreToday);
        setBest(highScoreLabel, highScoreValue, highScoreNew, finalScore >= highScore);

        setupButtons();
        StartCoroutine(showSequence());
    }

    protected void setTitle(GameSession.EndGameReason reason)
    {
        switch (reason)
        {
            case GameSession.EndGameReason.Timeout:     setText(windowTitle, "Time's Up");      break;
            case GameSession.EndGameReason.NoMoves:     setText(windowTitle, "Out of Moves");   break;
            case GameSession.EndGameReason.Complete:    setText(windowTitle, "Game Complete");  break;
            default:                                    setText(windowTitle, "Game Over");      break;
        }
    }

    /// <summary>
    /// During a match only submit is offered; otherwise restart and quit.
    /// </summary>
    protected void setupButtons()
    {
        bool inMatch = MultiplayerModel.IsMatchInProgress();
        if (submitBtn != null)      submitBtn.gameObject.SetActive(inMatch);
        if (restartBtn != null)     restartBtn.gameObject.SetActive(!inMatch);
        if (quitBtn != null)        quitBtn.gameObject.SetActive(!inMatch);
    }

    private void setText(Text label, string text)
    {
        if (label != null)          label.text = text;
    }

    /// <summary>
    /// A new best shows its "new" label and is tinted yellow; otherwise the row is grey.
    /// </summary>
    private void setBest(Text label, Text value, Text newLabel, bool isNew)
    {
        Color c = isNew ? Colors.yellowLt() : Colors.grayVeryLight();
        if (label != null)          label.color = c;
        if (value != null)          value.color = c;
        if (newLabel != null)
        {
            newLabel.color = c;
            newLabel.gameObject.SetActive(isNew);
        }
    }

    /// <summary>
    /// The window grows in; the button fuses start only once it is up, so no automatic click fires
    /// while it is still animating.
    /// </summary>
    private IEnumerator showSequence()
    {
        yield return Anims.scale(transform, 0.9f, 1f, animSpeed, 0f, Anims.Modes.EaseOut);
        startFuses();
    }

    /// <summary>
    /// Each active child button with a ButtonFuse clicks itself when its fuse runs out.
    /// </summary>
    protected void startFuses()
    {
        foreach (ButtonFuse fuse in GetComponentsInChildren<ButtonFuse>())
        {
            Button btn = fuse.GetComponent<Button>();
            if (btn != null)
            {
                fuse.startFuse(0f, btn.onClick.Invoke);
            }
        }
    }

    protected void stopFuses()
    {
        foreach (ButtonFuse fuse in GetComponentsInChildren<ButtonFuse>())
        {
            fuse.stopFuse();
        }
    }

    /// <summary>
    /// Stops the fuses first, so a running countdown cannot trigger a second action.
    /// </summary>
    public void hide()
    {
        stopFuses();
        StopAllCoroutines();
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    public void saveGame()
    {
        hide();
        if (gameDelegate != null)   gameDelegate.saveGame();
    }

    public void newGame()
    {
        hide();
        if (gameDelegate != null)   gameDelegate.startNewGame();
    }

    public void exitGame()
    {
        hide();
        if (gameDelegate != null)   gameDelegate.exitGame();
    }
}
