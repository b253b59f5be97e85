using System.Collections;
using System.IO;

using UnityEngine;

/// <summary>
/// Most string properties here translate once and cache; an empty translation leaves the cache
/// empty, so the lookup repeats on every read.
/// </summary>
public class RxMoveInfo
{
    /// <summary>
    /// Set by the constructor; an invalid move keeps its id but has an empty name, level -1 and no
    /// categories.
    /// </summary>
    public bool isValid = false;
    public bool TrainingCompleted = false;

    /// <summary>
    /// The file and zip names both come from MakeAssetName; an empty fname gives an empty name.
    /// </summary>
    public string AssetFileNameStr { get { return MakeAssetName(mFNameStr); } }
    public string AssetZipNameStr { get { return MakeAssetName(mFNameStr); } }
    public string AssetDlcPathStr { get { return MakeDlcPath(mFNameStr); } }
    /// <summary>
    /// Resolves through MakePath, so each read checks the file system; the result is empty when
    /// fname is empty.
    /// </summary>
    public string AssetLocalPathStr
    {
        get
        {
            string asset_path = string.Empty;
            MakePath(mFNameStr, out asset_path);
            return asset_path;
        }
    }
    /// <summary>
    /// Only flips the cached flag to true; RemoveDlcAsset clears it when it deletes the file.
    /// </summary>
    public bool isAssetAvailable
    {
        get
        {
            // The file check runs on every read, so a file written by CreateDlcAsset is reported
            // on the next access.
            string path = MakeDlcPath(mFNameStr);
            FileInfo info = new FileInfo(path);
            if (info.Exists)
            {
                mIsLocalAssetAvailable = true;
            }
            return mIsLocalAssetAvailable;
        }
    }
    public static int MaxPossibleCount
    {
        get { return 512; }
    }
    public int Id { get { return mId; } }
    public string Name { get { return mNameStr; } }
    /// <summary>
    /// Codecs are replaced lazily on first read; FromUpdateMessage and ClearMirrorTextCache empty
    /// the cache so the next read processes the current text.
    /// </summary>
    public string Description { get { if (mDescriptionCache.Length <= 0) mDescriptionCache = RxTools.ReplaceCodecs(mDescriptionStr); return mDescriptionCache; } }
    public string Category { get { return mCategory; } }
    public string CategoryStr
    {
        get
        {
            if (mCategoryStr.Length <= 0 && mCategory.Length > 0)
                mCategoryStr = RxTranslations.Get("NAME", mCategory);
            return mCategoryStr;
        }
    }

    private TCategoryType mCategoryType = TCategoryType.NONE;

    /// <summary>
    /// The raw category text must match exactly, including case and spacing such as the three
    /// spaces in the BASIS BEWEGINGEN entries: "KOPPEN" maps, but "koppen" stays NONE and is tried
    /// again on every read.
    /// </summary>
    public TCategoryType CategoryType
    {
        get
        {
            if (mCategoryType == TCategoryType.NONE && mCategory.Length > 0)
            {
                switch (mCategory)
                {
                    case "AAN EN MEENEMEN VAN DE BAL": mCategoryType = TCategoryType.AAN_EN_MEENEMEN_VAN_DE_BAL; break;
                    case "BAL CONTROLE": mCategoryType = TCategoryType.BAL_CONTROLE; break;
                    case "BASIS BEWEGINGEN   (kap)": mCategoryType = TCategoryType.BASIS_BEWEGINGEN_KAP; break;
                    case "BASIS BEWEGINGEN   (wd)": mCategoryType = TCategoryType.BASIS_BEWEGINGEN_WD; break;
                    case "INWORP": mCategoryType = TCategoryType.INWORP; break;
                    case "KOPPEN": mCategoryType = TCategoryType.KOPPEN; break;
                    case "OEFENVORM": mCategoryType = TCategoryType.OEFENVORM; break;
                    case "PASSEER BEWEGINGEN DUBBEL": mCategoryType = TCategoryType.PASSEER_BEWEGINGEN_DUBBEL; break;
                    case "PASSEER BEWEGINGEN ENKEL": mCategoryType = TCategoryType.PASSEER_BEWEGINGEN_ENKEL; break;
                    case "PASSEER BEWEGINGEN TEG. RUG": mCategoryType = TCategoryType.PASSEER_BEWEGINGEN_TEG_RUG; break;
                    case "SLIDING": mCategoryType = TCategoryType.SLIDING; break;
                    case "SNELVOETEN WERK / WARMING UP": mCategoryType = TCategoryType.SNELVOETEN_WERK_WARMING_UP; break;
                    case "STREETSTYLE": mCategoryType = TCategoryType.STREETSTYLE; break;
                    case "STREETSTYLE 2P": mCategoryType = TCategoryType.STREETSTYLE_2P; break;
                    case "TRAP TECHNIEK / PASSING": mCategoryType = TCategoryType.TRAP_TECHNIEK_PASSING; break;
                }
            }
            return mCategoryType;
        }
    }

