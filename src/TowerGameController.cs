/*
 * Runs a tower game scene. It owns a TowerGameSession, adds a DragDropInputController and acts as
 * its delegate, and tracks a State along with the time spent in it. Awake creates and resets the
 * session and publishes the static instance. Start takes TowerField.instance, sets up input,
 * resets the clock, session and field, then enters PreGame. Drags and taps are allowed only in
 * Playing, and this class itself only ever sets PreGame. Ending a game restarts it, or, during a
 * multiplayer match, reports the score behind a black blocker.
 */
using UnityEngine;

public class TowerGameController : MonoBehaviour, IDragDropGameController
{
    public enum State
    {
        PreGame,
        Playing,
        PostGame
    }

    public static TowerGameController instance;
    #region Properties

    // Scoreboard
    public TowerScoreboard scoreboard;

    // Controller
    DragDropInputController inputController;

    // Game Model
    public TowerGameSession game;

    // Views
    TowerField field;

    // Game State
    public TowerGameController.State state;
    public float stateTime;

    #endregion

    #region Initiialize

    private void Awake()
    {
        instance = this;

        game = new TowerGameSession();
        game.setDefaultParams();
        game.resetScore();
    }

    void Start()
    {
        // TowerField.instance is read in Start, after Awake, so the field must have registered by
        // then.
        field = TowerField.instance;

        prepareGame();
        resetGame();

        beginPregame();
    }


    void prepareGame()
    {
        prepareInput();
    }

    void prepareInput()
    {
        // The component is added at runtime; calling prepareInput again would add a second one.
        inputController = (DragDropInputController)gameObject.AddComponent(typeof(DragDropInputController));
        inputController.setDelegate(this);
    }

    void resetGame()
    {
        // Reset Clock
        scoreboard.resetClock();

        // Reset Game Model
        game.reset();

        // Reset Field
        resetField();
    }

    #endregion

    #region Game State

    public bool setState(TowerGameController.State newState)
    {
        // The scoreboard receives the enum name, for example "PreGame".
        scoreboard.setState(newState.ToString());

        state = newState;
        stateTime = 0f;

        return true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Pressing Space pauses the editor through Debug.Break.
            Debug.Break();
        }


        {
            switch (this.state)
            {
                case State.PreGame:
                    break;

                case State.Playing:
                    break;

                case State.PostGame:
                    break;
            }
        }

        // stateTime advances on the TimeModel Player channel and restarts at 0 in setState.
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);

        // The scoreboard time is set to 0 on every frame.
        scoreboard.setTime(0f);
    }
    #endregion

    #region Input

    public bool canDrag()
    {
        return state == TowerGameController.State.Playing;
    }

    public bool canTap()
    {
        return canDrag();
    }

    public bool isDragInputActive()
    {
        return true;
    }

    public bool allowInputResume()
    {
        // Returning false means a press made while input is inactive keeps input blocked.
        return false;
    }

    public bool startDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D)
    {
        return canDrag();
    }

    public bool updateDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D)
    {
        return true;
    }

    public void stopDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D)
    {
    }

    #endregion

    #region Game Logic

    void resetField()
    {
    
    }

    #endregion

    public void requestEndGame()
    {
        // Ending on request goes straight to a reset and back to PreGame.
        newGame();
    }

    public void confirmEndGame(GameSession.EndGameReason reason)
    {
    }

    public void newGame()
    {
        resetGame();
        beginPregame();
    }

    void beginPregame()
    {
        // Only the default case exists, so PreGame is set whatever the current state.
        switch (state)
        {

            default:
            {
                setState(State.PreGame);
            }
            break;
        }
    }

    public void saveGame()
    {
        if (MultiplayerModel.IsMatchInProgress())
        {
            TransitionView.ShowBlocker(Colors.black(), () => {
                // The score is rounded to the nearest whole number before it is reported.
                MultiplayerModel.ReportScore(Mathf.RoundToInt(this.game.score));
            }, true);
        }
        else
        {
            newGame();
        }
        
    }

    public void exitGame()
    {
        // Leaves for AppModel.HomeScene through TransitionView.
        TransitionView.LoadScene(true, AppModel.HomeScene);
    }
}
