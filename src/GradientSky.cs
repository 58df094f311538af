using UnityEngine;

/// <summary>
/// The sky's time of day. A timed round runs it from morning (0) at the start to night (1) when
/// the clock runs out; the home screen's ambience reads it.
/// </summary>
public class GradientSky : MonoBehaviour
{
    public static GradientSky instance;

    /// <summary>
    /// 0..1 position of the sky's time: 0 at the start of a round, 1 when its time is up.
    /// </summary>
    public float timeOfDay;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// now is the time left of max: setTime(max, max) gives 0, setTime(0, max) gives 1.
    /// </summary>
    public void setTime(float now, float max)
    {
        timeOfDay = Mathf.Clamp01(1f - now / max);
    }
}