    /// <summary>
    /// Matches enum identifiers rather than display text, ignoring case: "streetstyle_2p" gives
    /// STREETSTYLE_2P, but "STREETSTYLE 2P" gives NONE.
    /// </summary>
    public static TCategoryType StrToType(string pStr)
    {
        for (int i = (int)TCategoryType.AAN_EN_MEENEMEN_VAN_DE_BAL; i <= (int)TCategoryType.TRAP_TECHNIEK_PASSING; i++)
        {
            TCategoryType type = (TCategoryType)i;
            if (string.Compare(type.ToString(), pStr, true) == 0)
                return type;
        }
        return TCategoryType.NONE;
    }

    /// <summary>
    /// Inverse of the CategoryType switch; the returned text also serves as a translation key in
    /// RxMoveCategory and RxMoveSkillTreeItem. Any value without a case, NONE included, returns
    /// "NONE".
    /// </summary>
    public static string TypeToStr(TCategoryType pType)
    {
        switch (pType)
        {
            case TCategoryType.AAN_EN_MEENEMEN_VAN_DE_BAL: return "AAN EN MEENEMEN VAN DE BAL";
            case TCategoryType.BAL_CONTROLE: return "BAL CONTROLE";
            case TCategoryType.BASIS_BEWEGINGEN_KAP: return "BASIS BEWEGINGEN   (kap)";
            case TCategoryType.BASIS_BEWEGINGEN_WD: return "BASIS BEWEGINGEN   (wd)";
            case TCategoryType.INWORP: return "INWORP";
            case TCategoryType.KOPPEN: return "KOPPEN";
            case TCategoryType.OEFENVORM: return "OEFENVORM";
            case TCategoryType.PASSEER_BEWEGINGEN_DUBBEL: return "PASSEER BEWEGINGEN DUBBEL";
            case TCategoryType.PASSEER_BEWEGINGEN_ENKEL: return "PASSEER BEWEGINGEN ENKEL";
            case TCategoryType.PASSEER_BEWEGINGEN_TEG_RUG: return "PASSEER BEWEGINGEN TEG. RUG";
            case TCategoryType.SLIDING: return "SLIDING";
            case TCategoryType.SNELVOETEN_WERK_WARMING_UP: return "SNELVOETEN WERK / WARMING UP";
            case TCategoryType.STREETSTYLE: return "STREETSTYLE";
            case TCategoryType.STREETSTYLE_2P: return "STREETSTYLE 2P";
            case TCategoryType.TRAP_TECHNIEK_PASSING: return "TRAP TECHNIEK / PASSING";
        }
        return "NONE";
    }

    string mCategory = string.Empty, mCategoryStr = string.Empty;

    string mCacheCategoryTypeStr = string.Empty;

