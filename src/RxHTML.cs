/*
 * Turns a handful of colour names into opaque Unity colours by unpacking their 24-bit RGB values.
 */
using UnityEngine;

/// <summary>
/// The named HTML colours that the controls use.
/// </summary>
public static class RxHTML
{
    public enum RxColorName
    {
        Gainsboro,
        GhostWhite,
        Gold,
        Gray,
        IndianRed,
        PeachPuff,
        WhiteSmoke
    }

    public static Color GetColor(RxColorName pName)
    {
        switch (pName)
        {
            case RxColorName.Gainsboro: return FromHex(0xDCDCDC);
            case RxColorName.GhostWhite: return FromHex(0xF8F8FF);
            case RxColorName.Gold: return FromHex(0xFFD700);
            case RxColorName.Gray: return FromHex(0x808080);
            case RxColorName.IndianRed: return FromHex(0xCD5C5C);
            case RxColorName.PeachPuff: return FromHex(0xFFDAB9);
            // WhiteSmoke and any other value fall to this default.
            default: return FromHex(0xF5F5F5);
        }
    }

    static Color FromHex(int pRGB)
    {
        // Each byte is divided by 255 and alpha is always 1; 0xFFD700 gives (1, 215/255 ≈ 0.843,
        // 0, 1).
        return new Color(((pRGB >> 16) & 0xFF) / 255f, ((pRGB >> 8) & 0xFF) / 255f, (pRGB & 0xFF) / 255f, 1f);
    }
}
