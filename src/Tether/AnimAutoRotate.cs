/*
 * Sets local Euler angles between animMin and animMax each frame while playing, eased from the
 * base class's offset local time.
 */
using UnityEngine;

namespace Tether
{
public class AnimAutoRotate : AnimAutoBase {

    public Vector3 animMin = Vector3.zero;
    public Vector3 animMax = Vector3.one;

    void Update() {
        if (playing) {
            updateLocalTime();
            updateRotate();
        }
    }

    void updateRotate() {
        //only works for non-physics objects.
        var pct = Anim.getPct(getOffsetTime(), animPeriod, animMode, animCurve);
        // Lerps each Euler component on its own, so large ranges spin the long way rather than
        // taking the shortest rotation.
        mTransform.localEulerAngles = Vector3.LerpUnclamped(animMin, animMax, pct);
    }
}
}