    public string CategoryTypeStr
    {
        get
        {
            // Joins the translated name of each TCategoryCodeType from 0 up to COUNT-1 found in
            // mCatList, in enum order with a bare comma between; s turns from empty into a comma
            // after the first match.
            if (mCacheCategoryTypeStr.Length <= 0)
            {
                string s = string.Empty;
                for (int i = 0; i < (int)TCategoryCodeType.COUNT; i++)
                {
                    TCategoryCodeType type = (TCategoryCodeType)i;
                    // mCatList is set only by FromUpdateMessage; an invalid move keeps it empty.
                    if (ContainsCategory(type.ToString()))
                    {
                        mCacheCategoryTypeStr += s + RxTranslations.Get("NAME", type.ToString());
                        s = ",";
                    }
                }
            }
            return mCacheCategoryTypeStr;
        }
    }

    string mCacheDifficultyTranslated = string.Empty;

    public string DifficultyTranslated
    {
        get
        {
            // mGroup already holds the translation of the grp param, so this looks up that
            // translated text as a key, and returns "---" when the result is empty.
            if (mCacheDifficultyTranslated.Length <= 0 && mGroup.Length > 0)
                mCacheDifficultyTranslated = RxTranslations.Get("NAME", mGroup);
            return mCacheDifficultyTranslated.Length > 0 ? mCacheDifficultyTranslated : "---";
        }
    }

    public string SkillType { get { return mSkill; } }
    public string SubType { get { return mSubType; } }
    public int Level { get { return mLevel; } }
    public int SubLevel { get { return mSubLevel; } }
    /// <summary>
    /// TrainingGroup returns the translated grp value, while ExerciseCategoriesStr returns the raw
    /// comma-separated grp text.
    /// </summary>
    public string TrainingGroup { get { return mGroup; } }
    public bool HasOpponent { get { return mHasOpponent; } }
    public bool HasFriendly { get { return mHasFriendly; } }

    public string ExerciseCategoriesStr { get { return mGroupStr; } }

    public TMMMType MMMType
    {
        get
        {
            if (mMMMType == TMMMType.NONE)
            {
                // Compares names ignoring case over the G1_MASTER_THE_BALL..G5_PERFECTION range. No
                // match leaves NONE, which is retried on every read.
                for (int i = (int)TMMMType.G1_MASTER_THE_BALL; i <= (int)TMMMType.G5_PERFECTION; i++)
                {
                    if (string.Compare(mMMMTypeStr, ((TMMMType)i).ToString(), true) == 0)
                    {
                        mMMMType = (TMMMType)i;
                        break;
                    }
                }
            }
            return mMMMType;
        }
    }
    public string MMMTypeStr { get { return mMMMTypeStr; } }
    public int PlayerCount { get { return mPlayerCount; } }

    /// <summary>
    /// Number of positive ids among the seven friendly, opponent and directional links; the parent
    /// link is not counted.
    /// </summary>
    int mLinkedMoveCount = 0;

    public int linkedMoveCount { get { return mLinkedMoveCount; } }

    int mId;
    string mNameStr = string.Empty;
    string mDescriptionStr = string.Empty;
    string mSkill = string.Empty;
    string mSubType = string.Empty;
    string mGroup = string.Empty, mGroupStr = string.Empty;
    public string mFNameStr = string.Empty;
    /// <summary>
    /// -1 marks a level, sublevel or player count that was not given; with the default max of 3, a
    /// level of -1 counts as unlocked.
    /// </summary>
    int mLevel = -1, mSubLevel = -1, mPlayerCount = -1;
    string mMMMTypeStr = string.Empty;

    /// <summary>
    /// Linked move ids; -1 means no link, and only values above zero count as links.
    /// </summary>
    public int mParentMoveId = -1;
    public int mFriendlyMoveId = -1;
    public int mOpponentMoveId = -1;
    public int mFrontMoveId = -1;
    public int mLeftMoveId = -1;
    public int mLeftFlankMoveId = -1;
    public int mRightMoveId = -1;
    public int mRightFlankMoveId = -1;


    bool mHasOpponent = false;
    bool mHasFriendly = false;
    string[] mCatList = new string[0];

