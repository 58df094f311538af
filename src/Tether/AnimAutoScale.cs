/*
 * Sets local scale between animMin and animMax each frame while playing, eased from the base
 * class's offset local time.
 */
using UnityEngine;

namespace Tether
{
public class AnimAutoScale : AnimAutoBase {

    public Vector3 animMin = Vector3.zero;
    public Vector3 animMax = Vector3.one;

    void Update() {
        if (playing) {
            updateLocalTime();
            updateScale();
        }
    }

    void updateScale() {
        // animCurve is passed along so CustomCurve mode can use it.
        var pct = Anim.getPct(getOffsetTime(), animPeriod, animMode, animCurve);
        mTransform.localScale = Vector3.LerpUnclamped(animMin, animMax, pct);
    }
}
}
