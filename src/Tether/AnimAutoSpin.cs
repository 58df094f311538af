/*
 * Rotates a transform each frame while playing, in one of two modes: a constant spin when
 * spinSpeed is non-zero, or an oscillation between animMin and animMax computed by the base
 * class's time and vector helpers. The angles captured in init are restored every time the
 * component is enabled, before play or stop is chosen.
 */
using UnityEngine;

namespace Tether {
public class AnimAutoSpin : AnimAutoBase {
    public Vector3	animMin = Vector3.zero;
    public Vector3	animMax = Vector3.one * Mathf.PI;
    public Vector3	spinSpeed = Vector3.zero;

    /// <summary>
    /// Captured in init and written back in OnEnable, so each enable starts from the same pose.
    /// </summary>
    private Vector3 startAngles;

    protected override void	init() {
        base.init();
        startAngles = mTransform.localEulerAngles;
    }

    void OnEnable() {
        mTransform.localEulerAngles = startAngles;
        if ( looping || autoPlay ) {
            play();
        } else {
            stop();
        }
    }

    void Update() {
        if ( playing ) {
            // Any non-negligible spinSpeed selects continuous spin, and animMin, animMax and
            // animMode are then ignored.
            if ( spinSpeed.sqrMagnitude > Mathf.Epsilon ) {
                updateTime(animPeriod, false);
                // With a 2D rigidbody only spinSpeed.z is applied, to its rotation; the x and y
                // components have no effect.
                if ( mRB2D != null ) {
                    mRB2D.rotation += spinSpeed.z * controlSpeed * TimeModel.Instance.deltaTime(timeChannel);
                } else {
                    mTransform.localEulerAngles += spinSpeed * controlSpeed * TimeModel.Instance.deltaTime(timeChannel);
                }
            } else {
                updateTime(animPeriod, animReflected);
                mTransform.localEulerAngles = updateVector(animPeriod, animMode, animReflected, animMin, animMax, animPeriodOffset);
            }
        }
    }
}
}
