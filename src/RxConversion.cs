using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Parses the app's text formats: "key=value;" records, and "&lt;TAG&gt;...&lt;/TAG&gt;" segments. A
/// missing key, tag or number gives the default the caller passes.
/// </summary>
public static class RxConversion
{
    public static Hashtable StringToParams(string pStr)
    {
        return StringToParams(pStr, ';', '=');
    }

    /// <summary>
    /// Splits records at pRecordSep and each record at its first pAssignSep; a record without one
    /// is skipped. Keys are trimmed; the last of equal keys wins.
    /// </summary>
    public static Hashtable StringToParams(string pStr, char pRecordSep, char pAssignSep)
    {
        Hashtable lParams = new Hashtable();
        if (string.IsNullOrEmpty(pStr))
        {
            return lParams;
        }
        foreach (string lRecord in pStr.Split(pRecordSep))
        {
            int lPos = lRecord.IndexOf(pAssignSep);
            if (lPos > 0)
            {
                lParams[lRecord.Substring(0, lPos).Trim()] = lRecord.Substring(lPos + 1);
            }
        }
        return lParams;
    }

    public static string ExtractStringParam(Hashtable pParams, string pKeyStr, string pDefaultStr)
    {
        if (pParams != null && pParams.ContainsKey(pKeyStr))
        {
            return (string)pParams[pKeyStr];
        }
        return pDefaultStr;
    }

    public static int ExtractIntParam(Hashtable pParams, string pKeyStr, int pDefault)
    {
        return ExtractIntParam(ExtractStringParam(pParams, pKeyStr, null), pDefault);
    }

    public static int ExtractIntParam(string pValueStr, int pDefault)
    {
        int lValue;
        if (pValueStr != null && int.TryParse(pValueStr.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
        {
            return lValue;
        }
        return pDefault;
    }

    public static float ExtractFloatParam(Hashtable pParams, string pKeyStr, float pDefault)
    {
        string lValueStr = ExtractStringParam(pParams, pKeyStr, null);
        float lValue;
        if (lValueStr != null && float.TryParse(lValueStr.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lValue))
        {
            return lValue;
        }
        return pDefault;
    }

    /// <summary>
    /// The non-empty entries of a list such as "a,b,c".
    /// </summary>
    public static List<string> ExtractStringListParam(string pListStr, char pSeparator)
    {
        List<string> lList = new List<string>();
        if (!string.IsNullOrEmpty(pListStr))
        {
            lList.AddRange(pListStr.Split(new char[] { pSeparator }, StringSplitOptions.RemoveEmptyEntries));
        }
        return lList;
    }

    /// <summary>
    /// The first "&lt;TAG&gt;...&lt;/TAG&gt;" with its tags, or empty when the tag or its end is missing.
    /// </summary>
    public static string ExtractXmlSegment(string pTagStr, string pXmlStr)
    {
        int lStart, lEnd;
        if (!FindXmlTag(pTagStr, pXmlStr, out lStart, out lEnd))
        {
            return string.Empty;
        }
        return pXmlStr.Substring(lStart, lEnd + pTagStr.Length + 3 - lStart);
    }

    public static string ExtractXmlVariable(string pTagStr, string pXmlStr)
    {
        return ExtractXmlVariable(pTagStr, pXmlStr, string.Empty);
    }

    /// <summary>
    /// The text inside the first "&lt;TAG&gt;...&lt;/TAG&gt;".
    /// </summary>
    public static string ExtractXmlVariable(string pTagStr, string pXmlStr, string pDefaultStr)
    {
        int lStart, lEnd;
        if (!FindXmlTag(pTagStr, pXmlStr, out lStart, out lEnd))
        {
            return pDefaultStr;
        }
        lStart += pTagStr.Length + 2;
        return pXmlStr.Substring(lStart, lEnd - lStart);
    }

    public static int ExtractXmlIntVariable(string pTagStr, string pXmlStr, int pDefault)
    {
        return ExtractIntParam(ExtractXmlVariable(pTagStr, pXmlStr, null), pDefault);
    }

    /// <summary>
    /// What follows the first "&lt;/TAG&gt;", to walk a list of equal tags; empty when there is none.
    /// </summary>
    public static string ExtractXmlNextVariableSegment(string pTagStr, string pXmlStr)
    {
        int lStart, lEnd;
        if (!FindXmlTag(pTagStr, pXmlStr, out lStart, out lEnd))
        {
            return string.Empty;
        }
        return pXmlStr.Substring(lEnd + pTagStr.Length + 3);
    }

    static bool FindXmlTag(string pTagStr, string pXmlStr, out int pStart, out int pEnd)
    {
        pEnd = -1;
        pStart = string.IsNullOrEmpty(pXmlStr) ? -1 : pXmlStr.IndexOf("<" + pTagStr + ">", StringComparison.Ordinal);
        if (pStart >= 0)
        {
            pEnd = pXmlStr.IndexOf("</" + pTagStr + ">", pStart, StringComparison.Ordinal);
        }
        return pStart >= 0 && pEnd >= 0;
    }

    public static string TrimString(string pStr, int pLength)
    {
        return pStr.Length > pLength ? pStr.Substring(0, pLength) : pStr;
    }

    public static string ASCIIBufferToString(byte[] pBuffer, int pOffset, int pLength)
    {
        return Encoding.ASCII.GetString(pBuffer, pOffset, pLength);
    }

    public static byte[] StringToASCIIBuffer(string pStr)
    {
        return Encoding.ASCII.GetBytes(pStr);
    }
}
