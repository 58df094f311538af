/*
 * Inspector-set holder for two color arrays, key colors and accents, with no behavior.
 */
using UnityEngine;

public class ColorPalette : MonoBehaviour {
    public Color[] keyColors;
    public Color[] accents;
}
