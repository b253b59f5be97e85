/*
 * Maps lowercase text tokens to display strings in the active language. Each RxTransString holds a
 * token and a 25-slot array of per-language texts, and slot 20 is the fallback for English,
 * unknown tags and empty slots. RxTranslations resolves every entry of each added array into a
 * static Hashtable, using RxApplication.mLanguageStr at that moment. It keeps the arrays so
 * ReloadTranslations can rebuild the table for a new language, and it also expands escape and
 * image markup in server strings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Constructors fill only slots 0 to 10 and 20; the rest stay empty, so GetTransStr(int) returns an
/// empty string for them.
/// </summary>
public class RxTransString
{
    /// <summary>
    /// Lowercased by every constructor, which matches the lowercase keys RxTranslations looks up.
    /// </summary>
    public string TokenStr = string.Empty;
	//Netherlands Nederlands
    //France Français
    //Germany Deutsch
    //Italy Italiano
    //International English
    //Spain Español
    //India English
    //Poland Polski
    //Japan Japanese
    //Russia Russian
    //Switzerland Schweiz Swiss
    //Turkey Turkish Türk
    //Brazil Brazilian
    //Portugal Portuguese
    public string[] TransStrs = new string[] { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty };

    /// <summary>
    /// Slots 0 to 10 all get the Dutch text. Slot 20 gets it too, or the token as passed (not
    /// lowercased) when the Dutch text is empty, and a null text throws at Length.
    /// </summary>
    public RxTransString(string p_TokenStr, string p_DutchStr)
    {
        TokenStr = p_TokenStr.ToLower();
        TransStrs[0] = p_DutchStr;
        TransStrs[1] = p_DutchStr;
        TransStrs[2] = p_DutchStr;
        TransStrs[3] = p_DutchStr;
        TransStrs[4] = p_DutchStr;
        TransStrs[5] = p_DutchStr;
        TransStrs[6] = p_DutchStr;
        TransStrs[7] = p_DutchStr;
        TransStrs[8] = p_DutchStr;
        TransStrs[9] = p_DutchStr;
        TransStrs[10] = p_DutchStr;

		if (p_DutchStr.Length > 0)
			TransStrs[20] = p_DutchStr;
		else
			TransStrs[20] = p_TokenStr;
    }

    /// <summary>
    /// Slots 0 and 1 get Dutch and 2 to 10 get English. Slot 20 gets English or, when English is
    /// empty, the raw token.
    /// </summary>
    public RxTransString(string p_TokenStr, string p_DutchStr, string p_EnglishStr)
    {
        TokenStr = p_TokenStr.ToLower();
        TransStrs[0] = p_DutchStr;
        TransStrs[1] = p_DutchStr;
        TransStrs[2] = p_EnglishStr;
        TransStrs[3] = p_EnglishStr;
        TransStrs[4] = p_EnglishStr;
        TransStrs[5] = p_EnglishStr;
        TransStrs[6] = p_EnglishStr;
        TransStrs[7] = p_EnglishStr;
        TransStrs[8] = p_EnglishStr;
        TransStrs[9] = p_EnglishStr;
        TransStrs[10] = p_EnglishStr;

		if (p_EnglishStr.Length > 0)
			TransStrs[20] = p_EnglishStr;
		else
			TransStrs[20] = p_TokenStr;
    }

    /// <summary>
    /// Argument order differs from slot order: Polish (the fourth argument) goes to slot 7 and
    /// Italian (the sixth) to slot 4. English fills slots 5, 6, 8, 9 and 10 as well as the slot 20
    /// fallback.
    /// </summary>
    public RxTransString(string p_TokenStr, string p_DutchStr, string p_FrenchStr, string p_GermanStr, string p_PolishStr, string p_EnglishStr, string p_ItalianStr)
    {
        TokenStr = p_TokenStr.ToLower();
		TransStrs[0] = p_TokenStr; // NOT USED - transstring starts @ 1 = NL, fake for 0!
        TransStrs[1] = p_DutchStr;
        TransStrs[2] = p_FrenchStr;
        TransStrs[3] = p_GermanStr;
        TransStrs[4] = p_ItalianStr;
        TransStrs[5] = p_EnglishStr;
        TransStrs[6] = p_EnglishStr;
        TransStrs[8] = p_EnglishStr;
        TransStrs[9] = p_EnglishStr;
        TransStrs[10] = p_EnglishStr;

		if (p_EnglishStr.Length > 0)
			TransStrs[20] = p_EnglishStr;
		else
			TransStrs[20] = p_TokenStr;
    
		TransStrs[7] = p_PolishStr;
    }

    /// <summary>
    /// Arguments run Dutch, French, German, Polish, English, Italian, Spanish, Turkish, Russian,
    /// Portuguese. Slots run 1 Dutch, 2 French, 3 German, 4 Italian, 5 and 6 Spanish, 7 Polish, 8
    /// Russian, 9 Turkish and 10 Portuguese, so English reaches only slot 20.
    /// </summary>
    public RxTransString(string p_TokenStr, string p_DutchStr, string p_FrenchStr, string p_GermanStr, string p_PolishStr, string p_EnglishStr, string p_ItalianStr, string p_SpanishStr, string p_TurkishStr, string p_RussianStr, string p_PortugeseStr)
    {
        TokenStr = p_TokenStr.ToLower();

		TransStrs[0] = p_TokenStr; // NOT USED - transstring starts @ 1 = NL, fake for 0!
        TransStrs[1] = p_DutchStr;
        TransStrs[2] = p_FrenchStr;
        TransStrs[3] = p_GermanStr;
        TransStrs[4] = p_ItalianStr;
        TransStrs[5] = p_SpanishStr;
        TransStrs[6] = p_SpanishStr;
        TransStrs[7] = p_PolishStr;
        TransStrs[8] = p_RussianStr;
        TransStrs[9] = p_TurkishStr;
        TransStrs[10] = p_PortugeseStr;

		if (p_EnglishStr.Length > 0)
			TransStrs[20] = p_EnglishStr;
		else
			TransStrs[20] = p_TokenStr;
    }

    /// <summary>
    /// An index outside 0 to 24 gives "undefined". Inside that range the slot is returned as it is,
    /// even when empty, with no fallback.
    /// </summary>
    public string GetTransStr(int p_RegionId)
    {
		if (p_RegionId < 0 || p_RegionId >= TransStrs.Length)
			return "undefined";

		return TransStrs[p_RegionId];
    }

    /// <summary>
    /// Matching is case-insensitive through ToUpper, and a null tag throws. Paired tags share a
    /// slot (IT and AZ read 4, PL and IN read 7, RU and JP read 8, TR and CH read 9, PT and BR read
    /// 10), and ES reads 6, so slot 5 is never read here.
    /// </summary>
    public string GetTransStr(string pLanguageTagStr)
    {
        string lRetStr = String.Empty;
        switch (pLanguageTagStr.ToUpper())
        {
            case "NL": lRetStr = TransStrs[1]; break;
            case "FR": lRetStr = TransStrs[2]; break;
            case "DE": lRetStr = TransStrs[3]; break;
			case "AZ": lRetStr = TransStrs[4]; break;
			case "IT": lRetStr = TransStrs[4]; break;
			case "ES": lRetStr = TransStrs[6]; break;
			case "IN": lRetStr = TransStrs[7]; break;
			case "PL": lRetStr = TransStrs[7]; break;
			case "JP": lRetStr = TransStrs[8]; break;
			case "RU": lRetStr = TransStrs[8]; break;
			case "CH": lRetStr = TransStrs[9]; break;
			case "TR": lRetStr = TransStrs[9]; break;
			case "PT": lRetStr = TransStrs[10]; break;
			case "BR": lRetStr = TransStrs[10];	break;
			case "EN": lRetStr = TransStrs[20];	break;
			default: lRetStr = TransStrs[20]; break;
        }
		
		// An empty slot falls back to slot 20. For example, an entry with an empty French text
		// asked for "fr" returns the English text, or the raw token if English was empty too.
		if (!String.IsNullOrEmpty(lRetStr))
			return lRetStr;
		
		return TransStrs[20];
    }
}

public class RxTranslationBase
{
    // TOKENSTR + NL STR + FR STR + DE STR + PL STR + EN STR
    public static RxTransString[] mTransList = new RxTransString[] 
    {
        new RxTransString("application_name_coach", "Live Soccer Skills - Coach editie", String.Empty, String.Empty, "Live Soccer Skills - Coach editie IN", "Live Soccer Skills - Coach edition", String.Empty, String.Empty, "Live Soccer Skills - Coach editie CH", "Live Soccer Skills - Coach editie JP", String.Empty)
        , new RxTransString("application_name_player", "Live Soccer Skills - Player editie", String.Empty, String.Empty, "Live Soccer Skills - Player editie IN", "Live Soccer Skills - Player edition", String.Empty, String.Empty, "Live Soccer Skills - Player editie CH", "Live Soccer Skills - Player editie JP", String.Empty)
        , new RxTransString("application_version", "Versie 1.00, Januari 2013", String.Empty, String.Empty, "Version 1.00, Januari 2013 IN", "Version 1.00, Januari 2013", String.Empty, String.Empty, "Version 1.00, Januari 2013 CH", "Version 1.00, Januari 2013 JP", String.Empty)
    };
}

public class RxTranslations
{
    /// <summary>
    /// Maps each lowercase token to a text already resolved for one language; the first entry added
    /// for a key wins.
    /// </summary>
    public static Hashtable mTranslations = new Hashtable();
    /// <summary>
    /// Holds every array passed to Add, in call order, so ReloadTranslations can replay them.
    /// </summary>
    protected static List<RxTransString[]> mTransStringList = new List<RxTransString[]>();
	
    public static int Count { get { return (mTranslations == null) ? 0 : mTranslations.Count; } }

	/// <summary>
	/// String.Replace is case-sensitive, so only the lowercased spelling of the token is replaced
	/// in pServerStr.
	/// </summary>
	public static string SetServerVar(string pServerStr, string pTokenStr, string pTransStr)
	{
		return pServerStr.Replace(pTokenStr.ToLower(), pTransStr);
	}
	
	public static string TranslateServerStr(string pStringToTranslate)
	{
		return TranslateServerStr(pStringToTranslate, true);
	}

	/// <summary>
	/// Order matters here. The backslash escapes for newline and the closing font tag become text
	/// before all remaining backslashes are stripped, and the image markers are replaced before
	/// "]i" and "[i", which are their prefixes. With images URL U, "[i[is=a.png]is]i" becomes "[i
	/// src=\"Ua.png\" ]i" and finally "&lt;img  src=\"Ua.png\"  /&gt;".
	/// </summary>
	public static string TranslateServerStr(string pStringToTranslate, bool pAddFontTag)
	{
		String lTranslatedStr = pStringToTranslate;
		lTranslatedStr = lTranslatedStr.Replace("\\n", "\n");
		lTranslatedStr = lTranslatedStr.Replace("\\1", "</font>");
		lTranslatedStr = lTranslatedStr.Replace("\\", String.Empty);
        lTranslatedStr = lTranslatedStr.Replace("[is=", " src=\"" + RxApplication.mURLImagesStr);
		lTranslatedStr = lTranslatedStr.Replace("]is", "\" ");
		lTranslatedStr = lTranslatedStr.Replace("[iw=", " width=\"");
		lTranslatedStr = lTranslatedStr.Replace("]iw", "\" ");
		lTranslatedStr = lTranslatedStr.Replace("[ih=", " height=\"");
		lTranslatedStr = lTranslatedStr.Replace("]ih", "\" ");
		lTranslatedStr = lTranslatedStr.Replace("]i", " />");
		lTranslatedStr = lTranslatedStr.Replace("[i", "<img ");
        lTranslatedStr = lTranslatedStr.Replace("#comma", ",");
        lTranslatedStr = lTranslatedStr.Replace("#colon", ":");
		
		return lTranslatedStr;
	}
	
    // returns String OR TranslationString $ticker_0_head$
	public static string Get(string pTokenStr) //doubles won't be overwritten
    {		
        // Keys are stored lowercase, so both the check and the read lowercase the token. A missing
        // "Menu_Start" yields "Unknown_menu_start".
        if (mTranslations.ContainsKey(pTokenStr.ToLower())) //Translation of TokenStr known
            return mTranslations[pTokenStr.ToLower()] as String;
		
		return "Unknown_" + pTokenStr.ToLower();
    }
	
	/// <summary>
	/// Get using pSectionStr_pTokenStr, e.g: TrainingTicker_Ticker_0_Head
	/// </summary>
	/// <param name="pSectionStr"></param>
	/// <param name="pTokenStr"></param>
	/// <returns></returns>
	public static string Get(string pSectionStr, string pTokenStr, int pLength) //doubles won't be overwritten
    {		
        // The result for section_token is passed with pLength to RxConversion.TrimString, and a
        // missing key reaches it as its "Unknown_" marker.
        return RxConversion.TrimString(Get(pSectionStr + "_" + pTokenStr), pLength);
    }
	
	/// <summary>
	/// Get using pSectionStr_pTokenStr, e.g: TrainingTicker_Ticker_0_Head
	/// </summary>
	/// <param name="pSectionStr"></param>
	/// <param name="pTokenStr"></param>
	/// <returns></returns>
	public static string Get(string pSectionStr, string pTokenStr) //doubles won't be overwritten
    {		
        return Get(pSectionStr + "_" + pTokenStr);
    }
	
	/// <summary>
	/// Get XML with translation using pSectionStr_pTokenStr, e.g: TrainingTicker_Ticker_0_Head
	/// </summary>
	/// <param name="pSectionStr"></param>
	/// <param name="pTokenStr"></param>
	/// <returns></returns>
	public static string GetXML(string pSectionStr, string pTokenStr) //doubles won't be overwritten
    {	
		// Unlike Get, a missing key leaves the lowercased combined token as the text rather than
		// an "Unknown_" marker.
		string lTokenStr = (pSectionStr + "_" + pTokenStr).ToLower();
		string lTransStr = lTokenStr;
        if (mTranslations.ContainsKey(lTokenStr)) //Translation of TokenStr known
		{
            lTransStr = (String)mTranslations[lTokenStr];
		}

		// The text is inserted unchanged between fixed header and trailer elements, so it must
		// already be valid XML content for the result to parse.
		lTransStr = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><CHANNEL><APP_ID>4097</APP_ID><REGION_ID>1</REGION_ID>" + lTransStr + "<MEM_PEAK>0.75</MEM_PEAK><MEM>0.75</MEM></CHANNEL>";
		return lTransStr;
    }
	
    // extend translations
	public static void Add(RxTransString[] pList)
    {
        // A null list is ignored. The list is stored before its entries are checked, so
        // ReloadTranslations replays it even if every entry was a duplicate.
        if (pList != null)
        {
            mTransStringList.Add(pList);

            foreach(RxTransString lTS in pList)
            {
                // Hashtable.Add throws on an existing key, hence this check; the first text for a
                // token stays and later ones are only logged. Values are resolved in the language
                // current at this call, so a language change needs ReloadTranslations.
                if (!mTranslations.ContainsKey(lTS.TokenStr.ToLower())) //doubles won't be overwritten
				{
					mTranslations.Add(lTS.TokenStr, lTS.GetTransStr(RxApplication.mLanguageStr));
				}
                else
                {
					Debug.Log("****** RxTranslationBase:KEY DOUBLE: " + lTS.TokenStr);
                }
            }
        }
    }

    public static void ReloadTranslations()
    {
        Debug.LogWarning("****** ReloadTranslations: " + RxApplication.mLanguageStr);	

		// On an empty table the three static lists are added in this order, so for a shared token
		// the menu list wins over the base and extended lists.
		if (mTranslations.Count <= 0)
		{
			Add(RxTranslationsMenu.mTransList);
			Add(RxTranslationBase.mTransList);
			Add(RxTranslationBaseExtended.mTransList);
			return;
		}

		// Otherwise the table is rebuilt from mTransStringList in its stored order. The same
		// entries win duplicates as before, now with texts for the current language.
		mTranslations.Clear();

		// reset translations - add all stored translations in list again
		foreach (RxTransString[] lTransList in mTransStringList)
		{
			if (lTransList != null)
			{
				foreach (RxTransString lTS in lTransList)
				{
					if (!mTranslations.ContainsKey(lTS.TokenStr)) //doubles won't be overwritten
					{
						mTranslations.Add(lTS.TokenStr, lTS.GetTransStr(RxApplication.mLanguageStr));
						// For tokens containing "menu_", logs the stored text read back through
						// Get.
						if (lTS.TokenStr.ToLower().Contains("menu_"))
						{
							Debug.Log(RxApplication.mLanguageStr + "." + lTS.TokenStr + " -added txt: " + Get(lTS.TokenStr));
						}
					}
					else
					{
						Debug.Log("****** RxTranslationBase:KEY DOUBLE: " + lTS.TokenStr);
					}
				}
			}
		}
	}
}
