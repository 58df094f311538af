using UnityEngine;

/**
 * Controls the weather (wind) that is implemented into the particle effect
 * system world-wide.
 */
public class WeatherController : MonoBehaviour
{
    public Vector3 windMax;         // maximum wind speed
    public float windAngRange;      // range in which wind can deviate

    /// <summary>
    /// The last awakened instance wins; with two in a scene, the earlier one is replaced.
    /// </summary>
    public static WeatherController instance;

    private void Awake()
    {
        instance = this;
    }
}
