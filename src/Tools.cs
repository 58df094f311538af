using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers for match rules, server JSON, hiding UI and rect tests.
/// </summary>
public static class Tools
{
    /// <summary>
    /// The rule under key as a float; def (-1, "not set", when omitted) if it is missing or not a
    /// number.
    /// </summary>
    public static float getFloat(string key, Dictionary<string, string> rules, float def = -1f)
    {
        return rules.get(key, def);
    }

    /// <summary>
    /// The rule under key as an int; def (-1, "not set", when omitted) if it is missing or not a
    /// number.
    /// </summary>
    public static int getInt(string key, Dictionary<string, string> rules, int def = -1)
    {
        return rules.get(key, def);
    }

    /// <summary>
    /// The value under key converted to T; def if the data is null, the key is missing, the value
    /// is null or it does not convert.
    /// </summary>
    public static T parseJson<T>(string key, Dictionary<string, object> data, T def)
    {
        object value;
        if (data == null || !data.TryGetValue(key, out value) || value == null)
        {
            return def;
        }
        if (value is T)
        {
            return (T)value;
        }
        try
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return def;
        }
    }

    /// <summary>
    /// Makes the object invisible (alpha 0) but leaves it active, ready to be faded in.
    /// </summary>
    public static void Hide(this GameObject obj)
    {
        setAlpha(obj, 0f);
    }

    public static void Hide(this Graphic graphic)
    {
        setAlpha(graphic, 0f);
    }

    public static void Hide(this SpriteRenderer sprite)
    {
        setAlpha(sprite, 0f);
    }

    /// <summary>
    /// Sets the alpha of the same component that Anims.fadeIn/fadeOut animate on this object: its
    /// CanvasGroup, else its Graphic, else its SpriteRenderer. With none of them it does nothing.
    /// </summary>
    public static void setAlpha(this GameObject obj, float alpha)
    {
        CanvasGroup grp = obj.GetComponent<CanvasGroup>();
        if (grp != null)
        {
            grp.alpha = alpha;
            return;
        }
        Graphic graphic = obj.GetComponent<Graphic>();
        if (graphic != null)
        {
            setAlpha(graphic, alpha);
            return;
        }
        SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            setAlpha(sprite, alpha);
        }
    }

    public static void setAlpha(this Graphic graphic, float alpha)
    {
        graphic.color = graphic.color.alpha(alpha);
    }

    public static void setAlpha(this SpriteRenderer sprite, float alpha)
    {
        sprite.color = sprite.color.alpha(alpha);
    }

    /// <summary>
    /// The area the two rects share, or -1 when they are apart. Rects that only touch share an area
    /// of 0, which still counts as overlapping (callers test for >= 0).
    /// </summary>
    public static float RectOverlap(Rect a, Rect b)
    {
        float width = Mathf.Min(a.xMax, b.xMax) - Mathf.Max(a.xMin, b.xMin);
        float height = Mathf.Min(a.yMax, b.yMax) - Mathf.Max(a.yMin, b.yMin);
        if (width < 0f || height < 0f)
        {
            return -1f;
        }
        return width * height;
    }
}
