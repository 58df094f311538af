/*
 * Runs the quarterback's slingshot-style aim and throw. dragStart enters Aiming and records where
 * the drag began, dragUpdate turns the pull-back vector into a direction and a 0 to 1 power and
 * redraws the aim line, and dragEnd either cancels or throws to the stored aimTarget. Aiming
 * visuals are shown only while the state is Aiming, and a ball from pickupBall plus a delegate
 * from setDelegate must be in place before a throw.
 */
using UnityEngine;

public class FootballQB : MonoBehaviour
{
    public enum State {
        Ready,
        Aiming,
        Throwing,
    }

    [Header("Aiming Parameters")]
    public Vector2 throwPowerMinMax = new Vector2(2f,50f);
    public Vector2 aimLinePowerRange = new Vector2(1f,50f);
    public Vector2 aimInputPowerRange = new Vector2(1f, 10f);
    
    [Header("Aim display")]
    public LineRenderer aimLine;
    public Transform aimLineTip;
    public float aimPower = 0f;
	public Vector3 aimTarget;
    public Transform aimCursorStart;
    public Transform aimCursorEnd;
    
    public State state = State.Ready;
    float stateTime = 0f;
    float aimTime = 0f;

    Vector2 aimStartInput;
    Vector3 aimStartWorld;

    IFootballGameDelegate gameDelegate;

    [HideInInspector]
    public Transform mTransform;

    [HideInInspector]
    public Football activeBall;

    /// <summary>
    /// Always returns true; every state other than Aiming hides the aim line, tip and both cursors.
    /// </summary>
    bool setState(State newState) {
        switch(newState) {
            case State.Aiming: {
                aimLineTip.gameObject.Activate();
                aimLine.enabled = true;
                aimCursorStart.gameObject.Activate();
                aimCursorEnd.gameObject.Activate();
                break;
            }
            default: {
                aimLineTip.gameObject.Deactivate();
                aimLine.enabled = false;
                aimCursorStart.gameObject.Deactivate();
                aimCursorEnd.gameObject.Deactivate();
                break;
            }
        }
        state = newState;
        return true;
    }

    public void setDelegate(IFootballGameDelegate newDel) {
        gameDelegate = newDel;
    }
   
    void Awake()
    {
        mTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
    }

	public void reset() {
        setState(State.Ready);
	}
     
	public void setLineOfScrimmage(Vector3 newLOS) { 
        mTransform.position = newLOS;
	}

	public void moveToStart(Vector3 startPos) { 
        mTransform.position = startPos;
	}

    /// <summary>
    /// The ball is placed under the quarterback's parent rather than under the quarterback, so
    /// later quarterback moves do not carry it along.
    /// </summary>
    public void pickupBall(Football ball) {
        activeBall = ball;
        activeBall.mTransform.SetParent(mTransform.parent, false);
        activeBall.moveTo(mTransform.position, false);
        activeBall.mTransform.localEulerAngles = Vector3.zero;
    }

    public bool dragStart(Vector2 inputPos) {
        if (!setState(State.Aiming)) {
            return false;
        }

        aimTime = 0f;

        aimStartInput = inputPos;
        aimStartWorld = FootballCamera.instance.worldPos(inputPos);
        aimCursorStart.position = aimStartWorld;
        aimCursorEnd.position = aimStartWorld;

        plotAimTarget(Vector3.forward, 0f);

        return true;
    }

    public bool canDrag() {
        return state == State.Ready;
    }

    public bool dragUpdate(Vector2 inputPos) {
        if (state != State.Aiming) {
            return false;
        }

        Vector3 inputDragWorld = FootballCamera.instance.worldPos(inputPos);
        // The aim points opposite to the drag, so pulling back sends the throw forward.
        Vector3 dragPos = aimStartWorld - inputDragWorld;
        float dragDist = dragPos.magnitude;

        aimCursorEnd.position = inputDragWorld;

        float pct;
        // Maps world drag distance into power, e.g. a range of 1 to 10 and a drag of 5.5 gives
        // 0.5; a range that is empty or inverted falls back to dividing by the lower bound.
        if (aimInputPowerRange.y > aimInputPowerRange.x) {
            pct = Mathf.Clamp01((dragDist - aimInputPowerRange.x) / (aimInputPowerRange.y - aimInputPowerRange.x));
        } else {
            pct = Mathf.Clamp01(dragDist / aimInputPowerRange.x);
        }
        aimTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
        
		Vector3 dir = dragPos.normalized;
        plotAimTarget(dir, pct);

        return true;
	}

	public void dragEnd(Vector2 inputPos) {
        // This threshold check uses distance in raw input coordinates, while dragUpdate measures
        // distance in world units.
        float dragDist = (aimStartInput - inputPos).magnitude;
        if (dragDist < aimInputPowerRange.x) {
            aimCancel();
        } else {
            dragUpdate(inputPos);
            aimRelease();
        }
	}

    void aimCancel() {
        setState(State.Ready);
    }

	void aimRelease() {
        if (!setState(State.Throwing)) {
            return;
        }

        throwBall();
	}

    void throwBall() {
        activeBall.throwTo(aimTarget, aimPower);
        gameDelegate.ballThrown(activeBall, this);
    }

    void plotAimTarget(Vector3 dir, float pct) {
        aimPower = pct;
        // Power also sets the target distance, so 0.5 over the default range of 1 to 50 places the
        // target 25.5 units away.
        float magnitude = Mathf.Lerp(aimLinePowerRange.x, aimLinePowerRange.y, pct);
        Vector3 pos = mTransform.position;
        
        aimTarget = pos + dir * magnitude;
        // Spreads every line vertex between the quarterback and the target by the fraction
        // Anims.getPct returns for its index.
        float lineIncr = aimLine.positionCount;
        for (int i=0; i<aimLine.positionCount; i++) {
            float linePct = Anims.getPct(i, lineIncr, Anims.Modes.Linear);
            Vector3 linePos = Vector3.Lerp(pos, aimTarget, linePct);
            aimLine.SetPosition(i, linePos);
        }
        aimLineTip.position = aimTarget;
    }
} //class FootballQB
