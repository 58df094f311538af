/*
 * Runs one ball through five states: Ready, Aiming, Flying, Paused and Scoring. Drag input moves
 * it from Ready to Aiming, and while aiming each frame smooths the drag into a shot power and
 * direction. It also draws a dotted preview arc by stepping its own gravity and bounce simulation
 * against boundary and obstacle layers. Releasing with positive power switches to Flying, hands
 * the velocity to the Rigidbody2D and reports the shot to the game delegate. While Flying,
 * collisions are counted per shot and a lagging position tracker reports the ball as stuck.
 * `setReady` clears the per-shot counters before the next shot.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class Basketball : MonoBehaviour {
    /// <summary>
    /// Scoring is declared here, but `setState` gives it no case, so entering it only changes the
    /// stored value.
    /// </summary>
    public enum State { Ready, Aiming, Flying, Paused, Scoring }
    public Color colorNormal = Colors.orangeLt();
    public Color colorMoney = Colors.white();
    /// <summary>
    /// Bounces the preview arc follows; the simulation stops at the hit after this many, so 1 shows
    /// one bounce and ends at the second contact.
    /// </summary>
    public int aimShowBounces = 1;
    public float aimCursorScaleDefault = 1f;
    public float aimCursorScaleGrow = 1f;
    public float aimCursorScaleGrowSpeed = 1f;
    /// <summary>
    /// Degrees per second the start cursor turns while the drag is too short to give any power.
    /// </summary>
    public float aimCursorCancelSpin = 90f;

    [Header("Shot parameters")]
    public float shotSpin = 10f;
    /// <summary>
    /// Launch speed range: shot power 0 gives x and power 1 gives y.
    /// </summary>
    public Vector2 shotSpeedMinMax = new Vector2(5f, 50f);

    [Header("Aiming Parameters")]
    public Tether.Anim.Modes aimPowerMode = Tether.Anim.Modes.Linear;
    public Vector2 aimAlphaMinMax = new Vector2(1f, 0.6f);
    /// <summary>
    /// Aim power values mapped to dot alpha 0 and 1, for example power 0.25 with (0.1, 0.4) gives
    /// alpha 0.5.
    /// </summary>
    public Vector2 aimPowerAlphaMinMax = new Vector2(0.1f, 0.4f);
    /// <summary>
    /// Seconds of simulated flight between preview dots, rising linearly from min at the first gap
    /// to max at the last.
    /// </summary>
    public float aimStepTimeMin = 0.05f;
    public float aimStepTimeMax = 0.1f;
    /// <summary>
    /// SmoothDamp time for the tracked aim point, so the actual shot lags the finger slightly while
    /// the preview arc follows it directly.
    /// </summary>
    public float aimTrackSpeed = 0.05f;

    [Header("World aim parameters")]
    public Vector2 aimPowerRangeWorld = new Vector2(2.5f, 7.5f);

    [Header("Stuck Detection")]
    public float stuckDistance = 1f;
    /// <summary>
    /// SmoothDamp time for the stuck tracker; a larger value makes the tracker trail further behind
    /// a moving ball.
    /// </summary>
    public float stuckTimeTolerance = 3f;
    public float stuckTimeMin = 3f;

    [HideInInspector]
    public Transform mTransform;
    [HideInInspector]
    public Rigidbody2D mRB;
    [HideInInspector]
    public CircleCollider2D mCol;
    public PhysicsMaterial2D materialNormal;
    public PhysicsMaterial2D materialInNet;

    [Header("Display components")]
    public SpriteRenderer sprite;
    public Sprite spriteNormal;
    public Sprite spriteMoney;
    /// <summary>
    /// Points at either `trailDefault` or `trailMoney`, chosen by `setMoneyball`, which `Awake`
    /// calls so it is set before `reset` or `Deactivate` use it.
    /// </summary>
    private TrailRenderer trail;
    public TrailRenderer trailDefault;
    public TrailRenderer trailMoney;
    public GameObject fireParent;
    private ParticleSystem fireVFX;

    [Header("Aim display")]
    public GameObject aimSpriteParent;
    public Transform[] aimTransforms;
    public SpriteRenderer[] aimSprites;
    public float aimPower;
    public Vector3 aimDir;
    public float shootPower;
    public Vector3 shootDir;
    public Color aimColorStart;
    public Color aimColorEnd;
    public Transform aimCursorStart;
    public Transform aimCursorEnd;
    bool aimCursorGrowing = false;

    [HideInInspector]
    public State state = State.Ready;
    float stateTime = 0f;

    public AnimationCurve aimPowerCurve;

    /// <summary>
    /// Colliders touched during the current shot; membership decides whether a bank or bounce
    /// counts as new, and `setReady` empties it.
    /// </summary>
    HashSet<BasketballCollider> hitColliders = new HashSet<BasketballCollider>();

    RaycastHit2D[] raycastHits = new RaycastHit2D[8];

    Vector2 aimStartInput;
    Vector3 aimStartWorld;
    Vector3 aimEndWorld;
    Vector3 aimTrackVel;
    /// <summary>
    /// Smoothed aim end point that chases `aimEndWorld`; the shot power and direction come from
    /// this, not from the raw drag.
    /// </summary>
    Vector3 aimTrackPos;

    float stuckTime = 0;
    Vector3 stuckVel;
    Vector3 stuckTrackPos;

    [HideInInspector]
    public bool isMoney;
    [HideInInspector]
    public bool onFire;

    [HideInInspector]
    public int activeShotBanks;
    [HideInInspector]
    public int activeShotBounces;
    [HideInInspector]
    public int activeShotRimHits;

    /// <summary>
    /// Body motion saved by `pause` because the Paused state turns simulation off, restored by
    /// `unpause`.
    /// </summary>
    Vector2 velOnSleep;
    float angVelOnSleep;
    State stateOnSleep;

    IBasketballGameDelegate gameDelegate;

    #region Lifecycle

    void Awake() {
        mTransform = transform;
        mRB = gameObject.GetComponent<Rigidbody2D>();
        mCol = gameObject.GetComponent<CircleCollider2D>();
        // The fire particle system is looked up once under `fireParent`, which `Deactivate` later
        // clears.
        fireVFX = fireParent.GetComponentInChildren<ParticleSystem>();
        aimSpriteParent.Deactivate();
        aimCursorStart.gameObject.Deactivate();
        aimCursorEnd.gameObject.Deactivate();
        // Colours the aim dots at full alpha so they have a defined colour before the first aim.
        setAimTargetColor(1f);

        clearOnFire();
        // Also picks the active trail, which later trail clears depend on.
        setMoneyball(false);
    }

    /// <summary>
    /// Removes the ball from play: fire state, particles and trail are cleared before the object is
    /// switched off, so nothing remains on screen when it is reused.
    /// </summary>
    public void Deactivate() {
        onFire = false;
        fireVFX.Clear();
        trail.Clear();
        fireParent.Deactivate();
        gameObject.Deactivate();        
    }

    public void setMoneyball(bool enabled) {
        isMoney = enabled;

        if (isMoney) {
            sprite.sprite = spriteMoney;
            sprite.color = colorMoney;
            trail = trailMoney;
            trailDefault.enabled = false;
            trailMoney.enabled = true;
        } else {
            sprite.sprite = spriteNormal;
            sprite.color = colorNormal;
            trail = trailDefault;
            trailDefault.enabled = true;
            trailMoney.enabled = false;
        }
    }

    /// <summary>
    /// Applies a state change: the aim visuals are hidden whenever the previous state was Aiming,
    /// then the body is set up for the new state. The result is true for every state shown, so
    /// callers that test it always proceed.
    /// </summary>
    bool setState(State newState) {
        State prevState = state;

        // Runs even for Aiming to Aiming, which then turns the same objects straight back on
        // below.
        if (prevState == State.Aiming) {
            aimSpriteParent.Deactivate();
            aimCursorStart.gameObject.Deactivate();
            aimCursorEnd.gameObject.Deactivate();
        }

        switch (newState) {
            case State.Paused: {
                mRB.simulated = false;
            } break;
            // Ready and Aiming freeze the ball in place with simulation off so it cannot fall
            // while the player aims.
            case State.Ready: {
                mRB.angularVelocity = 0f;
                mRB.velocity = Vector2.zero;
                mRB.simulated = false;
            } break;
            case State.Aiming: {
                mRB.angularVelocity = 0f;
                mRB.velocity = Vector2.zero;
                mRB.simulated = false;
                aimSpriteParent.Activate();
                aimCursorStart.gameObject.Activate();
                aimCursorEnd.gameObject.Activate();
                aimCursorGrowing = false;
                aimCursorStart.localScale = Vector3.one;
            } break;
            // Starting to fly resets the stuck tracker at the current position so earlier
            // stillness is not counted.
            case State.Flying: {
                mRB.simulated = true;
                stuckTime = 0f;
                stuckVel = Vector3.zero;
                stuckTrackPos = mTransform.position;
            } break;
        }

        state = newState;
        return true;
    }

    public void setDelegate(IBasketballGameDelegate newDel) {
        gameDelegate = newDel;
    }

    public void hitTrigger(BonusTrigger trigger) {
        gameDelegate.ballHitBonusTrigger(this, trigger);
    }

    public void setOnFire() {
        onFire = true;
        fireParent.Activate();
    }

    public void clearOnFire() {
        onFire = false;
        fireParent.Deactivate();
    }

    /// <summary>
    /// Detects a ball that has stopped making progress. A tracker point trails the ball through
    /// SmoothDamp. A ball that keeps moving stays ahead of it, while one that hovers lets the
    /// tracker close within `stuckDistance`. The time spent close is then summed, and past
    /// `stuckTimeMin` the delegate is told on each such frame until the ball pulls away or leaves
    /// Flying.
    /// </summary>
    void updateStuckTracker() {
        float dt = TimeModel.Instance.deltaTime(TimeModel.Channel.Player);

        // The max speed of `float.MaxValue` leaves only the smoothing time to limit how fast the
        // tracker follows; it uses the Player time channel.
        stuckTrackPos = Vector3.SmoothDamp(stuckTrackPos, mTransform.position, ref stuckVel, stuckTimeTolerance, float.MaxValue, dt);

        if ((mTransform.position - stuckTrackPos).magnitude < stuckDistance) {
            stuckTime += dt;
            // With the defaults, 3 seconds of staying within 1 unit of the tracker triggers
            // `ballStuck`.
            if (stuckTime > stuckTimeMin) {
                gameDelegate.ballStuck(this);
            }
        } else {
            stuckTime = 0;
        }
    }

    void Update() {
        switch (state) {
            case State.Aiming: {
                updateAimTracking();
                plotAimTarget();
            } break;
            case State.Flying: {
                updateStuckTracker();
            } break;
        }

        // Counts time in every state, including Paused, using the Player time channel.
        stateTime += TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
    }

    #endregion

    #region External control

    /// <summary>
    /// Saves the live velocity and the state before `setState` switches simulation off; calling it
    /// again while paused is ignored so the saved values are not overwritten.
    /// </summary>
    public void pause() {
        if (state == State.Paused) {
            return;
        }
        stateOnSleep = state;
        velOnSleep = mRB.velocity;
        angVelOnSleep = mRB.angularVelocity;
        mRB.Sleep();
        setState(State.Paused);
    }

    public void unpause() {
        if (state != State.Paused) {
            return;
        }
        // The state is restored before the velocity because `setState` zeroes velocity for Ready
        // and Aiming and restarts the stuck tracker for Flying; the saved motion is applied
        // afterward.
        setState(stateOnSleep);
        mRB.velocity = velOnSleep;
        mRB.angularVelocity = angVelOnSleep;
        mRB.WakeUp();
    }

    /// <summary>
    /// Reactivates the object and clears any old trail streak before returning to Ready; shot
    /// counters are left to `setReady`.
    /// </summary>
    public void reset() {
        gameObject.Activate();
        if (trail != null) {
            trail.Clear();
        }
        setState(State.Ready);
    }


    #endregion

    #region Input

    /// <summary>
    /// Begins aiming from a screen input position. Start, end and tracked points all start at the
    /// same world position, so power starts at 0.
    /// </summary>
    public bool dragStart(Vector2 inputPos) {

        if (!setState(State.Aiming)) {
            return false;
        }

        aimStartInput = inputPos;
        aimStartWorld = BasketballCamera.instance.worldPos(inputPos);
        aimEndWorld = aimStartWorld;
        aimTrackVel = Vector3.zero;
        aimTrackPos = aimStartWorld;
        aimCursorStart.position = aimStartWorld;
        aimCursorEnd.position = aimStartWorld;

        aimPower = 0f;
        // Default direction until the first tracking update replaces it.
        aimDir = Vector2.up;
        shootPower = 0f;
        shootDir = aimDir;
        return true;
    }

    /// <summary>
    /// Ready or Aiming: a flying, paused or scoring ball ignores new drags.
    /// </summary>
    public bool canDrag() {
        return state == State.Ready || state == State.Aiming;
    }

    /// <summary>
    /// Stores the latest drag end in world space; tracking normally runs from `Update`, and
    /// `forceUpdate` runs it immediately so a release uses the final position.
    /// </summary>
    public bool dragUpdate(Vector2 inputPos, bool forceUpdate = false) {
        // Direction is opposite of drag direction
        if (state != State.Aiming) {
            return false;
        }
        aimEndWorld = BasketballCamera.instance.worldPos(inputPos);

        if (forceUpdate) {
            updateAimTracking();
        }

        return true;
    }

    public void dragEnd(Vector2 inputPos) {
        if (state != State.Aiming) {
            return;
        }

        // The check uses the power from the last frame's tracking, so a drag shorter than the
        // minimum range cancels back to Ready instead of shooting.
        if (aimPower <= 0) {
            aimCancel();
            return;
        }

        // The final position is applied and tracked before release so the shot reflects where the
        // finger lifted.
        dragUpdate(inputPos, true);
        aimRelease();
    }

    public void cancelDrag() {
        aimCancel();
    }

    void aimCancel() {
        setState(State.Ready);
    }

    void aimRelease() {
        if (!setState(State.Flying)) {
            return;
        }
        shootBall();
    }

    /// <summary>
    /// Sets spin and launch velocity from the tracked shot values, then notifies the delegate. An x
    /// of exactly 0 spins positive.
    /// </summary>
    void shootBall() {
        // The side the ball is shot toward decides which way it spins.
        if (shootDir.x < 0) {
            mRB.angularVelocity = -shotSpin;
        } else {
            mRB.angularVelocity = shotSpin;
        }
        // With the default range (5, 50), shot power 0.5 gives a speed of 27.5.
        float shootSpeed = Mathf.Lerp(shotSpeedMinMax.x, shotSpeedMinMax.y, shootPower);
        mRB.velocity = shootDir * shootSpeed;
        gameDelegate.ballShot(this);
    }

    #endregion

    #region Aim plot

    /// <summary>
    /// Animates the start cursor each frame. With no power it spins and aims for the grown scale;
    /// otherwise `aimCursorGrowing` picks the target. Scale moves toward the target at a fixed rate
    /// per second and stops exactly on it, so it never overshoots.
    /// </summary>
    void updateAimTargetScale() {

        float dt = TimeModel.Instance.deltaTime(TimeModel.Channel.Player);
        float targetScale;
        if (aimPower <= 0) {
            // Spin around
            Vector3 euler = aimCursorStart.localEulerAngles;
            euler.z += aimCursorCancelSpin * dt;
            aimCursorStart.localEulerAngles = euler;

            targetScale = aimCursorScaleGrow;
        } else {
            targetScale = aimCursorGrowing ? aimCursorScaleGrow : aimCursorScaleDefault;
        }
        // Only the x scale is read, since the cursor is always written with uniform scale below.
        float curScale = aimCursorStart.localScale.x;
        if (curScale < targetScale) {
            curScale += aimCursorScaleGrowSpeed * dt;
            if (curScale > targetScale) {
                curScale = targetScale;
            }
        } else if (curScale > targetScale) {
            curScale -= aimCursorScaleGrowSpeed * dt;
            if (curScale < targetScale) {
                curScale = targetScale;
            }
        }
        aimCursorStart.localScale = Vector3.one * curScale;
    }

    /// <summary>
    /// Turns the drag into two results. Shot power and direction come from the smoothed point.
    /// Preview power and direction come from the raw drag, so the arc responds at once when the
    /// player pulls back. The direction is from the drag end back to the start, so the ball flies
    /// opposite the pull.
    /// </summary>
    void updateAimTracking() {
        aimCursorEnd.position = aimEndWorld;
        aimTrackPos = Vector3.SmoothDamp(aimTrackPos, aimEndWorld, ref aimTrackVel, aimTrackSpeed);
        Vector3 dir = aimStartWorld - aimTrackPos;
        // Distance is mapped into the world power range and clamped: with (2.5, 7.5), a 5 unit
        // pull gives 0.5, and anything up to 2.5 gives 0.
        float dist = Mathf.Clamp01((dir.magnitude - aimPowerRangeWorld.x) / (aimPowerRangeWorld.y - aimPowerRangeWorld.x));
        // The 0 to 1 value is reshaped by the chosen mode or curve before it is used as power.
        shootPower = Tether.Anim.getPct(dist, 1f, aimPowerMode, aimPowerCurve);
        shootDir = dir.normalized;

        // We're also calculating the arc using the true distance to allow better tracking of when we dragged back
        Vector3 dragDir = aimStartWorld - aimEndWorld;
        float dragDist = Mathf.Clamp01((dragDir.magnitude - aimPowerRangeWorld.x) / (aimPowerRangeWorld.y - aimPowerRangeWorld.x));
        aimPower = Tether.Anim.getPct(dragDist, 1f, aimPowerMode, aimPowerCurve);
        aimDir = dragDir.normalized;
    }

    void predictAimArc() {

    }

    /// <summary>
    /// Draws the preview arc for the current raw aim. Gravity and bounces are stepped at a fixed 60
    /// Hz. A dot is placed each time the next spacing interval of simulated time runs out. The walk
    /// stops when every dot is placed, the bounce budget is spent, or the summed display time ends,
    /// and unused dots are hidden.
    /// </summary>
    void plotAimTarget() {


        Vector2 pos = mRB.position;
        updateAimTargetScale();
        // Without power the arc is hidden, but the cursor scale above still updates so the cancel
        // spin shows.
        if (aimPower <= 0) {
            aimSpriteParent.Deactivate();
            return;
        }


        // Dot transparency follows power so weak pulls draw a faint arc.
        float alphaT = Mathf.Clamp01((aimPower - aimPowerAlphaMinMax.x) / (aimPowerAlphaMinMax.y - aimPowerAlphaMinMax.x));
        setAimTargetColor(alphaT);

        aimSpriteParent.Activate();
        const float stepSpeed = 1f / 60f; // 60 hz
        int bouncesLeft = aimShowBounces;
        int spriteIndex = 0;
        // Only boundary and obstacle layers are cast against, so other objects do not bend the
        // preview.
        LayerMask mask = LayerModel.MaskIn(LayerModel.Presets.Boundary) | LayerModel.MaskIn(LayerModel.Presets.Obstacle);
        // World radius of the ball, assuming uniform scale through the x axis.
        float radius = mCol.radius * mTransform.localScale.x;

        float speed = Mathf.Lerp(shotSpeedMinMax.x, shotSpeedMinMax.y, aimPower);
        Vector2 vel = aimDir * speed;

        float displayTime = 0;
        // Used as the divisor so spacing runs from min at index 0 to max at the last dot. For
        // example, three dots with 0.05 and 0.1 give a display time of 0.05 + 0.075 + 0.1 = 0.225
        // seconds.
        float lastSpriteIndex = aimTransforms.Length - 1;
        for (int i = 0; i < aimTransforms.Length; i++) {
            // Estimate how long we'll display them, used to decide when to produce sprites
            displayTime += Mathf.Lerp(aimStepTimeMin, aimStepTimeMax, i / lastSpriteIndex);
        }
        // Countdown to the next dot, starting with the first spacing.
        float stepDist = aimStepTimeMin;
        float t = 0;
        while (t < displayTime) {
            t += stepSpeed;
            // Velocity is updated before position, matching the body's gravity scale.
            vel += Physics2D.gravity * mRB.gravityScale * stepSpeed;
            // distance = rate * time
            Vector2 deltaPos = vel * stepSpeed;
            float deltaDist = deltaPos.magnitude;
            // The ball circle is swept along this step's movement so thin walls are not skipped.
            int nHits = Physics2D.CircleCastNonAlloc(pos, radius, deltaPos.normalized, raycastHits, deltaDist, mask);
            if (nHits > 0) {
                bool didIt = false;
                for (int i = 0; !didIt && i < nHits; i++) {
                    RaycastHit2D hit = raycastHits[i];
                    // Trigger colliders on the masked layers are passed over; only the first solid
                    // hit of the step is treated as a bounce.
                    if (hit.collider.isTrigger) {
                        continue;
                    }
                    --bouncesLeft;
                    didIt = true;
                    // The simulated ball is placed at the contact pushed out by its radius, and
                    // the rest of the step's travel is dropped.
                    pos = hit.point + hit.normal * radius;
                    // A missing material counts as bounciness 1, and the larger of the two values
                    // is used.
                    float circMat = (mCol.sharedMaterial == null ? 1f : mCol.sharedMaterial.bounciness);
                    float boxMat = (hit.collider.sharedMaterial == null ? 1f : hit.collider.sharedMaterial.bounciness);
                    float mat = Mathf.Max(circMat, boxMat);
                    // `ReflectBounce` turns the velocity about the hit normal, scaled by the
                    // chosen bounciness.
                    vel = vel.ReflectBounce(hit.normal, mat);
                }
                if (!didIt) {
                    pos += deltaPos;
                }
            } else {
                pos += deltaPos;
            }

            // Spacing is measured in simulated seconds, one 60 Hz step at a time.
            stepDist -= stepSpeed;
            if (stepDist <= 0) {
                // Time to show the next sprite!
                aimTransforms[spriteIndex].gameObject.Activate();
                aimTransforms[spriteIndex].position = new Vector3(pos.x, pos.y, 0);
                spriteIndex++;
                if (spriteIndex >= aimTransforms.Length) {
                    // All the used dots for display are placed
                    break;
                }
                // The next spacing grows with the dot index, spreading dots further apart along
                // the arc.
                stepDist = Mathf.Lerp(aimStepTimeMin, aimStepTimeMax, spriteIndex / lastSpriteIndex);
            }

            // Negative means the budget is spent: with `aimShowBounces` at 1, the arc continues
            // after the first hit and ends at the second.
            if (bouncesLeft < 0) {
                // Have bounced enough times
                break;
            }
        }
        // Dots not reached this frame are hidden so none are left over from a longer arc.
        while (spriteIndex < aimTransforms.Length) {
            aimTransforms[spriteIndex].gameObject.Deactivate();
            spriteIndex++;
        }
    }

    /// <summary>
    /// Fades each aim sprite from start to end colour along the array, with both colours' alpha
    /// scaled by `alphaScale`.
    /// </summary>
    void setAimTargetColor(float alphaScale) {
        float colorPct = 0f;
        float colorPctScale = 1f / aimSprites.Length;

        Color startColor = aimColorStart;
        Color endColor = aimColorEnd;
        startColor.a *= alphaScale;
        endColor.a *= alphaScale;

        for (int i = 0; i < aimSprites.Length; i++) {
            // Sprite i gets blend i / count, so four sprites get 0, 0.25, 0.5 and 0.75, and the
            // last never reaches the full end colour.
            aimSprites[i].color = Color.Lerp(startColor, endColor, colorPct);
            colorPct += colorPctScale;
        }
    }

    #endregion

    #region Debug

    // Physics event listeners
    void OnCollisionEnter2D(Collision2D coll) {
        // Colliders without `BasketballCollider` are ignored. Banks and bounces count each
        // distinct collider once per shot, while rim hits count every contact. The delegate is
        // notified on every contact regardless.
        BasketballCollider basketCol = coll.gameObject.GetComponent<BasketballCollider>();

        if (basketCol != null) {
            bool hitNewObject = hitColliders.Add(basketCol);

            switch (basketCol.type) {

                case BasketballCollider.Type.Backboard: {
                    if (hitNewObject) {
                        activeShotBanks++;
                    }
                    gameDelegate.ballHitBackboard(this, coll.gameObject);
                } break;

                case BasketballCollider.Type.Rim: {
                    activeShotRimHits++;
                    gameDelegate.ballHitRim(this, coll.gameObject);
                } break;

                case BasketballCollider.Type.Obstacle: {
                    if (hitNewObject) {
                        activeShotBounces++;
                    }
                    gameDelegate.ballHitObstacle(this, coll.gameObject);
                } break;

                // Net, Kill and any other type are reported as boundary hits.
                default: {
                    if (hitNewObject) {
                        activeShotBounces++;
                    }
                    gameDelegate.ballHitBoundary(this, coll.gameObject);
                } break;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        BasketballCollider basketCol = col.GetComponent<BasketballCollider>();

        if (basketCol != null) {
            BasketballCollider.Type type = basketCol.type;
        }
    }

    /// <summary>
    /// Prepares a new shot: the ball is frozen in Ready, the per-shot counts and touched set are
    /// cleared, and the normal physics material is restored.
    /// </summary>
    public void setReady() {
        setState(State.Ready);

        activeShotBanks = 0;
        activeShotBounces = 0;
        activeShotRimHits = 0;
        hitColliders.Clear();
        mCol.sharedMaterial = materialNormal;
    }

    /// <summary>
    /// Switches to the in-net material; `setReady` switches back.
    /// </summary>
    public void setInNet() {
        mCol.sharedMaterial = materialInNet;
    }

    #region Gizmos

    /// <summary>
    /// Editor view of stuck tracking while flying: a green line when not accumulating, and a red
    /// line plus a sphere that grows to radius 2 as stuck time reaches the threshold.
    /// </summary>
    void OnDrawGizmos() {
        // Draw ball stuck tracking info
        if (state == State.Flying) {
            if (stuckTime > 0) {
                Gizmos.color = Colors.red();
                Gizmos.DrawLine(transform.position, stuckTrackPos);
                Gizmos.DrawWireSphere(transform.position, 2f * (stuckTime / stuckTimeMin));
            } else {
                Gizmos.color = Colors.green();
                Gizmos.DrawLine(transform.position, stuckTrackPos);
            }
        }
    }

    #endregion

    #endregion
}
