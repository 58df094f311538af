/*
 * Plans and runs a receiver's pass route and catches the ball on contact. setRoute builds up to
 * four route points from the chosen route's details, the scrimmage point, the side and the field
 * size, pads the rest of the fixed array with the last point, and picks the first segment to run.
 * While Running, each physics step moves the body along the current segment and moves to the next
 * point once the current one is reached; with no points left the receiver switches to Catching,
 * which stops movement and hides the route lines. Enabled receivers register in a static set that
 * defenders scan.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootballReceiver : MonoBehaviour
{
    public static HashSet<FootballReceiver> ActiveItems = new HashSet<FootballReceiver>();

    public enum State {
        Ready,
        Running,
        Catching,
        Celebrating,
        Complaining,
    }

    [Header("Internal Componenets")]
    public Transform mTransform;
    public Rigidbody mRB;
    public CapsuleCollider mCol;
    public GameObject routeLineParent;
    public LineRenderer routeLineAhead;
    public LineRenderer routeLineBehind;
    public bool overrideCatch = false;
    IFootballGameDelegate gameDelegate;

    [Header("Movement Parameters")]
	public float runSpeed = 10f;
	public float turnSpeed = 1f;

    [Header("Route running")]
    public FootballRoute.RouteID routeID = FootballRoute.RouteID.GO;
    int routeSegment = 0;
    Vector3 routeTarget;
    Vector3 routeTargetDir;
    FootballRoute.RouteDetail activeRoute;
    int routePointCount;
    Vector3[] routePoints;
    public float routeLineThreshold = .5f;
    public float routeReturnMax = 5;
    
    Vector3 lineOfScrimmage;
    bool sideRight;
    public float catchRadius;

    [Header("Current State")]
    public State state = State.Ready;
    public float stateTime = 0f;
    void OnEnable() {
        ActiveItems.Add(this);
    }
    void OnDisable() {
        ActiveItems.Remove(this);
    }
    public bool setState(State newState) {
        switch(newState) {
            case State.Running: {
                routeLineAhead.enabled = true;
                routeLineBehind.enabled = true;
                break;
            }
            default: {
                routeLineAhead.enabled = false;
                routeLineBehind.enabled = false;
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
        if (mTransform == null) {
            mTransform = transform;
        }
        if (mRB == null) {
            mRB = gameObject.GetComponent<Rigidbody>();
        }
        if (mCol == null) {
            mCol = gameObject.GetComponent<CapsuleCollider>();
        }
        
        // The route array has a fixed size of 32 points, and the line renderers are sized to match
        // so later SetPositions calls fill them completely.
        routePointCount = 32;
        routePoints = new Vector3[routePointCount];
        for (int i=0; i<routePointCount; i++) {
            routePoints[i] = Vector3.zero;
        }
        routeLineAhead.positionCount = routePointCount;
        routeLineAhead.SetPositions(routePoints);
        routeLineBehind.positionCount = routePointCount;
        routeLineBehind.SetPositions(routePoints);
    }

    // Update is called once per frame
    void Update()
    {
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Level);
    }

    void FixedUpdate() {
        switch(state) {
            case State.Running: {
                updateRun();
                break;
            }
        }
    }

    void updateRun() {
        Vector3 currPos = mRB.position;
        // The step is runSpeed units along the segment direction per physics step and is not
        // scaled by time.
        Vector3 posDelta = routeTargetDir * runSpeed;
        mRB.MovePosition(currPos + posDelta);
        updateRouteSegment();
    }

	public void reset() {
        setState(State.Ready);
	}
    
	public void moveToRouteStart() {
        Vector3 pos = routePoints[0];
		mRB.MovePosition(pos);
	}

	public void setLineOfScrimmage(Vector3 newLOS, bool moveTo) { 
        lineOfScrimmage = newLOS;
        if (moveTo) {
            mRB.position = lineOfScrimmage;
        }
	}

    void plotRoute() {

        activeRoute = FootballRoute.instance.getRoute(routeID);
        if (activeRoute == null) {
            return;
        }
        float endZoneDist = FootballField.instance.getPosForYard(100);
        float fieldWidth = FootballField.instance.getWidth();

        int pointIndex = 0;

        // The route begins startWidth to the right of the scrimmage point on the right side, or to
        // the left otherwise.
        Vector3 point = lineOfScrimmage + Vector3.right * activeRoute.startWidth * (sideRight ? 1f : -1f);
        routePoints[pointIndex++] = point;

        // Stem depth is drawn from the route's depth range, so the same route can break at
        // different depths.
        float depth = MultiplayerModel.Random.Range(activeRoute.depth.x, activeRoute.depth.y);
        point = point + depth * Vector3.forward;
        routePoints[pointIndex++] = point;

        // The turn angle is flipped on the right side so the route mirrors; a direction is built
        // from sine and cosine, with 0 degrees pointing straight downfield.
        float angle = activeRoute.turn * Mathf.Deg2Rad;
        if (sideRight) {
            angle = -angle;
        }
        Vector3 dirAfterTurn = new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle));
        float horzDist = float.MaxValue;
        float depthDist = float.MaxValue;

        // The leg after the turn runs until it meets the nearer of the sideline at plus or minus
        // fieldWidth and the depth limit; e.g. from X 5 and Z 15 heading (-0.707,0,0.707) with
        // width 20 and an end zone at 100, the sideline is 35.4 away and the end zone 120.2, so
        // the point lands at (-20,0,40).
        float horzDelta = Mathf.Abs(dirAfterTurn.x);
        if (horzDelta > Mathf.Epsilon) {
            float horzGo = 0;
            if (dirAfterTurn.x > 0) {
                horzGo = (fieldWidth - point.x);
            } else {
                horzGo = (fieldWidth + point.x);
            }
            horzDist = horzGo / horzDelta;
        }
        
        float depthDelta = Mathf.Abs(dirAfterTurn.z);
        if (depthDelta > Mathf.Epsilon) {
            float depthGo = 0;
            if (dirAfterTurn.z > 0) {
                depthGo = (endZoneDist - point.z);
            } else {
                // A route turning back comes back only depth minus routeReturnMax along Z, so a
                // 12-unit stem with a limit of 5 returns 7 and ends 5 past the scrimmage point,
                // never less than 0.01.
                depthGo = Mathf.Max(.01f, depth - routeReturnMax);
            }
            depthDist = depthGo / depthDelta;
        }

        float segDist = Mathf.Min(horzDist, depthDist);
        point = point + dirAfterTurn * segDist;
        routePoints[pointIndex++] = point;

        if (activeRoute.finishGo) {
            point = point + (endZoneDist - point.z) * Vector3.forward;
            routePoints[pointIndex++] = point;
        }

        // Unused entries repeat the final point, which gives zero-length segments that the segment
        // search skips.
        for (int i=pointIndex; i<routePointCount; i++) {
            routePoints[i] = point;
        }
        
        updateRouteAhead();
    }

    void updateRouteAhead() {
        routeLineAhead.positionCount = routePointCount;
        routeLineAhead.SetPositions(routePoints);
        routeLineAhead.Simplify(routeLineThreshold);
    }

    public void setRoute(FootballRoute.RouteID newRoute, bool sideR) {
        sideRight = sideR;
        routeID = newRoute;
        plotRoute();
        // The segment index is reset before initRouteSegment; if plotRoute found no route, the
        // points from the previous route are used.
        routeSegment = 1;
        initRouteSegment();
    }

    public bool startRoute() {
        if (!setState(State.Running)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks the first segment with nonzero length and stores its direction and end index, falling
    /// back to straight ahead if every point is the same.
    /// </summary>
    void initRouteSegment() {
        routeTargetDir = Vector3.forward;
        for (int i=1; i<routePointCount; i++) {
            Vector3 delta = routePoints[i] - routePoints[i-1];
            if (delta.sqrMagnitude > Mathf.Epsilon) {
                routeTargetDir = delta.normalized;
                routeSegment = i; 
                break;
            }
        }
    }

    void updateRouteSegment() {
        bool finishedRoute = true;
        if (routeSegment < routePointCount) {
            Vector3 myPos = mRB.position;
            Vector3 delta = routePoints[routeSegment] - myPos;
            // The dot product drops below the margin once the target is reached or passed, e.g. a
            // forward heading, a target at Z 15 and the body at Z 14.95 give 0.05 and advance the
            // segment.
            float targetDirDot = Vector3.Dot(routeTargetDir, delta);
            float finishMargin = .1f;
            if (targetDirDot < finishMargin) {
                int prevSegment = routeSegment;
                for (int i=prevSegment+1; i<routePointCount; i++) {
                    // The next direction is measured from the reached route point rather than the
                    // body, so overshoot does not skew the heading.
                    Vector3 nextDelta = routePoints[i] - routePoints[prevSegment];
                    if (nextDelta.sqrMagnitude > Mathf.Epsilon) {
                        routeTargetDir = nextDelta.normalized;
                        routeSegment = i; 
                        finishedRoute = false;
                        break;
                    }
                }
            } else {
                finishedRoute = false;
            }
        }
        // Running out of distinct points, or an index past the end, ends the route in Catching.
        if (finishedRoute) {
            setState(State.Catching);
        }
    }

    /// <summary>
    /// Mirrors the defender's catch: only with overrideCatch on and only if setCaught succeeds,
    /// after which the ball sits at this receiver's origin and the delegate is told of the catch.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (!overrideCatch || other == null) {
            return;
        }
        Football ball = other.gameObject.GetComponent<Football>();
        if (ball != null) {
            if (ball.setCaught()) {
                ball.mTransform.SetParent(mTransform, false);
                ball.mTransform.localPosition = Vector3.zero;
                gameDelegate.ballCaught(ball, this);
            }
        }
    }

    void OnDrawGizmosSelected() {
        if (mCol == null) {
            mCol = gameObject.GetComponent<CapsuleCollider>();
        }
        if (mCol != null) {
            Gizmos.color = Colors.green(1f);
            Gizmos.DrawWireSphere(transform.position, mCol.radius);
        }
    }
} //class FootballReceiver
