/*
 * Moves a thrown ball along a scripted arc instead of physics and reports the outcome to a game
 * delegate. throwTo records the start, target, speed and an arc height chosen by distance band.
 * While the state is Flying, FixedUpdate steps updateFlight. When progress reaches the target,
 * checkForCatch looks for players inside a sphere and tells the delegate set through setDelegate
 * about a drop, a receiver catch or a defender interception. reset parks the ball under a new
 * parent in the Resting state.
 */
using UnityEngine;

public class Football : MonoBehaviour {
    public enum State {
        Resting,
        Flying,
        Caught,
        Dropped
    }

    [HideInInspector]
    public Transform mTransform;
    public Rigidbody mRB;

    private IFootballGameDelegate gameDelegate;

    [Header("Display components")]
    public MeshRenderer mesh;
    public TrailRenderer trail;
    public GameObject particleParent;

    public State state = State.Resting;
    /// <summary>
    /// x and y are the slowest and fastest flight speeds, blended by throw power.
    /// </summary>
    public Vector2 throwSpeedMinMax = new Vector2(0.5f, 2.0f);
    /// <summary>
    /// Peak arc heights for the four distance bands whose upper limits are in throwHeightRanges.
    /// </summary>
    public Vector4 throwHeights = new Vector4(10, 15, 20, 30);
    public Vector4 throwHeightRanges = new Vector4(5, 10, 20, 30);
    /// <summary>
    /// Grows every frame on the Player time channel; setState does not clear it.
    /// </summary>
    public float stateTime = 0;
    public float catchRadius = 1;

    private Vector3 throwDir;
    private Vector3 throwTarget;
    private Vector3 throwStart;
    private float throwDist;
    private float throwPower;
    private float throwSpeed;
    private float throwProgress;
    public float throwHeight = 0;

    /// <summary>
    /// Reused buffer for the catch overlap test, so at most 8 colliders are seen per check.
    /// </summary>
    private Collider[] hitCastResults;

    void Awake() {
        mTransform = transform;
        if (mRB == null)
            mRB = gameObject.GetComponentInChildren<Rigidbody>();
        hitCastResults = new Collider[8];
    }

    /// <summary>
    /// Only the Flying state shows the trail and particles; the trail is cleared first so it does
    /// not streak in from the last position. It always returns true.
    /// </summary>
    public bool setState(Football.State newState) {
        if (newState != State.Flying) {
            trail.enabled = false;
            particleParent.Deactivate();
        } else {
            trail.Clear();
            trail.enabled = true;
            particleParent.Activate();
        }

        state = newState;

        return true;
    }

    public void setDelegate(IFootballGameDelegate newDel) {
        gameDelegate = newDel;
    }

    // Update is called once per frame
    void Update() {
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
    }

    void FixedUpdate() {
        switch (state) {
            case State.Resting:
                break;
            case State.Flying:
                updateFlight();
                break;
            case State.Caught:
                break;
            case State.Dropped:
                break;
        }
    }


    private void updateFlight() {
        // Progress is a 0 to 1 fraction of the throw distance, so each step is speed times frame
        // time over distance: speed 2 on a 10-unit throw adds 0.2 per second of Player time.
        float offsetDist = throwSpeed * TimeModel.Instance.fixedDeltaTime(TimeModel.Channel.Player) / throwDist;
        throwProgress += offsetDist;

        // Clamping holds the ball at the target once progress overshoots 1.
        float throwT = Mathf.Clamp01(throwProgress);

        Vector3 pos = Vector3.Lerp(throwStart, throwTarget, throwT);
        // The height is replaced by a half sine over the straight path, so y is 0 at both ends and
        // peaks at throwHeight halfway, whatever the start and target heights are.
        pos.y = Mathf.Sin(Mathf.PI * throwT) * throwHeight;
        mTransform.position = pos;

        // The catch test runs once progress reaches 1 and moves the state away from Flying, which
        // stops FixedUpdate from stepping the flight.
        if (throwProgress >= 1) {
            checkForCatch(pos);
        }
    }

