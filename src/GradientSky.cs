using UnityEngine;

/// <summary>
/// The sky's time of day. A timed round runs it from morning (0) at the start to night (1) when
/// the clock runs out; on the home screen it runs by itself, and the ambience reads it.
/// </summary>
public class GradientSky : MonoBehaviour
{
    public static GradientSky instance;

    /// <summary>
    /// 0..1 position of the sky's time: 0 at the start of a round, 1 when its time is up.
    /// </summary>
    public float timeOfDay;

    /// <summary>
    /// Seconds for the time to run by itself from 0 to 1 and wrap back to morning, as on the home
    /// screen; 0 leaves it to setTime.
    /// </summary>
    public float dayLength;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (dayLength > 0f)
        {
            timeOfDay = Mathf.Repeat(timeOfDay + Time.deltaTime / dayLength, 1f);
        }
    }

    /// <summary>
    /// now is the time left of max: setTime(max, max) gives 0, setTime(0, max) gives 1.
    /// </summary>
    public void setTime(float now, float max)
    {
        timeOfDay = Mathf.Clamp01(1f - now / max);
    }
}