    /// <summary>
    /// Separate from the Locked property: read by CreateDlcAsset and set to true by RemoveDlcAsset.
    /// </summary>
    bool mLocked = true;
    public bool mDownloading = false;
    public bool mDownloadRequest = false;
    public float mViewDuration = 0.0f;
    public int mViewCount = 0;
    /// <summary>
    /// Same default as the fallback in UpdateUseDuration, which refreshes it from RxMoveDatabase.
    /// </summary>
    public int mUserMaxLevel = 3;

    string mDescriptionCache = string.Empty;

    bool mIsLocalAssetAvailable;

    TMMMType mMMMType = TMMMType.NONE;



    public RxMoveInfo(int pId, string pParams)
    {
        mId = pId;
        string chan = RxConversion.ExtractXmlVariable("I", RxConversion.ExtractXmlSegment("CHANNEL", pParams));
        if (chan.CompareTo("undefined") == 0)
        {
            chan = string.Empty;
        }

        isValid = chan.Length > 0;
        if (isValid)
        {
            FromUpdateMessage(chan);
        }
    }

    /// <summary>
    /// Constant; RxMoveCategory.UpdateStatistics sums it into its star count.
    /// </summary>
    public int viewLevel { get { return 3; } }
    /// <summary>
    /// Looks up the move's XML under the move key by id and parses it through the constructor
    /// above.
    /// </summary>
    public RxMoveInfo(int pId)
        : this(pId, RxTranslations.GetXML("move", pId.ToString()))
    {

    }

    public bool Locked
    {
        // Example: level 4 with a max of 3 is locked, level 3 is not. The max is only as current
        // as the last UpdateUseDuration call.
        get { return Level > mUserMaxLevel; }
    }

    /// <summary>
    /// Each Extract call gets the current field as its default, so keys absent from pXMLParam keep
    /// their earlier values. opp and frnd default to "y" or "n" from the current flags for the same
    /// reason, and are matched against "y" ignoring case.
    /// </summary>
    public void FromUpdateMessage(string pXMLParam)
    {
        Hashtable htab = RxConversion.StringToParams(pXMLParam);
        mNameStr = RxConversion.ExtractStringParam(htab, "name", mNameStr);
        mDescriptionStr = RxConversion.ExtractStringParam(htab, "desc", mDescriptionStr);
        mCategory = RxConversion.ExtractStringParam(htab, "cat", mCategory);
        mSkill = RxConversion.ExtractStringParam(htab, "skl", mSkill);
        mSubType = RxConversion.ExtractStringParam(htab, "stp", mSubType);
        mLevel = RxConversion.ExtractIntParam(htab, "lvl", mLevel);
        mSubLevel = RxConversion.ExtractIntParam(htab, "slvl", mSubLevel);
        mMMMTypeStr = RxConversion.ExtractStringParam(htab, "mm", mMMMTypeStr);
        mFNameStr = RxConversion.ExtractStringParam(htab, "fname", mFNameStr);
        mGroupStr = RxConversion.ExtractStringParam(htab, "grp", mGroupStr);
        string opponent = RxConversion.ExtractStringParam(htab, "opp", (mHasOpponent ? "y" : "n"));
        string friend = RxConversion.ExtractStringParam(htab, "frnd", (mHasFriendly ? "y" : "n"));
        mPlayerCount = RxConversion.ExtractIntParam(htab, "pcnt", mPlayerCount);

        mParentMoveId = RxConversion.ExtractIntParam(htab, "plm", mParentMoveId);
        mFriendlyMoveId = RxConversion.ExtractIntParam(htab, "flm", mFriendlyMoveId);
        mOpponentMoveId = RxConversion.ExtractIntParam(htab, "olm", mOpponentMoveId);



        mFrontMoveId = RxConversion.ExtractIntParam(htab, "oflm", mFrontMoveId);
        mLeftMoveId = RxConversion.ExtractIntParam(htab, "ollm", mLeftMoveId);
        mLeftFlankMoveId = RxConversion.ExtractIntParam(htab, "olflm", mLeftFlankMoveId);
        mRightMoveId = RxConversion.ExtractIntParam(htab, "orlm", mRightMoveId);
        mRightFlankMoveId = RxConversion.ExtractIntParam(htab, "orflm", mRightFlankMoveId);

        // Reset before summing so a later message recounts rather than adds; e.g. flm 12 with
        // every other link -1 or 0 gives 1.
        mLinkedMoveCount = 0;
        mLinkedMoveCount += mFriendlyMoveId > 0 ? 1 : 0;
        mLinkedMoveCount += mOpponentMoveId > 0 ? 1 : 0;

        mLinkedMoveCount += mFrontMoveId > 0 ? 1 : 0;
        mLinkedMoveCount += mLeftMoveId > 0 ? 1 : 0;
        mLinkedMoveCount += mLeftFlankMoveId > 0 ? 1 : 0;
        mLinkedMoveCount += mRightMoveId > 0 ? 1 : 0;
        mLinkedMoveCount += mRightFlankMoveId > 0 ? 1 : 0;


        mGroup = RxTranslations.Get("NAME", mGroupStr);
        mHasOpponent = (string.Compare(opponent, "y", true) == 0);
        mHasFriendly = (string.Compare(friend, "y", true) == 0);
        mDescriptionCache = string.Empty;
        // Split does not trim, so "A, B" yields " B", which ContainsCategory does not match; an
        // empty grp gives one empty entry.
        mCatList = mGroupStr.Split(',');

        // Refreshes the level limit and the view figures after every parse.
        UpdateUseDuration();
    }