    private void checkForCatch(Vector3 pos) {
        int mask = LayerModel.MaskIn(LayerModel.Presets.ThrowPlayers);
        // Only colliders on the throw-player layers are found.
        int numHits = Physics.OverlapSphereNonAlloc(pos, catchRadius, hitCastResults, mask);
        if (numHits <= 0) {
            // NOBODY CAUGHT IT >: (
            setState(State.Dropped);
            gameDelegate.ballDropped(this);
        } else {
            // Any hit sets Caught before the catcher is decided. All hits are searched for a
            // receiver before any defender, so a receiver wins over a defender in the same sphere,
            // and only the first match is reported. If the hits hold neither, the ball stays
            // Caught and the delegate gets no call.
            setState(State.Caught);
            bool caught = false;
            int i;
            for (i = 0; !caught && i < numHits; i++) {
                FootballReceiver rec = hitCastResults[i].GetComponentInParent<FootballReceiver>();
                if (rec != null) {
                    gameDelegate.ballCaught(this, rec);
                    caught = true;
                }
            }
            for (i = 0; !caught && i < numHits; i++) {
                FootballDefender def = hitCastResults[i].GetComponentInParent<FootballDefender>();
                if (def != null) {
                    gameDelegate.ballIntercepted(this, def);
                    caught = true;
                }
            }
        }
    }

    public void reset(Vector3 newPos, Transform parent) {
        // With worldPositionStays false the parent is attached first, then the world position is
        // set, so the ball lands at newPos whatever the parent's transform is.
        mTransform.SetParent(parent, false);
        mTransform.position = newPos;
        mTransform.eulerAngles = Vector3.zero;
        setState(State.Resting);
    }

    public void moveTo(Vector3 pos, bool animated) {
        // Animated moves go through Rigidbody.MovePosition for physics-stepped motion; otherwise
        // both the body and the transform are set, so the jump takes effect at once.
        if (animated) {
            mRB.MovePosition(pos);
        } else {
            mRB.position = pos;
            mTransform.position = pos;
        }
    }

    public bool throwTo(Vector3 target, float power) {
        if (!setState(State.Flying)) return false;

        throwProgress = 0;
        throwStart = mRB.position;
        throwDist = (target - throwStart).magnitude;
        throwDir = (target - throwStart) / throwDist;
        throwTarget = target;
        throwPower = power;
        // Mathf.Lerp clamps power to 0 to 1, so power outside that range gives the min or max
        // speed.
        throwSpeed = Mathf.Lerp(throwSpeedMinMax.x, throwSpeedMinMax.y, throwPower);
        // Picks the first band the distance falls under. With the defaults, a 7-unit throw misses
        // the first band (under 5) but is under 10, so it peaks at 15; anything 30 or more peaks
        // at 30.
        if (throwDist < throwHeightRanges.x) {
            throwHeight = throwHeights.x;
        } else if (throwDist < throwHeightRanges.y) {
            throwHeight = throwHeights.y;
        } else if (throwDist < throwHeightRanges.z) {
            throwHeight = throwHeights.z;
        } else {
            throwHeight = throwHeights.w;
        }
        orientTo(throwDir);

        return true;
    }

    /// <summary>
    /// Rolls the ball about z so that its up axis points along the throw. acos(dir.y) is the angle
    /// from straight up, negated for rightward throws because a positive z rotation turns up toward
    /// -x: a throw straight along +x gives -90 degrees.
    /// </summary>
    private void orientTo(Vector3 dir) {
        float rotDeg = Mathf.Acos(dir.y) * Mathf.Rad2Deg;

        if (dir.x > 0) {
            rotDeg = -rotDeg;
        }

        mTransform.eulerAngles = new Vector3(0, 0, rotDeg);
    }

    private void setDropped() {
        setState(State.Dropped);
        gameDelegate.ballDropped(this);
    }

    private bool readyToCatch() {
        return state == State.Flying;
    }

    public bool setCaught() {
        if (!readyToCatch()) return false;

        return true;
    }

    /// <summary>
    /// Shows the catch radius in the editor when the ball is selected.
    /// </summary>
    private void OnDrawGizmosSelected() {
        Gizmos.color = Colors.blue(1);
        Gizmos.DrawWireSphere(transform.position, catchRadius);
    }
}
