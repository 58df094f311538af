using UnityEngine;

/// <summary>
/// Hands out the colours of the scene's ColorTheme by element.
/// </summary>
public class ColorController : MonoBehaviour
{
    public static ColorController instance;

    /// <summary>
    /// One per colour of ColorTheme.
    /// </summary>
    public enum Element
    {
        Background,
        Background1,
        Background2,
        TextPrimary,
        TextSecondary,
        TextHighlight,
        Grid,
    }

    public ColorTheme theme;

    void Awake()
    {
        instance = this;
    }

    public Color getColor(Element element)
    {
        switch (element)
        {
            case Element.Background1:   return theme.backgroundGradient1;
            case Element.Background2:   return theme.backgroundGradient2;
            case Element.TextPrimary:   return theme.textPrimary;
            case Element.TextSecondary: return theme.textSecondary;
            case Element.TextHighlight: return theme.textHightlight;
            case Element.Grid:          return theme.gridColor;
            default:                    return theme.background;
        }
    }

    /// <summary>
    /// The theme's primary text colour; white when the scene has no ColorController.
    /// </summary>
    public static Color textPrimary()
    {
        return instance != null ? instance.getColor(Element.TextPrimary) : Colors.white();
    }
}
