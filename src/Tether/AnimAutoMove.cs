/*
 * Moves the local position between animMin and animMax each frame while playing, using the offset
 * local time from AnimAutoBase and the chosen easing.
 */
using UnityEngine;

namespace Tether
{
public class AnimAutoMove : AnimAutoBase {

    public Vector3 animMin = Vector3.zero;
    public Vector3 animMax = Vector3.one;

    void Update() {
        if (playing) {
            updateLocalTime();
            updateMove();
        }
    }

    void updateMove() {
        //only works for non-physics objects.

        var pct = Anim.getPct(getOffsetTime(), animPeriod, animMode, animCurve);
        // Unclamped, so spring modes overshoot past animMin and animMax.
        mTransform.localPosition = Vector3.LerpUnclamped(animMin, animMax, pct);
    }
}

}
