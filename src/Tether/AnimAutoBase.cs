/*
 * Base MonoBehaviour for animations that drive themselves, with time read from a TimeModel
 * channel. Awake caches the transform and rigidbodies, then calls the init hook; OnEnable either
 * plays or stops. Each frame, subclasses call updateLocalTime and then getOffsetTime, and feed the
 * result to Anim.getPct. updateTime and updateVector are a separate path that works from absolute
 * time since startTime, scaled by controlSpeed, which setDifficulty sets.
 */
using UnityEngine;

namespace Tether
{
public class AnimAutoBase : MonoBehaviour, ISpeedControl {
    public TimeModel.Channel timeChannel = TimeModel.Channel.Level;
    [Header("Time Controls")]
    public float animPeriod = 1f;
    /// <summary>
    /// Speed multiplier set by setDifficulty; updateVector uses its magnitude, and a negative value
    /// swaps the endpoints.
    /// </summary>
    protected float controlSpeed = 1f;
    public bool looping = true;
    protected bool playing = true;

    /// <summary>
    /// Speed multipliers at difficulty 0, 0.5 and 1 (x, y, z).
    /// </summary>
    public Vector3 animSpeedupEasyMedHard = new Vector3(1f, 1.2f, 1.5f);
    public Anim.Modes animMode = Anim.Modes.Linear;
    public bool animReflected = true;
    // internal
	protected Transform mTransform;
    protected Rigidbody mRB;
    protected Rigidbody2D mRB2D;

    protected float startTime;

    public bool autoPlay;
    protected bool animReverse;
    /// <summary>
    /// Time within the current period; it counts down while animReverse is set.
    /// </summary>
    protected float localTime;

    /// <summary>
    /// Phase shift given as a fraction of animPeriod; getOffsetTime applies it.
    /// </summary>
    public float animPeriodOffset;

    public AnimationCurve animCurve;

    /// <summary>
    /// init runs after the cached references are set, so overrides can use them.
    /// </summary>
    void Awake() {
		mTransform = transform;
        mRB = GetComponent<Rigidbody>();
        mRB2D = GetComponent<Rigidbody2D>();
        init();
    }

    protected virtual void init() {
    }

    void OnEnable() {
        if (looping || autoPlay) {
            play();
        }
        else {
            stop();
        }
    }

    /// <summary>
    /// Resets the start time on the chosen channel and restarts local time going forward.
    /// </summary>
    public virtual void play() {
        startTime = TimeModel.Instance.timeSinceLoad(timeChannel);
        playing = true;
        localTime = 0f;
        animReverse = false;
    }

    public virtual void stop() {
        playing = false;
    }

    protected float getTimeDelta() {
        return TimeModel.Instance.timeSinceLoad(timeChannel) - startTime;
    }

    /// <summary>
    /// Forward or backward progress through the period. It bounces at the ends when animReflected
    /// is set, and stops non-looping animations at the end. A looping animation that is not
    /// reflected keeps counting past animPeriod; getOffsetTime wraps that with a modulo.
    /// </summary>
    public virtual void updateLocalTime() {
        // LocalTime
        if (animReverse) {
            localTime -= TimeModel.Instance.deltaTime(timeChannel);
            if (localTime <= 0f) {
                if (looping) {
                    // Mirrors the overshoot: localTime -0.02 becomes 0.02 and the direction flips
                    // to forward.
                    localTime = -localTime; // to get overshoot
                    animReverse = false;
                }
                else {
                    stop();
                }
            }
        }
        else {
            localTime += TimeModel.Instance.deltaTime(timeChannel);
            if (localTime >= animPeriod) {
                if (animReflected) {
                    // Reflects the overshoot back into the period: with animPeriod 1, localTime
                    // 1.05 becomes 0.95 and starts counting down.
                    localTime = animPeriod - (localTime - animPeriod);
                    animReverse = true;
                }
                else if (!looping) {
                    stop();
                }
            }
        }
    }

    /// <summary>
    /// Applies the phase offset with at most one fold. With animPeriod 2 and animPeriodOffset 0.25,
    /// the shift is 0.5, so a forward localTime of 1.8 becomes 2.3. That folds to 1.7 when
    /// reflected, or wraps to 0.3 when not. In reverse the shift is subtracted, since time runs
    /// backward.
    /// </summary>
    protected float getOffsetTime() {
    	var lt = localTime;
        var offsetTime = animPeriod * animPeriodOffset;
    	if (animReverse) {
    		lt -= offsetTime;
    		if (lt <= 0f) {
    			lt = -lt;
    		}
    	}
    	else {
    		lt += offsetTime;
    		if (lt >= animPeriod) {
    			if (animReflected) {
    				lt = animPeriod - (lt - animPeriod);
    			}
                else {
                    lt %= animPeriod;
                }
    		}
    	}
        return lt;
    }
    
    //for anims in FixedUpdate()
    protected virtual bool updateTime(float period, bool reflected) {
        // Only playing, non-looping animations are timed here. They stop after one period, or two
        // when reflected, and still return true on the frame they stop.
        if (playing && !looping) {
            var timeDelta = getTimeDelta();
            var totalTime = period * (reflected ? 2f : 1f);
            if (timeDelta >= totalTime) {
                stop();
            }
            return true;
        }
        return false;
    }

    //for anims in FixedUpdate()
    protected Vector3 updateVector(float period, Anim.Modes mode, bool reflected, Vector3 minVec, Vector3 maxVec, float periodOffset=0f) {
        float pct;
        
        // Absolute time since play, so this path does not use localTime or animReverse.
        var newTime = TimeModel.Instance.timeSinceLoad(timeChannel) - startTime;
        
        // periodOffset is in seconds and is added before the speed scale, so it gets scaled too.
        var movingTime = Mathf.Abs(controlSpeed) * (newTime + periodOffset);

        var remainderTime = movingTime % period;
        
        if (reflected) {
            if ((Mathf.FloorToInt(movingTime / period) & 1) == 1) {
                pct = Anim.getPct(period - remainderTime, period, mode);
            }
            else {
                pct = Anim.getPct(remainderTime, period, mode);
            }
        }
        else {
            pct = Anim.getPct(remainderTime, period, mode);
        }

        // A negative speed plays the same curve from maxVec to minVec.
        if (controlSpeed < 0f) {
            return Vector3.LerpUnclamped(maxVec, minVec, pct);
        }

        return Vector3.LerpUnclamped(minVec, maxVec, pct);
    }

    float difficultyPct;
    /// <summary>
    /// Piecewise lerp through the three speeds. With the defaults, 0.25 gives Lerp(1, 1.2, 0.5) =
    /// 1.1 and 0.75 gives Lerp(1.2, 1.5, 0.5) = 1.35. Mathf.Lerp clamps, so values outside 0..1 pin
    /// to the easy or hard speed.
    /// </summary>
    public void setDifficulty(float newPct) {
        difficultyPct = newPct;
        if (newPct > 0.5f) {
            // med to hard
            controlSpeed = Mathf.Lerp(animSpeedupEasyMedHard.y, animSpeedupEasyMedHard.z, (difficultyPct - 0.5f)*2f);
        }
        else {
            // easy to medium
            controlSpeed = Mathf.Lerp(animSpeedupEasyMedHard.x, animSpeedupEasyMedHard.y, difficultyPct * 2f);
        }
    }

}
}