    public bool ContainsCategory(string pStr)
    {
        // Compares whole entries ignoring case; a partial match does not count.
        foreach (string cat in mCatList)
        {
            if (string.Compare(cat, pStr, true) == 0)
                return true;
        }
        return false;
    }

    public void ClearMirrorTextCache()
    {
        mDescriptionCache = string.Empty;
    }

    public void UpdateUseDuration()
    {
        // Falls back to 3 when no database instance exists; the view duration and count are read
        // through static methods keyed by id.
        mUserMaxLevel = RxMoveDatabase.mThis == null ? 3 : RxMoveDatabase.mThis.userMaxLevel;
        mViewDuration = RxMoveDatabase.GetViewDuration(mId);
        mViewCount = RxMoveDatabase.GetViewCount(mId);
    }

    public void CreateDlcAsset(byte[] pData)
    {
        // Creates the DLC folder on first use, before writing.
        DirectoryInfo info = new DirectoryInfo(DlcPath);
        if (info != null && !info.Exists)
        {
            info.Create();
            Debug.Log("CREATE DLC FOLDER " + DlcPath);
        }
        string dlc_path = MakeDlcPath(mFNameStr);
        // WriteAllBytes replaces any existing file of the same name.
        File.WriteAllBytes(dlc_path, pData);
        if (!mLocked)
            mDownloading = mDownloadRequest = false;
    }

    public void RemoveDlcAsset()
    {
        // Deletes the downloaded copy and resets the cached availability, so isAssetAvailable
        // checks the disk again.
        string path = MakeDlcPath(mFNameStr);
        FileInfo info = new FileInfo(path);
        info.Delete();
        mIsLocalAssetAvailable = false;
        mLocked = true;
    }

    static string DlcPath
    {
        // Ends with a slash; MakeDlcPath adds another before the asset name.
        get { return UnityEngine.Application.persistentDataPath + "/"; }
    }

    static string MakeDlcPath(string pName)
    {
        return DlcPath + "/" + MakeAssetName(pName);
    }

