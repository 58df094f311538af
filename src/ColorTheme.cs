/*
 * Component that only stores theme colors and random-color tuning values set in the Inspector; it
 * runs no code of its own.
 */
using UnityEngine;

public class ColorTheme : MonoBehaviour {
    public Color background;
    public Color backgroundGradient1;
    public Color backgroundGradient2;
    public Color textPrimary;
    public Color textSecondary;
    public Color textHightlight;
    public Color gridColor;
    public float randomOffset;

    public Color[] keyColors;
    public float randomHStep = 0.05f;
    public float randomSat = 0.725f;
    public float randomVal = 0.9f;
}
