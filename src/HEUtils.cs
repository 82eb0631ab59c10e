using System;
using UnityEngine;

public class HEUtils
{
    /// <summary>
    /// Unix time now, in seconds or, with millisecond, in milliseconds.
    /// </summary>
    public static long GetTimeStamp(bool millisecond = false)
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        return millisecond ? now.ToUnixTimeMilliseconds() : now.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The width in pixels of the text drawn in that font, size and style.
    /// </summary>
    public static float GetTextWidth(Font font, int fontSize, FontStyle fontStyle, string text)
    {
        font.RequestCharactersInTexture(text, fontSize, fontStyle);
        float width = 0f;
        CharacterInfo info;
        foreach (char c in text)
        {
            if (font.GetCharacterInfo(c, out info, fontSize, fontStyle))
            {
                width += info.advance;
            }
        }
        return width;
    }
}