    static bool MakePathAndroid(string pName, out string pPath)
    {
        bool isStream = false;
        string path = string.Empty;
        pPath = string.Empty;
        path = MakeDlcPath(pName);
        FileInfo info = new FileInfo(path);
        if (info.Exists)
        {
            isStream = true;
            pPath = "file:///" + path;
        }
        else
        {
            path = Path.Combine(Application.streamingAssetsPath, "Android/" + MakeAssetName(pName));
            pPath = path;
            Debug.Log("----> ANDROID Load from streaming source: " + path);
            if (pPath.Contains("://"))
            {
                isStream = true;
            }
            else
            {
                isStream = true;
                pPath = "file://" + path;
                Debug.Log("----> ANDROID Load from downloads: " + pPath);
            }
        }
        return isStream;
    }

    static bool MakePathIOS(string pName, out string pPath)
    {
        bool ret = false;
        string path = string.Empty;
        pPath = string.Empty;
        if (!RxApplication.IsEditor)
        {
            path = Application.dataPath + "/" + "Raw/IOS/" + MakeAssetName(pName);
        }
        else
        {
            path = Application.dataPath + "/" + "StreamingAssets/IOS/" + MakeAssetName(pName);
        }
        FileInfo info = new FileInfo(path);
        if (info.Exists)
        {
            ret = true;
        }
        pPath = "file://" + path;
        return ret;
    }

    public static bool MakePath(string fName, out string pPath)
    {
        pPath = string.Empty;
        // An empty fname yields false with an empty path; any other name resolves by the Android
        // rules whatever the platform.
        if (fName.Length <= 0) return false;
        return MakePathAndroid(fName, out pPath);
    }

    public static string MakeAssetName(string pName)
    {
        // Lowercases and appends g.unity3d, e.g. Move01 gives move01g.unity3d.
        if (pName.Length <= 0) return string.Empty;
        return pName.ToLower() + "g.unity3d"; // ANDROID
    }

    /// <summary>
    /// The suffix follows platform checks in this order: Android g.zip, iPad a.zip, web player
    /// .zip, anything else a.zip; e.g. Move01 on the web player gives move01.zip.
    /// </summary>
    public static string MakeAssetZipName(string pName)
    {
        if (pName.Length <= 0) return string.Empty;
        if (RxApplication.IsAndroid)
        {
            return pName.ToLower() + "g.zip"; // ANDROID
        }
        else if (RxApplication.IsIPad)
        {
            return pName.ToLower() + "a.zip";
        }
        else if (RxApplication.IsWebPlayer)
        {
            return pName.ToLower() + ".zip";
        }
        else
        {
            return pName.ToLower() + "a.zip";
        }
    }

    /// <summary>
    /// Reads every property, so a call fills the lazy caches, runs translation lookups and touches
    /// the file system through AssetLocalPathStr.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[RxMoveInfo: Locked={0}, " +
        "AssetFileNameStr={1}, " +
        "AssetZipNameStr={2}, " +
        "AssetDlcPathStr={3}, " +
        "AssetLocalPathStr={4}, " +
        "Id={5}, " +
        "Name={6}, " +
        "Description={7}, " +
        "Category={8}, " +
        "CategoryStr={9}, " +
        "CategoryType={10}, " +
        "CategoryTypeStr={11}, " +
        "DifficultyTranslated={12}, " +
        "SkillType={13}, " +
        "SubType={14}, " +
        "Level={15}, " +
        "SubLevel={16}, " +
        "TrainingGroup={17}, " +
        "HasOpponent={18}, " +
        "HasFriendly={19}, " +
        "ExerciseCategoriesStr={20}, " +
        "MMMType={21}, " +
        "MMMTypeStr={22}, " +
        "PlayerCount={23}]",
        Locked, AssetFileNameStr, AssetZipNameStr, AssetDlcPathStr, AssetLocalPathStr, Id, Name, Description,
        Category,
        CategoryStr, CategoryType, CategoryTypeStr, DifficultyTranslated, SkillType, SubType, Level,
        SubLevel, TrainingGroup, HasOpponent, HasFriendly, ExerciseCategoriesStr, MMMType, MMMTypeStr, PlayerCount);
    }
}
