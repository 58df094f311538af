/*
 * Drives a defender's coverage visuals and position on the field, along with interceptions.
 * Enabled instances register themselves in a static set, and in the Covering state each physics
 * step turns the coverage arrow, for zone coverage toward the nearest active receiver and for man
 * coverage toward the assigned receiver. setRole and setLineOfScrimmage store the side and
 * scrimmage point that moveToCoverageStart later combines. When catching is enabled, a trigger
 * contact with a ball parents that ball here and reports an interception to the game delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootballDefender : MonoBehaviour
{
    /// <summary>
    /// Holds every defender that is currently enabled; OnEnable and OnDisable keep it in sync, so
    /// disabled defenders are never considered.
    /// </summary>
    public static HashSet<FootballDefender> ActiveItems = new HashSet<FootballDefender>();

    public enum State {
        Ready,
        Covering,
        Rushing,
        Celebrating,
        Complaining,
    }

    public enum Role {
        CoverZone,
        CoverMan,
        Rush,
    }

    [Header("Internal Componenets")]
    public Transform mTransform;
    public Rigidbody mRB;
    public CapsuleCollider mCol;
    public bool overrideCatch = false;
    IFootballGameDelegate gameDelegate;

    [Header("Coverage visuals")]
    public SpriteRenderer spriteZone;
    public SpriteRenderer spriteCoverArrow;
    public SpriteRenderer spriteRush;

    [Header("Defense assignments")]
    public Role role = Role.CoverZone;
    public FootballReceiver cover;
	public Vector3 zonePos;
	public float zoneRadius;
    Vector3 lineOfScrimmage;
    bool sideRight;
	
	[Header("Current State")]
	public State state = State.Ready;
	public float stateTime = 0f;

    void OnEnable() {
        ActiveItems.Add(this);
    }
    void OnDisable() {
        ActiveItems.Remove(this);
    }
    /// <summary>
    /// Always returns true; state changes here have no side effects beyond storing the value.
    /// </summary>
    public bool setState(State newState) {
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
    }

    // Update is called once per frame
    void Update()
    {
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Level);
    }

    /// <summary>
    /// Only Covering has per-step behaviour; the other states, and the Rush role, leave the
    /// defender untouched.
    /// </summary>
    void FixedUpdate() {
        switch(state) {
            case State.Covering: {
                updateCoverage();
                break;
            }
        }
    }

    /// <summary>
    /// Compares squared distances to avoid square roots; with no active receivers the arrow keeps
    /// its last rotation.
    /// </summary>
    void updateCoverageZone() {
        Vector3 closestDir = Vector3.forward;
        float closestSqDist = float.MaxValue;
        FootballReceiver closest = null;
        foreach (FootballReceiver receiver in FootballReceiver.ActiveItems) {
            Vector3 dir = receiver.mTransform.position - mTransform.position;
            float sqDist = dir.sqrMagnitude;
            if (closestSqDist > sqDist) {
                closestSqDist = sqDist;
                closest = receiver;
                closestDir = dir;
            }
        }
        if (closest != null) {
            setCoverageArrow(closestDir.normalized);
        }
    }

    void updateCoverageMan() {
        if (cover == null) {
            return;
        }
        setCoverageArrow(cover);
    }
    
    void updateCoverage() {
        switch(role) {
            case Role.CoverZone: {
                updateCoverageZone();
                break;
            }
            case Role.CoverMan: {
                updateCoverageMan();
                break;
            }
        }
    }

    void setCoverageArrow(FootballReceiver runner) {
        if (spriteCoverArrow == null) {
            return;
        }
        Vector3 dir = runner.mTransform.position - mTransform.position;
        Vector3 nDir = dir.normalized;
        setCoverageArrow(nDir);
    }

    void setCoverageArrow(Vector3 dir) {
        if (spriteCoverArrow == null) {
            return;
        }
        // The angle is measured from the direction to world forward about the up axis, so a
        // receiver straight ahead gives 0; the X of 90 lays the sprite flat on the ground and Z
        // spins it.
        float angle = Vector3.SignedAngle(dir, Vector3.forward, Vector3.up);
        spriteCoverArrow.transform.eulerAngles = new Vector3(90,0,angle);
    }

    public void startCoverage() {
        setState(State.Covering);
    }

	public void reset() {
        setState(State.Ready);
	}
    
	/// <summary>
	/// Mirrors the whole summed X for the left side and flattens Y to 0, e.g. zonePos (4,0,8) plus
	/// a scrimmage point (0,0,20) on the left side gives (-4,0,28).
	/// </summary>
	public void moveToCoverageStart() {
        Vector3 offsLOS = zonePos + lineOfScrimmage;
        if (!sideRight) {
            offsLOS.x = -offsLOS.x;
        }
        Vector3 pos = new Vector3(offsLOS.x, 0, offsLOS.z);
		mRB.MovePosition(pos);
	}

    public void setRole(Role newRole, bool sideR) {
        sideRight = sideR;
        role = newRole;
    }

    /// <summary>
    /// Animated moves go through MovePosition so physics interpolates toward the spot on the next
    /// step; otherwise the body teleports at once.
    /// </summary>
    public void moveTo(Vector3 newPos, bool animated) {
        if (animated) {
            mRB.MovePosition(newPos);
        } else {
            mRB.position = newPos;
        }
    }

    public void setLineOfScrimmage(Vector3 newLOS, bool moveTo) {
        lineOfScrimmage = newLOS;
        if (moveTo) {
            mRB.position = newLOS;
        }
    }

    /// <summary>
    /// Only reacts while overrideCatch is on, and only if setCaught returns true, which keeps a
    /// ball from being claimed twice; a delegate must be set before this fires.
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
                gameDelegate.ballIntercepted(ball, this);
            }
        }
    }

    /// <summary>
    /// Editor-only helper that lazily finds the collider and outlines its radius in red.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (mCol == null) {
            mCol = gameObject.GetComponent<CapsuleCollider>();
        }
        if (mCol != null) {
            Gizmos.color = Colors.red(1f);
            Gizmos.DrawWireSphere(transform.position, mCol.radius);
        }
    }
} //class FootballDefender
