using UnityEngine;

/// <summary>
/// Marks the first hole's tee in a terrain piece: the ball starts the round at its position.
/// </summary>
public class GolfTee : MonoBehaviour
{
}
