/*
 * Each handler stands for one asset bundle, described by a key/value info string. Load fetches the
 * bundle from a cached copy under persistentDataPath if one exists, or else from its remote URL,
 * and HandleAssetBundleCallBack receives the result. On success the callback either writes a fresh
 * download to disk or deletes other cached versions of the same bundle. It then instantiates the
 * main asset or registers listed textures in RxAssets, depending on mType. mStatus moves from
 * UNKNOWN to STARTED to SUCCESS or ERROR, and Unload returns it to UNKNOWN. The static lookups
 * search mInfoList, which callers assign.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;

public class RxAssetBundleHandler
{
    /// <summary>
    /// Selects what the load callback does with a fresh bundle; UNKNOWN and NO_INSTANTIATE match no
    /// case there, so nothing is instantiated or registered for them.
    /// </summary>
    public enum Type
    {
        UNKNOWN = 0,
        MAIN_INSTANTIATE = 1,
        SPECIAL_INSTANTIATE = 2,
        NO_INSTANTIATE = 3,
        MAIN_INSTANTIATE_DISCARD = 4,
        SPECIAL_INSTANTIATE_DISCARD = 5
    }
    /// <summary>
    /// Only TEXTURE content is actually registered in RxAssets or removed from it; MESH and SOUND
    /// only log.
    /// </summary>
    public enum Content
    {
        UNKNOWN = 0,
        TEXTURE = 1,
        SOUND = 2,
        MESH = 3
    }
    public enum LoadingType
    {
        UNKNOWN = 0,
        AUTO = 1
    }
    public enum Status
    {
        UNKNOWN = 0,
        STARTED = 1,
        SUCCESS = 2,
        ERROR = 3
    }
    /// <summary>
    /// mURLStr holds the remote bundle address, and mErrorStr is filled only from the WWW error
    /// when a load fails.
    /// </summary>
    public string mURLStr = string.Empty;
    public string mErrorStr = string.Empty;
    /// <summary>
    /// Holds a Status value as an int, so comparisons elsewhere cast the enum.
    /// </summary>
    public int mStatus;
    public int mLoadingType;
    public int mType;
    public int mContentType;
    public int mId;
    public AssetBundle mBundle;
    /// <summary>
    /// Non-null only while a request is in flight: Load sets it and the callback clears it.
    /// </summary>
    public WWW mCurrentWWW = null;
    public bool mIsDoneOverride = false;
    public GameObject mMainObject;
    public string mNameStr = string.Empty;
    public string mVersionStr = string.Empty;
    /// <summary>
    /// mAssetList names every asset the bundle offers and is what Contains searches; mInitAssetList
    /// is the subset registered at load time by the SPECIAL types.
    /// </summary>
    public List<string> mAssetList = new List<string>();
    public List<string> mInitAssetList = new List<string>();
    /// <summary>
    /// Names already registered in RxAssets by AddAsset; RemoveFromAssets works from this list.
    /// </summary>
    public List<string> mInstantiatedAssetList = new List<string>();

    /// <summary>
    /// Searched by the parameterless static lookups; while it is null those lookups return null.
    /// </summary>
    public static List<RxAssetBundleHandler> mInfoList = null;

    /// <summary>
    /// Set by Load and read by the callback to choose between saving the download and pruning old
    /// cached files.
    /// </summary>
    bool mLocalDownload = false;

    public RxAssetBundleHandler(string pInfoStr)
    {
        // Each field comes from a named key in the parsed info string; "list" and "initlist" are
        // comma-separated asset names.
        Hashtable lParams = RxConversion.StringToParams(pInfoStr);

        mURLStr = RxTextMessage.ExtractStringParam(lParams, "asset");
        mId = RxTextMessage.ExtractIntParam(lParams, "id");
        mType = RxTextMessage.ExtractIntParam(lParams, "type");
        mContentType = RxTextMessage.ExtractIntParam(lParams, "content");
        mLoadingType = RxTextMessage.ExtractIntParam(lParams, "ltype");
        mNameStr = RxTextMessage.ExtractStringParam(lParams, "name");
        mVersionStr = RxTextMessage.ExtractStringParam(lParams, "version");

        string lAssetListStr = RxTextMessage.ExtractStringParam(lParams, "list");
        List<string> lAssetList = RxConversion.ExtractStringListParam(lAssetListStr, ',');
        string lInitAssetListStr = RxTextMessage.ExtractStringParam(lParams, "initlist");
        List<string> lInitAssetList = RxConversion.ExtractStringListParam(lInitAssetListStr, ',');

        // Each list is replaced only when parsing yields one, so a missing key leaves an empty
        // list rather than null.
        if (lAssetList != null)
        {
            mAssetList = lAssetList;
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler: Asset List has " + mAssetList.Count + " elements");
        }
        if (lInitAssetList != null)
        {
            mInitAssetList = lInitAssetList;
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler: Asset *init* List has " + mInitAssetList.Count + " elements");
        }
        // Starting at UNKNOWN is what allows the first Load to proceed.
        mStatus = (int)Status.UNKNOWN;
    }


    public string GetBundleName()
    {
        if (mBundle != null)
            return mBundle.name;
        else
            return "unknown";
    }
    public string GetURLStr()
    {
        return mURLStr;
    }
    /// <summary>
    /// Appends the numeric status, so a failed load with no WWW error text yields ":3".
    /// </summary>
    public string GetErrorStr()
    {
        return mErrorStr + ":" + mStatus;
    }
    public bool IsStarted()
    {
        if (mStatus == (int)Status.STARTED)
            return true;
        return false;
    }
    /// <summary>
    /// True for ERROR as well as SUCCESS, so callers must use IsOk to know the bundle is usable.
    /// </summary>
    public bool IsDone()
    {
        if (mStatus == (int)Status.SUCCESS || mStatus == (int)Status.ERROR)
            return true;
        return false;
    }
    public bool IsOk()
    {
        if (mStatus == (int)Status.SUCCESS)
            return true;
        return false;
    }
    /// <summary>
    /// During a request this is the WWW progress; afterwards it is 1 for a finished load and 0 for
    /// one not started or reset by Unload.
    /// </summary>
    public float GetProgression()
    {
        if (mCurrentWWW == null)
        {
            if (mStatus == (int)Status.ERROR || mStatus == (int)Status.SUCCESS)
                return 1.0f;
            else
                return 0.0f;
        }
        else
            return mCurrentWWW.progress;
    }
    /// <summary>
    /// Lowercases both sides, so matching ignores case.
    /// </summary>
    public bool Contains(string pAssetStr)
    {
        foreach (string lString in mAssetList)
        {
            if (lString.ToLower() == pAssetStr.ToLower())
                return true;
        }
        return false;
    }
    public bool IsInstantiated(string pAssetStr)
    {
        foreach (string lString in mInstantiatedAssetList)
        {
            if (lString.ToLower() == pAssetStr.ToLower())
                return true;
        }
        return false;
    }
    public bool RemoveFromAssets()
    {
        return RemoveFromAssets(mInstantiatedAssetList);
    }
    /// <summary>
    /// Runs only after a successful load; for TEXTURE content it unloads and unregisters each
    /// listed name that AddAsset had registered.
    /// </summary>
    public bool RemoveFromAssets(List<string> pList)
    {
        if (!IsOk())
            return false;
        if (pList == null)
        {
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler:RemoveFromAssets(" + mNameStr + "): list is null");
            return false;
        }
        RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler:RemoveFromAssets(" + mNameStr + ")");

        // Removals are collected and applied after the loop because pList is usually
        // mInstantiatedAssetList itself, and changing it during the foreach would throw.
        List<string> lToRemove = new List<string>();

        foreach (string lUrlStr in pList)
        {
            switch (mContentType)
            {
                case (int)Content.TEXTURE:
                    if (IsInstantiated(lUrlStr))
                    {
                        UnityEngine.Object lObject = RxAssets.GetTexture(lUrlStr);

                        if (lObject != null)
                        {
                            RxDebug.Log("Unload:" + mNameStr + ":" + lUrlStr);

                            // The texture is unloaded before its registry entry is dropped, since
                            // RxAssets.RemoveTexture does not unload anything.
                            Resources.UnloadAsset(lObject);
                            RxAssets.RemoveTexture(lUrlStr);
                            lToRemove.Add(lUrlStr);
                        }
                    }

                    break;
                case (int)Content.MESH:

                    RxDebug.Log("Content.MESH is not supported yet.");
                    break;
                case (int)Content.SOUND:

                    RxDebug.Log("Content.SOUND is not supported yet.");
                    break;
            }
        }
        foreach (string lString in lToRemove)
        {
            mInstantiatedAssetList.Remove(lString);
        }
        // Releases any assets left unreferenced after the unloads. The method returns true even
        // when nothing matched.
        Resources.UnloadUnusedAssets();

        return true;
    }
    public bool AddToAssets()
    {
        return AddToAssets(mAssetList);
    }
    /// <summary>
    /// Requires SUCCESS, a name not yet registered, and a bundle still loaded. After a DISCARD type
    /// has unloaded the bundle, this returns false for every name.
    /// </summary>
    public bool AddAsset(string pAssetStr)
    {
        bool lRet = false;

        if (!IsOk())
            return false;

        if (IsInstantiated(pAssetStr))
            return false;

        if (mBundle == null)
        {
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler.AddAsset: mBundle IS null:" + mNameStr + ":" + mURLStr + "," + pAssetStr + ":" + mStatus);
            return false;
        }

        RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler.AddAsset: mBundle.Load:" + pAssetStr);
        // Loads the named asset from the bundle; a null result means the bundle has no asset of
        // that name.
        UnityEngine.Object lObject = mBundle.Load(pAssetStr);

        if (lObject == null)
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler: Instantiate failed:" + pAssetStr);
        else
        {
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler: Instantiate succeeded:" + pAssetStr);

            switch (mContentType)
            {
                case (int)Content.TEXTURE:

                    // The cast assumes a TEXTURE bundle yields Texture objects, and any other
                    // object type would throw here. AddDebug overwrites an existing entry of the
                    // same lowercased name.
                    Texture lTexture = (Texture)lObject;
                    RxAssets.AddDebug(pAssetStr, lTexture);

                    mInstantiatedAssetList.Add(pAssetStr);
                    lRet = true;

                    break;
                case (int)Content.MESH:

                    RxDebug.Log("Content.MESH is not supported yet.");
                    break;
                case (int)Content.SOUND:

                    RxDebug.Log("Content.SOUND is not supported yet.");
                    break;
            }
        }
        // True only when a texture was registered; MESH, SOUND and unknown content types return
        // false.
        return lRet;
    }
    /// <summary>
    /// Returns true once the list is walked, whatever happened to individual names; per-asset
    /// failures are only logged.
    /// </summary>
    public bool AddToAssets(List<string> pList)
    {
        if (!IsOk())
            return false;
        if (pList == null)
        {
            RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler:AddToAssets(" + mNameStr + "): list is null");
            return false;
        }

        RxDebug.Log("RxLoadAssetsPage:RxAssetBundleHandler:AddToAssets(" + mNameStr + "):" + pList.Count + " elements");

        foreach (string lUrlStr in pList)
        {
            AddAsset(lUrlStr);
        }

        return true;
    }
    void HandleAssetBundleCallBack(bool pOk, string pUserDataStr, AssetBundle pBundle, byte[] pData)
    {
        Debug.LogError("RxLoadAssetsPage:HandleAssetBundleCallBack:" + pOk);

        if (pOk)
        {
            // A remote download is written to GetLocalPath so that the next Load finds it through
            // Exists and reads it locally.
            if (!mLocalDownload)
            {
                Save(mCurrentWWW);
            }
            else
            {
                // After a local load, other cached versions are pruned. For name "hud" at version
                // "2", with files hud-1.unity3d and hud-2.unity3d present, only hud-1.unity3d is
                // deleted. Deletion is confined to the data folder.
                string[] lFiles = FindOldVersions();

                if (lFiles != null && lFiles.Length > 1)
                {
                    foreach (string lFile in lFiles)
                    {
                        if (lFile.ToLower() != GetLocalPath().ToLower() && IsInsideDataFolder(lFile))
                        {
                            RxDebug.Log("Deleting file:" + lFile);
                            File.Delete(lFile);
                        }
                    }
                }
            }

            // Order matters here. Save above reads mCurrentWWW.bytes, so the request is cleared
            // only afterwards. Status and mBundle must be set before AddToAssets, because AddAsset
            // refuses unless IsOk holds and a bundle is present.
            mCurrentWWW = null;
            mStatus = (int)Status.SUCCESS;
            mBundle = pBundle;
            switch (mType)
            {
                // Instantiates the main asset as a GameObject, if the bundle has one, and then
                // registers every listed asset.
                case (int)Type.MAIN_INSTANTIATE:
                    if (pBundle.mainAsset == null)
                    {
                        RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack mainAsset is NULL.");
                    }
                    else
                    {
                        mMainObject = (GameObject)GameObject.Instantiate(pBundle.mainAsset);
                        if (mMainObject != null)
                            RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack Instantiated " + mMainObject.name);
                    }

                    AddToAssets(mAssetList);

                    break;
                // Same as MAIN_INSTANTIATE, but the bundle is then unloaded, so no further assets
                // can be added from it later.
                case (int)Type.MAIN_INSTANTIATE_DISCARD:
                    if (pBundle.mainAsset == null)
                    {
                        RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack mainAsset is NULL.");
                    }
                    else
                    {
                        mMainObject = (GameObject)GameObject.Instantiate(pBundle.mainAsset);
                        if (mMainObject != null)
                            RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack Instantiated " + mMainObject.name);
                    }

                    AddToAssets(mAssetList);
                    DiscardBundle(true);

                    break;
                // Registers only the init list and keeps the bundle loaded, so the remaining names
                // can be added later on demand through AddAsset or GetOrAddTexture.
                case (int)Type.SPECIAL_INSTANTIATE:
                    RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack SPECIAL_INSTANTIATE: " + mInitAssetList.Count);

                    AddToAssets(mInitAssetList);
                    break;
                // Only the init-list assets ever become available, because the bundle is unloaded
                // right after registering them.
                case (int)Type.SPECIAL_INSTANTIATE_DISCARD:
                    RxDebug.Log("RxLoadAssetsPage:HandleAssetBundleCallBack SPECIAL_INSTANTIATE_DISCARD: " + mInitAssetList.Count);

                    AddToAssets(mInitAssetList);
                    DiscardBundle(true);
                    break;
            }
        }
        else
        {
            // On failure the handler stays in ERROR, and Load refuses to run again until Unload
            // resets the status.
            if (mCurrentWWW != null && mCurrentWWW.error != null)
            {
                mErrorStr = mCurrentWWW.error;
            }
            mCurrentWWW = null;
            mStatus = (int)Status.ERROR;
        }
    }
    /// <summary>
    /// Unload(false) frees the bundle data but keeps objects already loaded from it, so registered
    /// textures and mMainObject stay usable while AddAsset starts refusing.
    /// </summary>
    public void DiscardBundle(bool pDiscardAll = true)
    {
        if (mBundle != null)
        {
            mBundle.Unload(false);
            mBundle = null;
        }
    }
    /// <summary>
    /// Unregisters textures, destroys the main object and discards the bundle only when the handler
    /// is done. In every case it clears the registered names and resets the status to UNKNOWN, so
    /// Load can run again.
    /// </summary>
    public void Unload()
    {
        if (IsDone())
        {
            RxDebug.Log("Unload:" + mNameStr + ":" + mInstantiatedAssetList.Count + " elements begin");
            // This does nothing for a handler in ERROR, because RemoveFromAssets requires IsOk.
            RemoveFromAssets();
            if (mMainObject != null)
            {
                GameObject.Destroy(mMainObject);
            }
            DiscardBundle(true);
        }
        RxDebug.Log("Unload:" + mNameStr + ":" + mInstantiatedAssetList.Count + " elements left");
        mInstantiatedAssetList.Clear();
        mStatus = (int)Status.UNKNOWN;
        mBundle = null;
        mCurrentWWW = null;
    }
    /// <summary>
    /// With name "hud" and version "2" this gives persistentDataPath + "/hud-2.unity3d", so a new
    /// version string misses the cache and forces a remote download.
    /// </summary>
    public string GetLocalPath()
    {
        return Application.persistentDataPath + "/" + mNameStr + "-" + mVersionStr + ".unity3d";
    }
    /// <summary>
    /// The prefix is checked against the data folder first, and an empty array is returned if it
    /// falls outside. The pattern matches every cached version, the current one included.
    /// </summary>
    public string[] FindOldVersions()
    {
        if (!IsInsideDataFolder(Application.persistentDataPath + "/" + mNameStr + "-"))
            return new string[0];
        return Directory.GetFiles(Application.persistentDataPath + "/", mNameStr + "-*.unity3d");
    }
    public bool Exists()
    {
        string lPath = GetLocalPath();
        return IsInsideDataFolder(lPath) && File.Exists(lPath);
    }
    /// <summary>
    /// The base path is normalized to exactly one trailing separator, so a sibling folder whose
    /// name merely starts with the same text does not match. GetFullPath resolves ".." segments
    /// first. The match is ordinal, so it is case-sensitive. Any exception, such as one from
    /// invalid path characters, counts as outside.
    /// </summary>
    private static bool IsInsideDataFolder(string pPath)
    {
        try
        {
            string lBase = Path.GetFullPath(Application.persistentDataPath + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string lFull = Path.GetFullPath(pPath);
            return lFull.StartsWith(lBase, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Accepted only from UNKNOWN, and STARTED is set before the request is issued. True means only
    /// that the request was issued; the outcome arrives through HandleAssetBundleCallBack.
    /// </summary>
    public bool Load()
    {
        if (mStatus != (int)Status.UNKNOWN)
        {
            RxDebug.Log("RxAssetBundleHandler.Load: error : status is " + mStatus);
            return false;
        }

        mStatus = (int)Status.STARTED;
        if (Exists())
        {
            RxDebug.Log("Local file exists:" + GetLocalPath());

            mLocalDownload = true;
            mCurrentWWW = RxHTTPRequester.LoadAssetBundleRequest(RxApplication.Get(), "AssetBundle:" + mId + ":" + mURLStr, "file://" + GetLocalPath(), HandleAssetBundleCallBack);
        }
        else
        {
            RxDebug.Log("NO Local file exists:" + GetLocalPath());

            mLocalDownload = false;
            mCurrentWWW = RxHTTPRequester.LoadAssetBundleRequest(RxApplication.Get(), "AssetBundle:" + mId + ":" + mURLStr, mURLStr, HandleAssetBundleCallBack);
        }
        return true;
    }
    /// <summary>
    /// FileMode.Create overwrites any existing file. Any exception is logged and yields false.
    /// </summary>
    public bool ByteArrayToFile(string _FileName, byte[] _ByteArray)
    {
        try
        {
            // Open file for writing
            FileStream _FileStream = new FileStream(_FileName, FileMode.Create, FileAccess.Write);
            // Writes a block of bytes to this stream using data from
            // a byte array.
            _FileStream.Write(_ByteArray, 0, _ByteArray.Length);

            // close file stream
            _FileStream.Close();
            RxDebug.LogError("WWW: Saved:" + _FileName);
            return true;
        }
        catch (Exception _Exception)
        {
            // Error
            RxDebug.Log("Exception caught in process: {0}" + _Exception.ToString());
        }

        // error occured, return false
        return false;
    }


    /// <summary>
    /// The callback ignores this result, so a failed save still leaves the load successful, but the
    /// next Load downloads the bundle again.
    /// </summary>
    public bool Save(WWW pWWW)
    {
        if (pWWW == null)
        {
            RxDebug.Log("Failed to save WWW");
            return false;
        }

        string lFileStr = GetLocalPath();

        if (!IsInsideDataFolder(lFileStr))
        {
            RxDebug.Log("Failed to save WWW: invalid local path:" + lFileStr);
            return false;
        }

        return ByteArrayToFile(lFileStr, pWWW.bytes);
    }

    /// <summary>
    /// Builds one handler per info string, in list order; a null list yields null rather than an
    /// empty list.
    /// </summary>
    public static List<RxAssetBundleHandler> Extract(List<string> pList)
    {
        if (pList == null)
            return null;

        List<RxAssetBundleHandler> lList = new List<RxAssetBundleHandler>();

        foreach (string lString in pList)
        {
            RxAssetBundleHandler lContent = new RxAssetBundleHandler(lString);
            lList.Add(lContent);
        }
        return lList;
    }
    /// <summary>
    /// Returns the first handler whose mAssetList names the asset, so list order decides between
    /// bundles that list the same name. Init lists are not searched.
    /// </summary>
    public static RxAssetBundleHandler GetAssetBundleContaining(List<RxAssetBundleHandler> pList, string pAssetStr)
    {
        if (pList == null)
            return null;
        foreach (RxAssetBundleHandler lHandler in pList)
        {
            if (lHandler.Contains(pAssetStr))
                return lHandler;
        }
        return null;
    }
    public static RxAssetBundleHandler GetAssetBundleContaining(string pAssetStr)
    {
        return RxAssetBundleHandler.GetAssetBundleContaining(mInfoList, pAssetStr);
    }
    public static Texture GetOrAddTexture(string pAssetStr)
    {
        // Only the empty string is rejected here.
        if (pAssetStr == string.Empty)
            return null;
        // Null is returned if no listed package names the asset, that package is not loaded, or
        // AddAsset refuses; an asset added before is returned all the same.
        RxAssetBundleHandler lHandler = GetAssetBundleContaining(pAssetStr);

        if (lHandler == null)
        {
            RxDebug.Log("RxAssetBundleHandler.GetOrAddTexture: not found:" + pAssetStr);
            return null;
        }
        if (!lHandler.IsOk())
        {
            return null;
        }
        // AddAsset also returns false for a name registered earlier, and the IsInstantiated check
        // keeps that case from being treated as a failure.
        if (!lHandler.AddAsset(pAssetStr) && !lHandler.IsInstantiated(pAssetStr))
        {
            return null;
        }
        // Reads the texture back through RxAssets, which falls back to RxResourceHandler when the
        // name is not registered.
        return RxAssets.GetTexture(pAssetStr);
    }
    /// <summary>
    /// The name comparison ignores case, and every comparison is logged.
    /// </summary>
    public static RxAssetBundleHandler Get(List<RxAssetBundleHandler> pList, string pNameStr)
    {
        if (pList == null)
            return null;
        foreach (RxAssetBundleHandler lHandler in pList)
        {
            RxDebug.Log("Checking:" + lHandler.mNameStr + " to " + pNameStr);
            if (lHandler.mNameStr.ToLower() == pNameStr.ToLower())
                return lHandler;
        }
        return null;
    }
    public static RxAssetBundleHandler Get(string pNameStr)
    {
        return RxAssetBundleHandler.Get(RxAssetBundleHandler.mInfoList, pNameStr);
    }
    /// <summary>
    /// Returns the parsed handlers but does not assign mInfoList; the caller must store the list
    /// there for the parameterless lookups to see it.
    /// </summary>
    public static List<RxAssetBundleHandler> Init(List<string> pList)
    {
        RxDebug.Log("Init RxAssetBundleHandler");
        List<RxAssetBundleHandler> lInfoList = RxAssetBundleHandler.Extract(pList);

        if (lInfoList != null)
        {
            RxDebug.Log("RxAssetBundleHandler.mInfoList:" + lInfoList.Count + " elements");
        }
        else
        {
            RxDebug.Log("RxAssetBundleHandler.mInfoList: NO elements");
        }
        return lInfoList;
    }
}
