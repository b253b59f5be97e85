/*
 * Keeps one scene-wide instance (mThis) that owns the placed cones, the app font table and a
 * name-keyed store of textures and meshes held in RxAssets. Cones made by ConeCreate go into
 * mConeList, and AREA cones also go into mConeListType2. RefreshPylonLines draws lines between
 * AREA cones of the same color after each create or delete. A texture lookup that misses starts
 * one download per lowercased name, later callers join that request, and HandleTextureCallBack
 * stores the result and broadcasts it. Font helpers use the TAppFont value as the slot in m_Fonts,
 * which the platform layout can remap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class RxAssetManager : MonoBehaviour
{
    public GameObject       PrefabGUIText;
    public GameObject       PrefabGUITexture;
    public GameObject       PrefabGUITextureNoBorder;

    public Texture[]        mTextureBase;
    public Material         mFootballerMaterials = null;
    public Material         mFootballerMaterialsSimple = null;

    public GameObject       mPrefabLine = null;

    public Font[] m_Fonts = new Font[8];

    /// <summary>
    /// Set in both Awake and Start; IsReady reports true once it is non-null, and the static
    /// texture helpers pass it to the requests they create.
    /// </summary>
    public static RxAssetManager    mThis = null;
    /// <summary>
    /// Shared counter raised by LoadingFinished and by each successful asset bundle callback.
    /// </summary>
    public static int               mState = 0;
    /// <summary>
    /// Taken from RxApplication.mURLImagesStr when the class is first initialized; the two-argument
    /// GetTexture and GetDebugTexture put it in front of the file name.
    /// </summary>
    static public string           mURLBaseStr = RxApplication.mURLImagesStr;
    static int                     mLoadingLevelIndex = -1;

    public GameObject ConePrefab;
    public Material ConeMaterial;
    public Material ConeMaterialSelect;
    public float ConeScale = 2.2f;
    public float ConeScaleSelect = 3.0f;

    public static bool IsReady
    {
        get { return mThis != null; }
    }

    /// <summary>
    /// Index into mConeList, or -1 for no selection; it never indexes mConeListType2.
    /// </summary>
    private int mConeSelectId = -1;
    /// <summary>
    /// Holds every cone made by ConeCreate in either mode; mConeListType2 holds the AREA subset, so
    /// a type-2 cone sits in both lists and ConeDelete removes it from each.
    /// </summary>
    private List<GameObject> mConeList = new List<GameObject>();
    private List<GameObject> mConeListType2 = new List<GameObject>();

    /// <summary>
    /// Last string produced by ConeListSave, which RebuildConeList hands back to
    /// ConeBuildFromString.
    /// </summary>
    private string mConeBuildStr = string.Empty;

    /// <summary>
    /// Instantiates ConePrefab and, if a child RxConeHandler exists, sets its color index and
    /// NORMAL mode; the object is added to mConeList even when no handler is found.
    /// </summary>
    public GameObject ConeCreate(int aColorIndex)
    {
        GameObject aObj = (GameObject)GameObject.Instantiate(ConePrefab);
        if (aObj != null)
        {
            RxConeHandler aConeHandler = aObj.GetComponentInChildren(typeof(RxConeHandler)) as RxConeHandler;
            if (aConeHandler != null)
            {
                aConeHandler.mColorIndex = Mathf.Clamp(aColorIndex, 0, RxConeHandler.mBasicColors.Length);
                aConeHandler.Mode = RxConeHandler.TMode.NORMAL;
            }
            mConeList.Add(aObj);
        }
        return aObj;
    }
    
    /// <summary>
    /// Builds a normal cone first, so the object is already in mConeList, then switches it to AREA
    /// mode. Only cones with a handler enter mConeListType2, and the lines are redrawn so the new
    /// cone joins its color group.
    /// </summary>
    public GameObject ConeCreateType2(int aColorIndex)
    {
        GameObject aObj = ConeCreate(aColorIndex);
        if (aObj != null)
        {
            RxConeHandler aConeHandler = aObj.GetComponentInChildren(typeof(RxConeHandler)) as RxConeHandler;
            if (aConeHandler != null)
            {
                aConeHandler.Mode = RxConeHandler.TMode.AREA;
                mConeListType2.Add(aObj);
                Debug.LogWarning("Create Cone T2:" + mConeListType2.Count);
            }
            RefreshPylonLines();
        }

        return aObj;
    }

    /// <summary>
    /// Keeps mConeSelectId on the same cone after removal shifts mConeList. Example: with the
    /// selection at index 3, deleting index 1 moves the selected cone to index 2, so the id becomes
    /// 2; deleting index 5 leaves it at 3. An object not in the list gives aId -1 and leaves an
    /// existing selection as is.
    /// </summary>
    public void ConeDelete(GameObject aObj)
    {
        int aId = ConeFind(aObj);
        if (aId == mConeSelectId)
        {
            mConeSelectId = -1;
        }
        else if (aId >= 0 && aId < mConeSelectId)
        {
            mConeSelectId--;
        }

        mConeListType2.Remove(aObj);
        mConeList.Remove(aObj);
        GameObject.DestroyImmediate(aObj);
        // Lines are redrawn after destruction so the remaining cones of that color are reconnected
        // without the removed one.
        RefreshPylonLines();
    }

    public void ConeDeleteSelected()
    {
        // The selection is cleared afterwards whatever adjustment ConeDelete made.
        ConeDelete(ConeSelected);
        mConeSelectId = -1;
    }

    public GameObject ConeSelected
    {
        get
        {
            // mConeSelectId is an index into mConeList; ConeDelete moves it down with the entries
            // that follow a removed cone.
            return mConeSelectId < 0 ? null : mConeList[mConeSelectId];
        }
    }

    /// <summary>
    /// False when nothing is selected; otherwise compares against the entry of mConeList at the
    /// selected index.
    /// </summary>
    public bool IsConeSelected(GameObject aObj)
    {
        return (mConeSelectId >= 0 && mConeList[mConeSelectId] == aObj);
    }
    
    public void ConeSelect(GameObject aObj)
    {
        // An object not in mConeList gives -1, which clears the selection.
        mConeSelectId = ConeFind(aObj);
    }

    public int ConeCount()
    {
        return mConeList.Count;
    }

    /// <summary>
    /// Returns the position in mConeList; null entries are skipped for comparison but still
    /// counted, so the result stays a valid index into the list.
    /// </summary>
    public int ConeFind(GameObject pCone)
    {
        int aIndex = 0;
        foreach (GameObject aObj in mConeList)
        {
            if (aObj != null)
            {
                if (pCone == aObj)
                    return aIndex;
            }
            aIndex++;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first cone in list order within 0.2 units of aPoint, measured over all three
    /// axes, or null if none is that close.
    /// </summary>
    public GameObject ConeFindFirst(Vector3 aPoint)
    {
        foreach (GameObject aObj in mConeList)
        {
            if (aObj != null)
            {
                if ((aObj.transform.position - aPoint).magnitude <= 0.2f)
                    return aObj;
            }
        }
        return null;
    }

    /// <summary>
    /// Only cones registered in mConeList move; the cone keeps its height and takes x and z from
    /// aPos.
    /// </summary>
    public void ConeMove(GameObject aObj, Vector3 aPos)
    {
        int aId = ConeFind(aObj);
        if (aId >= 0)
        {
            aObj.transform.position = new Vector3(aPos.x, aObj.transform.position.y, aPos.z);
        }
    }

    /**
     *  @brief Returns a string built from the data of all cones.
     *  @detail Format is <x>,<z>,<colorindex>,<mode>:
     */
    public string ConeListSave()
    {
        // The result is also kept in mConeBuildStr so RebuildConeList can reuse it.
        mConeBuildStr = string.Empty;
        foreach (GameObject aObj in mConeList)
        {
            // Null entries are left out of the string; a cone without a handler is written with
            // color 0 and mode 0.
            if (aObj != null)
            {
                RxConeHandler aConeHandler = aObj.GetComponentInChildren(typeof(RxConeHandler)) as RxConeHandler;
                if (aConeHandler != null)
                {
                    // Each record ends with ':', so two cones give "1.5,-2,3,1:0,4.25,0,0:";
                    // "0.##" keeps at most two decimals, always with a decimal point.
                    mConeBuildStr += string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2},{3}:",
                        aObj.transform.position.x, 
                        aObj.transform.position.z,
                        aConeHandler.mColorIndex, (int)aConeHandler.Mode
                        );
                }
                else
                {
                    mConeBuildStr += string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},0,0:", aObj.transform.position.x, aObj.transform.position.z);
                }
            }
        }
        return mConeBuildStr;
    }

    public void RebuildConeList()
    {
        ConeBuildFromString(mConeBuildStr);
    }

    public void ConeBuildFromString(string pStr)
    {
    }

    /// <summary>
    /// Collects the handlers of AREA cones with the given color in creation order, which sets the
    /// order in which RefreshPylonLines connects them.
    /// </summary>
    public List<RxConeHandler> GetConeType2List(int aColorIndex)
    {
        List<RxConeHandler> aList = new List<RxConeHandler>();
        foreach (GameObject aObj in mConeListType2)
        {
            if (aObj != null)
            {
                RxConeHandler aConeHandler = aObj.GetComponentInChildren(typeof(RxConeHandler)) as RxConeHandler;
                if (aConeHandler != null && aConeHandler.mColorIndex == aColorIndex)
                {
                    aList.Add(aConeHandler);
                }
            }
        }
        return aList;
    }

    /// <summary>
    /// For each color, a single AREA cone has its line cleared, two get one line from the first to
    /// the second with the second cleared, and three or more form a closed loop. Example with cones
    /// A, B, C: i=0 draws A to B, i=1 draws B to C, and i=2 gives iEnd=(2+1)%3=0, drawing C back to
    /// A. A color with no cones is left untouched.
    /// </summary>
    public void RefreshPylonLines()
    {
        List<RxConeHandler> aList;
        for (int aColorIndex = 0; aColorIndex < RxConeHandler.mBasicColors.Length; aColorIndex++)
        {
            aList = GetConeType2List(aColorIndex);
            switch (aList.Count)
            {
                case 0:
                    break;
                case 1:
                    aList[0].Clear();
                    break;
                case 2:
                    aList[0].DrawLineTo(aList[1].Position);
                    aList[1].Clear();
                    break;
                default:
                    for (int i = 0; i < aList.Count; i++)
                    {
                        int iEnd = (i + 1) % aList.Count;
                        aList[i].DrawLineTo(aList[iEnd].Position);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each call increments the shared mState and returns whether it is now at least 1.
    /// </summary>
    public static bool LoadingFinished()
    {
        mState++;
        return mState < 1 ? false : true;
    }

    /// <summary>
    /// Created on first access as a 32x32 ARGB32 texture without mipmaps, then shared by every
    /// caller.
    /// </summary>
    public static Texture2D BlackScreenTexture
    {
        get
        {
            if(mBlackScreenTexture == null)
            {
                mBlackScreenTexture = new Texture2D(32, 32, TextureFormat.ARGB32, false);
            }
            return mBlackScreenTexture;
        }
    }
    /// <summary>
    /// The integer value of pFont is the slot in m_Fonts; values outside the array give null.
    /// </summary>
    public Font GetAppFont(TAppFont pFont)
    {
        if ((int)pFont >= 0 && (int)pFont < m_Fonts.Length)
        {
            return m_Fonts[(int)pFont];
        }
        return null;
    }

    /// <summary>
    /// Uses the same slot bounds as GetAppFont and returns the material of the font in that slot.
    /// </summary>
    public Material GetAppFontMaterial(TAppFont pFont)
    {
        if ((int)pFont >= 0 && (int)pFont < m_Fonts.Length)
        {
            return m_Fonts[(int)pFont].material;
        }
        return null;
    }

    /// <summary>
    /// Searches the first eight slots for the same font reference. A font not in the table is
    /// reported as BOLD10, so GetAppFontBold returns it unchanged, GetAppFontNormal returns the
    /// NORM10 font, and GetAppFontSmaller and GetAppFontBigger return the BOLD10 and BOLD14 fonts.
    /// </summary>
    public TAppFont GetAppFontType(Font aFont)
    {
        for (int i = 0; i < 8; i++)
        {
            if (m_Fonts[i] == aFont)
                return (TAppFont)i;
        }
        return TAppFont.BOLD10;
    }

    /// <summary>
    /// Maps each normal-weight font to the bold font of the same size; bold fonts come back
    /// unchanged.
    /// </summary>
    public Font GetAppFontBold(Font aFont)
    {
        switch (GetAppFontType(aFont))
        {
        case TAppFont.NORM10:
            return GetAppFont(TAppFont.BOLD10);
        case TAppFont.NORM14:
            return GetAppFont(TAppFont.BOLD14);
        case TAppFont.NORM18:
            return GetAppFont(TAppFont.BOLD18);
        case TAppFont.NORM22:
            return GetAppFont(TAppFont.BOLD22);
        default:
            return aFont;
        }
    }

    /// <summary>
    /// Maps each bold font to the normal-weight font of the same size; normal fonts come back
    /// unchanged.
    /// </summary>
    public Font GetAppFontNormal(Font aFont)
    {
        switch (GetAppFontType(aFont))
        {
        case TAppFont.BOLD10:
            return GetAppFont(TAppFont.NORM10);
        case TAppFont.BOLD14:
            return GetAppFont(TAppFont.NORM14);
        case TAppFont.BOLD18:
            return GetAppFont(TAppFont.NORM18);
        case TAppFont.BOLD22:
            return GetAppFont(TAppFont.NORM22);
        default:
            return aFont;
        }
    }

    /// <summary>
    /// Steps one size down within the same weight; size 10 is the floor and returns the size-10
    /// font.
    /// </summary>
    public Font GetAppFontSmaller(Font aFont)
    {
        switch (GetAppFontType(aFont))
        {
        case TAppFont.BOLD10:
            return GetAppFont(TAppFont.BOLD10);
        case TAppFont.BOLD14:
            return GetAppFont(TAppFont.BOLD10);
        case TAppFont.BOLD18:
            return GetAppFont(TAppFont.BOLD14);
        case TAppFont.BOLD22:
            return GetAppFont(TAppFont.BOLD18);
        case TAppFont.NORM10:
            return GetAppFont(TAppFont.NORM10);
        case TAppFont.NORM14:
            return GetAppFont(TAppFont.NORM10);
        case TAppFont.NORM18:
            return GetAppFont(TAppFont.NORM14);
        case TAppFont.NORM22:
            return GetAppFont(TAppFont.NORM18);
        default:
            return aFont;
        }
    }

    /// <summary>
    /// Steps one size up within the same weight; size 22 is the ceiling and returns the size-22
    /// font.
    /// </summary>
    public Font GetAppFontBigger(Font aFont)
    {
        switch (GetAppFontType(aFont))
        {
        case TAppFont.BOLD10:
            return GetAppFont(TAppFont.BOLD14);
        case TAppFont.BOLD14:
            return GetAppFont(TAppFont.BOLD18);
        case TAppFont.BOLD18:
            return GetAppFont(TAppFont.BOLD22);
        case TAppFont.BOLD22:
            return GetAppFont(TAppFont.BOLD22);
        case TAppFont.NORM10:
            return GetAppFont(TAppFont.NORM14);
        case TAppFont.NORM14:
            return GetAppFont(TAppFont.NORM18);
        case TAppFont.NORM18:
            return GetAppFont(TAppFont.NORM22);
        case TAppFont.NORM22:
            return GetAppFont(TAppFont.NORM22);
        default:
            return aFont;
        }
    }

    /**
     *	Maps a GUIText font to the font suited to the current phone layout.
     *	Other layouts keep the passed font.
     */
    public Font GetPlatformGUIFont(Font pFont)
    {
        if(pFont == null)
            return null;
        TRxAppLayout aAppLayout = RxApplication.DeterminePlatformLayOut();
                
        // On IPHONE3 each size above 10 takes the font stored one size smaller. On IPHONE the 14
        // and 18 sizes take the next size up, while 10 and 22 keep their own slot. Any other
        // layout, or a type without a case, falls through to return pFont.
        switch (aAppLayout)
        {
        case TRxAppLayout.IPHONE3:
            switch(GetAppFontType(pFont))
            {
                case TAppFont.BOLD10:
                    return m_Fonts[0];
                case TAppFont.BOLD14:
                    return m_Fonts[0];
                case TAppFont.BOLD18:
                    return m_Fonts[1];
                case TAppFont.BOLD22:
                    return m_Fonts[2];
                case TAppFont.NORM10:
                    return m_Fonts[4];
                case TAppFont.NORM14:
                    return m_Fonts[4];
                case TAppFont.NORM18:
                    return m_Fonts[5];
                case TAppFont.NORM22:
                    return m_Fonts[6];
            }
            break;
        case TRxAppLayout.IPHONE:
            switch(GetAppFontType(pFont))
            {
                case TAppFont.BOLD10:
                    return m_Fonts[0];
                case TAppFont.BOLD14:
                    return m_Fonts[2];
                case TAppFont.BOLD18:
                    return m_Fonts[3];
                case TAppFont.BOLD22:
                    return m_Fonts[3];
                case TAppFont.NORM10:
                    return m_Fonts[4];
                case TAppFont.NORM14:
                    return m_Fonts[6];
                case TAppFont.NORM18:
                    return m_Fonts[7];
                case TAppFont.NORM22:
                    return m_Fonts[7];
            }
            break;
        }
        return pFont;
    }

    /**
     *	Determines the layout of the device we're running on and replaces the entries of the
     *	font list with the font sizes suited to that device.
     */
    public void AdjustPlatformGUIFonts()
    {
        TRxAppLayout aAppLayout = RxApplication.DeterminePlatformLayOut();
        // Other layouts leave m_Fonts untouched. The table is changed in place, so a second call
        // shifts the fonts again.
        switch(aAppLayout)
        {
        case TRxAppLayout.IPHONE3:
            // Descending order matters because the larger slots copy from slots 0 to 2 and 4 to 6,
            // which must still hold their original fonts when they are read.
            for (int i = m_Fonts.Length - 1; i >= 0; i--)
            {
                switch((TAppFont)i)
                {
                case TAppFont.BOLD10:
                    continue;
                case TAppFont.BOLD14:
                    m_Fonts[i] = m_Fonts[0];
                    continue;
                case TAppFont.BOLD18:
                    m_Fonts[i] = m_Fonts[1];
                    continue;
                case TAppFont.BOLD22:
                    m_Fonts[i] = m_Fonts[2];
                    continue;
                case TAppFont.NORM10:
                    continue;
                case TAppFont.NORM14:
                    m_Fonts[i] = m_Fonts[4];
                    continue;
                case TAppFont.NORM18:
                    m_Fonts[i] = m_Fonts[5];
                    continue;
                case TAppFont.NORM22:
                    m_Fonts[i] = m_Fonts[6];
                    continue;
                }
            }
            break;
        case TRxAppLayout.IPHONE:
            // Ascending order means slot 0 takes slot 1 before slot 1 is overwritten by slot 2,
            // and so on, so each slot receives the next size up; slots 4 to 6 do the same from
            // slots 5 to 7.
            for (int i = 0; i < m_Fonts.Length; i++)
            {
                switch((TAppFont)i)
                {
                case TAppFont.BOLD10:
                    m_Fonts[i] = m_Fonts[1];
                    continue;
                case TAppFont.BOLD14:
                    m_Fonts[i] = m_Fonts[2];
                    continue;
                case TAppFont.BOLD18:
                    m_Fonts[i] = m_Fonts[3];
                    continue;
                case TAppFont.BOLD22:
                    continue;
                case TAppFont.NORM10:
                    m_Fonts[i] = m_Fonts[5];
                    continue;
                case TAppFont.NORM14:
                    m_Fonts[i] = m_Fonts[6];
                    continue;
                case TAppFont.NORM18:
                    m_Fonts[i] = m_Fonts[7];
                    continue;
                case TAppFont.NORM22:
                    continue;
                }
            }
            break;
        }
    }

    /// <summary>
    /// Sets mThis before any Start runs, creates the shared dummy texture once, and registers the
    /// inspector textures under their lowercased names.
    /// </summary>
    void Awake()
    {
        mThis = this;
        if(mDummyTexture == null)
        {
            mDummyTexture = new Texture2D(32, 32, TextureFormat.ARGB32, false);
        }
        // In the Windows build, entries whose name contains "billboard" are set to null, so
        // AddTexturesToAssets skips them and they are not registered here.
        if (RxApplication.IsWindowsExe)
        {
            for(int i = 0; i < mTextureBase.Length-1; i++)
            {
                if (mTextureBase[i] != null)
                {
                    if (mTextureBase[i].name.Contains("billboard"))
                    {
                        Debug.LogWarning("Found texture." + mTextureBase[i].name);
                        mTextureBase[i] = null;
                    }
                }
            }
            
        }
        AddTexturesToAssets(mTextureBase);
    }

    /// <summary>
    /// Receives the result of a request started by LoadTexture, whose RxTextureRequest arrives as
    /// pUserData. The texture is stored under pNameStr before the request is broadcast to its
    /// waiting callbacks. On failure nothing is stored or broadcast.
    /// </summary>
    public static void HandleTextureCallBack(bool pOk, string pNameStr, object pUserData, Texture2D pTexture)
    {
        if(pOk)
        {
            RxAssets.Add(pNameStr, pTexture);
            if(pUserData != null)
            {
                RxTextureRequest aRequest = (RxTextureRequest)pUserData;
                aRequest.Broadcast(pOk, pTexture);
            }
        }
        else
        {
            Debug.Log("Failed : " + pNameStr);
        }
    }

    /// <summary>
    /// pUserDataStr selects how the bundle's main asset is used: "Texture Request" registers the
    /// skin textures as SkinPlayer0, SkinPlayer1 and so on, and "Mesh Request" registers meshes as
    /// PlayerMesh0 and up. Other strings are ignored. Each success raises mState.
    /// </summary>
    void HandleAssetBundleCallBack(bool pOk, string pUserDataStr, AssetBundle pBundle)
    {
        if (!pOk || pBundle == null)
        {
            Debug.Log("Failed to load:" + pUserDataStr);
            return;
        }
        switch (pUserDataStr)
        {
        case "Texture Request":
        {
            GameObject aObject = (GameObject)GameObject.Instantiate(pBundle.mainAsset);
            if (aObject != null)
            {
                Debug.Log("Texture Success:" + pUserDataStr);
                RxTextureAssets aTextureAssets = aObject.GetComponentInChildren(typeof(RxTextureAssets)) as RxTextureAssets;
                Debug.Log("Found : " + aTextureAssets.mSkinTextures.Length);
                AddTexturesToAssets("SkinPlayer", aTextureAssets.mSkinTextures);
                mState++;
            }
            break;
        }
        case "Mesh Request":
        {
            GameObject aObject = (GameObject)GameObject.Instantiate(pBundle.mainAsset);
            if (aObject != null)
            {
                Debug.Log("Mesh Success:" + pUserDataStr);
                RxMeshAssets aMesh = aObject.GetComponentInChildren(typeof(RxMeshAssets)) as RxMeshAssets;
                AddMeshesToAssets("PlayerMesh", aMesh.mPlayerMeshes);
                mState++;
            }
            break;
        }
        }
    }

    /// <summary>
    /// Remembers the level index and loads that level additively, so the objects of the current
    /// scene stay loaded.
    /// </summary>
    public void LoadMove(int pIndex)
    {
        mLoadingLevelIndex = pIndex;
        Application.LoadLevelAdditive(mLoadingLevelIndex);
    }

    public void Start()
    {
        // Sets mThis again, so the instance that ran Start last is the one the static members use.
        mThis = this;
    }

    /// <summary>
    /// Requests are kept unique by lowercased texture name. A texture already stored returns at
    /// once, a pending request gains the extra callback, and only the first call starts a download.
    /// The new request is registered in RxAssets under that name, so later callers find it while
    /// the download runs. A later caller with null user data or a null callback adds nothing.
    /// </summary>
    static public void LoadTexture(string pUrlBaseStr, string pTextureNameStr, object pUserData, RxTextureRequest.HandleTextureCallBack pCallback)
    {
        if (RxAssets.GetTexture(pTextureNameStr.ToLower()) == null)
        {
            RxTextureRequest aTextureRequest = RxAssets.GetRequest(pTextureNameStr.ToLower());
            if (aTextureRequest == null)
            {
                Debug.Log("Adding request:" + pTextureNameStr + "," + pUrlBaseStr);
                RxTextureRequest aRequest = new RxTextureRequest(mThis, pTextureNameStr, pUrlBaseStr, pUserData, pCallback);
                aRequest.Add(pUserData, pCallback);
                WWW aWWW = RxHTTPRequester.LoadTexture(mThis,
                pTextureNameStr,
                pUrlBaseStr,
                aRequest,
                new RxHTTPRequester.HandleTextureCallBack(RxAssetManager.HandleTextureCallBack));
                
                aRequest.mWWW = aWWW;
                RxAssets.Add(pTextureNameStr.ToLower(), aRequest);
            }
            else
            {
                if (pUserData != null && pCallback != null)
                {
                    aTextureRequest.Add(pUserData, pCallback);
                }
            }
        }
    }

    /// <summary>
    /// Returns the stored texture, or on a miss starts a load from mURLBaseStr plus name plus
    /// extension and returns null, so callers call again until it arrives. The URL keeps the
    /// caller's casing while the lookup key is lowercased.
    /// </summary>
    static public Texture GetTexture(string pTextureNameStr, string pExtensionStr)
    {
        Texture aTexture = RxAssets.GetTexture(pTextureNameStr.ToLower());
        if (aTexture == null)
        {
            string aRequestName = mURLBaseStr + pTextureNameStr + pExtensionStr;
            RxAssetManager.LoadTexture(aRequestName, pTextureNameStr, null, null);
            return null;
        }
        return aTexture;
    }
    
    /// <summary>
    /// Null both while loading and when the stored texture is not a Texture2D.
    /// </summary>
    static public Texture2D GetTexture2D(string pTextureNameStr, string pExtensionStr)
    {
        return GetTexture(pTextureNameStr, pExtensionStr) as Texture2D;
    }

    /// <summary>
    /// Works like the two-argument GetTexture: a miss starts a load from mURLBaseStr and returns
    /// null.
    /// </summary>
    static public Texture GetDebugTexture(string pTextureNameStr, string pExtensionStr)
    {
        Texture aTexture = RxAssets.GetTexture(pTextureNameStr.ToLower());
        if (aTexture == null)
        {
            string aRequestName = mURLBaseStr + pTextureNameStr + pExtensionStr;
            RxAssetManager.LoadTexture(aRequestName, pTextureNameStr, null, null);
            return null;
        }
        return aTexture;
    }
    
    /// <summary>
    /// Unlike the two-argument form, the lowercased name is also used in the URL, so the requested
    /// file name is all lower case.
    /// </summary>
    static public Texture GetTexture(string pURLBaseStr, string pTextureNameStr, string pExtensionStr)
    {
        string aTextureNameStr = pTextureNameStr.ToLower();
        Texture aTexture = RxAssets.GetTexture(aTextureNameStr);
        if (aTexture == null)
        {
            string aRequestName = pURLBaseStr + aTextureNameStr + pExtensionStr;
            RxAssetManager.LoadTexture(aRequestName, aTextureNameStr, null, null);
            return null;
        }
        return aTexture;

    }

    /**
     *	@brief Adds an array of textures to our stored assets.
     *	@detail Sets them up in references of our texture base.
     */
    public bool AddTexturesToAssets(Texture[] pTextures)
    {
        // Registers each non-null texture under its lowercased name; returns false only for a null
        // array.
        int i=0;
        if (pTextures == null)
            return false;
        for (i = 0; i < pTextures.Length; i++)
        {
            if (pTextures[i] == null)
                continue;
            RxAssets.Add(pTextures[i].name.ToLower(), pTextures[i]);
        }

        return true;
    }

    /// <summary>
    /// Returns true whether or not the texture was present.
    /// </summary>
    public bool Remove(string pTagStr)
    {
        if (RxAssets.ExistTexture(pTagStr))
        {
            RxAssets.Remove(pTagStr.ToLower(), RxAssets.GetTexture(pTagStr));
        }
        return true;
    }

    /**
     *	@brief Adds an texture to our stored assets.
     *	@detail Sets them up in references of our texture base.
     *  @note Overwrites if already exists.
     */
    public bool AddTextureToAssets(Texture pTexture)
    {
        // Returns false only for a null texture; the key is the lowercased texture name.
        if (pTexture == null)
            return false;
        RxAssets.Add(pTexture.name.ToLower(), pTexture);
        return true;
    }

    /**
     *	@brief Adds an array of textures to our stored assets.
     *	@detail Sets them up in references of our texture base.
     *  @note Use when our tag and text name can be different or not unique.
     *	Ie multiple mesh instances of complex structures.
     */
    public bool AddTexturesToAssets(string pTagStr, Texture2D[] pTextures)
    {
        // Keys are the tag plus the array index, such as "SkinPlayer0" and "SkinPlayer1". A null
        // slot is skipped without renumbering, so each key keeps its texture's array position.
        int i=0;
        if (pTextures == null)
            return false;
        for (i = 0; i < pTextures.Length; i++)
        {
            if (pTextures[i] == null)
                continue;
            Debug.Log("Adding:" + pTextures[i].name + "," + pTagStr + i);
            RxAssets.Add(pTagStr + i, pTextures[i]);
        }
        return true;
    }

    /// <summary>
    /// Uses the same tag-plus-index keys; here null entries are not skipped.
    /// </summary>
    public bool AddMeshesToAssets(string pTagStr, Mesh[] pMeshes)
    {
        if (pMeshes == null)
            return false;
        for (int i = 0; i < pMeshes.Length; i++)
        {            
            RxAssets.Add(pTagStr + i, pMeshes[i]);
        }
        return true;
    }

    void Update()
    {
    }

    /// <summary>
    /// Created on first access by BlackScreenTexture.
    /// </summary>
    static Texture2D        mBlackScreenTexture = null;
    /// <summary>
    /// Created in Awake when still null.
    /// </summary>
    static Texture2D        mDummyTexture;
}
