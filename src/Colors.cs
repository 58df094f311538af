using UnityEngine;

/// <summary>
/// Named colours, each with an optional alpha (Colors.white() is opaque, Colors.white(0f) is
/// transparent white), and Color helpers that keep or set the alpha.
/// </summary>
public static class Colors
{
    /// <summary>
    /// Saturation and value of random(); the same defaults as ColorTheme.
    /// </summary>
    public static float randomSat = 0.725f;
    public static float randomVal = 0.9f;

    /// <summary>
    /// How far one step of lighter or darker moves a colour toward white or black.
    /// </summary>
    const float shadeStep = 0.2f;

    public static Color white(float a = 1f)         { return new Color(1f, 1f, 1f, a); }
    public static Color black(float a = 1f)         { return new Color(0f, 0f, 0f, a); }
    public static Color gray(float a = 1f)          { return new Color(0.5f, 0.5f, 0.5f, a); }
    public static Color grayDark(float a = 1f)      { return new Color(0.25f, 0.25f, 0.25f, a); }
    public static Color grayVeryLight(float a = 1f) { return new Color(0.9f, 0.9f, 0.9f, a); }
    public static Color red(float a = 1f)           { return new Color(0.9f, 0.2f, 0.2f, a); }
    public static Color redLt(float a = 1f)         { return new Color(1f, 0.45f, 0.45f, a); }
    public static Color green(float a = 1f)         { return new Color(0.2f, 0.8f, 0.3f, a); }
    public static Color blue(float a = 1f)          { return new Color(0.2f, 0.45f, 0.9f, a); }
    public static Color orange(float a = 1f)        { return new Color(1f, 0.55f, 0.1f, a); }
    public static Color orangeLt(float a = 1f)      { return new Color(1f, 0.7f, 0.4f, a); }
    public static Color yellowLt(float a = 1f)      { return new Color(1f, 0.95f, 0.55f, a); }
    public static Color purple(float a = 1f)        { return new Color(0.55f, 0.3f, 0.8f, a); }

    /// <summary>
    /// A random hue at randomSat and randomVal, drawn from UnityEngine.Random.
    /// </summary>
    public static Color random(float a = 1f)
    {
        return Color.HSVToRGB(Random.value, randomSat, randomVal).alpha(a);
    }

    /// <summary>
    /// The same colour with alpha a.
    /// </summary>
    public static Color alpha(this Color c, float a)
    {
        c.a = a;
        return c;
    }

    /// <summary>
    /// steps shades lighter: each step moves the colour a fifth of the way to white; the alpha is
    /// kept. For example, Button.setColors uses one step for the highlighted state.
    /// </summary>
    public static Color lighter(this Color c, int steps)
    {
        return Color.Lerp(c, white(c.a), steps * shadeStep);
    }

    /// <summary>
    /// steps shades darker: each step moves the colour a fifth of the way to black; the alpha is
    /// kept. Button.setColors uses one step for pressed and two for disabled.
    /// </summary>
    public static Color darker(this Color c, int steps)
    {
        return Color.Lerp(c, black(c.a), steps * shadeStep);
    }
}
