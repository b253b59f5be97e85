using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The message helpers that RxConversion has in another form: parameters without a default, and
/// the parts of an app URL.
/// </summary>
public static class RxTextMessage
{
    public static string ExtractStringParam(Hashtable pParams, string pKeyStr)
    {
        return RxConversion.ExtractStringParam(pParams, pKeyStr, string.Empty);
    }

    public static int ExtractIntParam(Hashtable pParams, string pKeyStr)
    {
        return RxConversion.ExtractIntParam(pParams, pKeyStr, 0);
    }

    /// <summary>
    /// "xcomapp://a/b" with the scheme "xcomapp://" gives "a" and "b", unescaped; another scheme
    /// gives nothing.
    /// </summary>
    public static List<string> URLToParams(string pURLStr, string pSchemeStr)
    {
        List<string> lParams = new List<string>();
        if (pURLStr != null && pURLStr.StartsWith(pSchemeStr, StringComparison.OrdinalIgnoreCase))
        {
            foreach (string lPart in RxConversion.ExtractStringListParam(pURLStr.Substring(pSchemeStr.Length), '/'))
            {
                lParams.Add(Uri.UnescapeDataString(lPart));
            }
        }
        return lParams;
    }
}
