/*
 * Converts between hex color strings and Unity Color values. Parsing drops every '#', lowercases,
 * strips the letters g to z, and reads what is left as three two-digit hex bytes only when exactly
 * six characters remain. Formatting scales each channel by 255, truncates it to an int and writes
 * two uppercase hex digits. Alpha is never read from a string, so parsed colors are opaque.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class ColorEX
{
    /// <summary>
    /// 16进制 the color string。-转换为 Color类型
    /// </summary>
    /// <param name="colorString">转换的字符串.</param>
    /// <returns>转换后unity颜色类型.</returns>
    public static Color CreateColor(string colorString)
    {
        float r = 0f, g = 0f, b = 0f;
        if (colorString.Contains("#"))
            colorString = colorString.Replace("#", "");
        //先全转化为小写 再把所有不属于 a~f的字符转换为空
        colorString = Regex.Replace(colorString.ToLower(), "[g-zG-Z]", "");
        // Any other length, such as "fff" or "ff8000cc", skips parsing and gives opaque black.
        // Non-letters survive the strip, so "ff-800" reaches the parse and Convert.ToInt32 throws
        // a FormatException.
        if (colorString.Length == 6)
        {
            char[] values = colorString.ToCharArray();
            // A char plus a string concatenates to a two-digit string, so "#FF8000" gives r 255, g
            // 128 and b 0, returned as about (1, 0.502, 0).
            r = System.Convert.ToInt32(values[0] + values[1].ToString(), 16);
            g = System.Convert.ToInt32(values[2] + values[3].ToString(), 16);
            b = System.Convert.ToInt32(values[4] + values[5].ToString(), 16);
        }
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
    }

    /// <summary>
    /// Creates the color.
    /// </summary>
    /// <returns>The color.</returns>
    /// <param name="color">this</param>
    /// <param name="colorString">Color string.</param>
    public static Color CreateColor(this Color color, string colorString)
    {
        float r = 0f, g = 0f, b = 0f;
        if (colorString.Contains("#"))
            colorString = colorString.Replace("#", "");
        //先全转化为小写 再把所有不属于 a~f的字符转换为空
        colorString = Regex.Replace(colorString.ToLower(), "[g-zG-Z]", "");
        if (colorString.Length == 6)
        {
            char[] values = colorString.ToCharArray();
            r = System.Convert.ToInt32(values[0] + values[1].ToString(), 16);
            g = System.Convert.ToInt32(values[2] + values[3].ToString(), 16);
            b = System.Convert.ToInt32(values[4] + values[5].ToString(), 16);
        }
        // Color is a struct, so this assignment changes only the local copy. The incoming value is
        // ignored, and callers see the result only through the return value.
        color = new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        return color;
    }
    /// <summary>
    /// Clones the color.
    /// </summary>
    /// <returns>The color.</returns>
    /// <param name="color">Color.</param>
    public static Color CloneColor(this Color color)
    {
        return new Color(color.r, color.g, color.b, color.a);
    }

    public static string ToX6String(this Color color)
    {
        // The cast truncates rather than rounds, so a channel of 0.5 gives 127.5, then 127,
        // written as "7F".
        return ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2");
    }

    public static string ToX8String(this Color color)
    {
        return ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2") + ((int)(color.a * 255)).ToString("X2");
    }
}
