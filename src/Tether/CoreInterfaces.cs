/*
 * Declares the interfaces that connect game pieces to their owners. Delegates receive events such
 * as ball hits, ad visibility, shape drags and timer warnings. Controller and game interfaces
 * expose input queries such as canDrag or isTapInputActive alongside the calls that start and
 * update input. Only ISpeedControl is inside the Tether namespace; the others are global.
 */
using System.Collections;
using UnityEngine;

namespace Tether {// Interfaces
    /// <summary>
    /// Unlike the interfaces below, this one is inside Tether, so code outside that namespace must
    /// import it.
    /// </summary>
    public interface ISpeedControl {
        void setDifficulty(float diffPct);
    }
}

/// <summary>
/// Because show returns an IEnumerator, a sequence can be stepped as a Unity coroutine.
/// </summary>
public interface IAnimSeq {
    IEnumerator	show();
    float duration();
}

public interface IActionSheetDelegate {
    void actionSheetSelected(int index);
    void actionSheetCanceled();
}

public interface IAdDisplayDelegate {
    void adShown();
    void adHidden();
    void adFailed();
}

public interface IAudioPanelDelegate {
    void audioPanelShown();
    void audioPanelHidden();
}

/// <summary>
/// Every event passes the ball; all except ballShot, ballHitKill and ballStuck also pass the net,
/// object or trigger involved.
/// </summary>
public interface IBasketballGameDelegate {
    void ballShot(Basketball ball);
    void ballScored(Basketball ball, BasketballNet net);
    void ballHitRim(Basketball ball, GameObject off);
    void ballHitBoundary(Basketball ball, GameObject off);
    void ballHitBackboard(Basketball ball, GameObject off);
    void ballHitObstacle(Basketball ball, GameObject off);
    void ballHitKill(Basketball ball);
    void ballStuck(Basketball ball);
    void ballHitBonusTrigger(Basketball ball, BonusTrigger trigger);
}

public interface ICameraBoundsDelegate {
    Vector2 getBoundsVertical();
}

public interface IDragDropGameController {
    bool	canDrag();
    bool	canTap();
    bool    isDragInputActive();
    bool	allowInputResume();

    /// <summary>
    /// Each drag step receives the position both as a Vector3 and as a Vector2; start and update
    /// return bool, stopDrag returns nothing.
    /// </summary>
    bool	startDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D);
    bool	updateDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D);
    void	stopDrag(GameObject obj, Vector3 dragPos, Vector2 dragPos2D);
}

public interface IDragGameDelegate {
    /// <summary>
    /// forced and onlyToParent default to false, so callers may omit them.
    /// </summary>
    bool    pickupShape(DraggableShape shape, bool forced = false);
    void    dropShape(DraggableShape shape, bool onlyToParent = false);
    void    dragShape(DraggableShape shape);
    bool    tapShape(DraggableShape shape);
}

public interface IFootballGameDelegate {
    void ballThrown(Football ball, FootballQB thrownBy);
    void ballCaught(Football ball, FootballReceiver runner);
    void ballDropped(Football ball);
    void ballIntercepted(Football ball, FootballDefender def);
}

public interface IGameControllerDelegate {
    void    saveGame();
    void    startNewGame();
    void    exitGame();
}

public interface IGolfBallSelectorDelegate {
    void    ballSelected(int index);
}

/// <summary>
/// Combines ball physics events, club aiming (aim given in whole degrees) and input-state queries
/// in one contract.
/// </summary>
public interface IGolfGameDelegate {
    bool    fireBall(Vector3 dir, float forcePct);
    void    ballCollided(GolfBall ball, Vector3 moveDelta);
    bool    ballAudioActive(GolfBall ball);
    void    ballBounced(GolfBall ball, int size);
    void    ballStopped(GolfBall ball);
    void    ballEnteredHole(GolfBall ball);
    void    killBall(GolfBall ball, bool nearGround);
    void    clubPullStart();
    void    clubPullCancel();
    void    clubAimUpdate(int degrees);
    void    clubAimLoosened();
    void    clubAimTightened();
    bool    isInputActive();
    bool    isShotInputActive();
    bool	allowInputResume();
}

public interface IGunswingerGameDelegate {
    bool    isInputActive();
    bool    isHeroInputActive();
    /// <summary>
    /// Shares the allowInputResume signature with the drag, golf and tap interfaces, so one class
    /// implementing several of them satisfies all with a single method.
    /// </summary>
    bool	allowInputResume();
}

public interface IInstructionViewDelegate {
    void instructionsDone();
}

public interface IOptionCellDelegate {
	void	optionSelected(int row);
}

public interface IPagedScrollDelegate {
    void 	pageUpdated(int page);
}

public interface IShakeDelegate {
    void    shakeActivated();
}

public interface ITapGameController {
    bool	canTap();
    bool	isTapInputActive();
    bool	allowInputResume();

    /// <summary>
    /// tapStart is overloaded: one form takes the tapped object and its 3D and 2D positions, the
    /// other takes no arguments.
    /// </summary>
    bool	tapStart(GameObject obj, Vector3 dragPos, Vector2 dragPos2D);
    bool	tapStart();
}

public interface ITimerViewDelegate {
    /// <summary>
    /// The remaining time arrives as separate whole minutes and seconds rather than one total.
    /// </summary>
    void warnTime(int mins, int secs);
}
