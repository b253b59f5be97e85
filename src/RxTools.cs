using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Small helpers shared by the pages: checksums, codec texts, ranges, times and centring.
/// </summary>
public static class RxTools
{
    /// <summary>
    /// The MD5 sum of the UTF-8 text as 32 lower-case hex digits.
    /// </summary>
    public static string mdFiveSum(string pStr)
    {
        byte[] lHash = MD5.HashData(Encoding.UTF8.GetBytes(pStr));
        return Convert.ToHexString(lHash).ToLowerInvariant();
    }

    public static string ReplaceCodecs(string pStr)
    {
        return RxMoveHandler2.ReplaceCodecs(pStr);
    }

    /// <summary>
    /// Maps pValue linearly from [pFromMin, pFromMax] onto [pToMin, pToMax].
    /// </summary>
    public static float ScaleToRange(float pValue, float pFromMin, float pFromMax, float pToMin, float pToMax)
    {
        return pToMin + (pValue - pFromMin) * (pToMax - pToMin) / (pFromMax - pFromMin);
    }

    /// <summary>
    /// Seconds as "hh:mm:ss".
    /// </summary>
    public static string ConvertToDateTimeString(float pSeconds)
    {
        TimeSpan lSpan = TimeSpan.FromSeconds(Math.Max(0, (int)pSeconds));
        return string.Format("{0:00}:{1:00}:{2:00}", (int)lSpan.TotalHours, lSpan.Minutes, lSpan.Seconds);
    }

    /// <summary>
    /// The left edge that centres pWidth on the design screen.
    /// </summary>
    public static int GetCenterX(int pWidth)
    {
        return (FendaRoGUI.screen.width - pWidth) / 2;
    }

    public static int GetCenterY(int pHeight)
    {
        return (FendaRoGUI.screen.height - pHeight) / 2;
    }
}
