/*
 * Keeps per-platform device flags and screen metrics, and manages named groups of texture assets
 * that are loaded and unloaded together. RxApplicationSettings.Init sets the flags either from the
 * real runtime platform or from a forced simulated profile. It can also rewrite RxGUITools' shared
 * design screen size, which its own hi-res tests then read. RxResourceHandler objects are parsed
 * from parameter strings, and the static Init returns that list without storing it. A caller must
 * therefore assign mInfoList before the string-only lookups (Get, GetResourceHandlerContaining,
 * GetOrAddTexture) can find anything. Textures a handler loads are registered with RxAssets and
 * tracked by name so Unload can release them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenronex;

public class RxApplicationSettings
{
	/// <summary>
	/// NONE makes Init detect the real platform; every other value forces a fixed profile whatever
	/// the device is.
	/// </summary>
	public enum TSimPlatform
	{
		NONE,
		IOS_TABLET,
		IOS_MOBILE,
		IOS_MOBILE_HR,
		IOS_MOBILE5,
		ANDROID_TABLET,
		ANDROID_MOBILE,
		ANDROID_MOBILE_HR,
		WEBPLAYER,
	};

	protected bool mIsWebPlayer = false;
	protected bool mIsHiRes = false;
	protected bool mIsMobile = false;
	protected bool mIs256Mb = false;
	protected bool mIsIOS = false;
	protected bool mIsAndroid = false;
	protected bool mIsEditor = false;
	protected bool mIsWindows = false;
	/// <summary>
	/// A negative value means not yet computed; screenSizeInInches fills it on first read and
	/// caches it from then on.
	/// </summary>
	protected float mScreenInInches = -1.0f;
	/// <summary>
	/// Stays zero unless Init sets it; the desktop fallback and WEBPLAYER paths never do, so
	/// maxScreenSizeInPoints is 0 there.
	/// </summary>
	protected UnityEngine.Vector2 mScreenSizeInPoints = UnityEngine.Vector2.zero;

	public bool IsWebPlayer { get { return mIsWebPlayer; } }
	public bool IsMobile { get { return mIsMobile; } }
	public bool IsHiRes { get { return mIsHiRes; } }
	/// <summary>
	/// Simply the negation of IsMobile, so web player and desktop builds also count as tablets.
	/// </summary>
	public bool IsTablet { get { return !IsMobile; } }
	/// <summary>
	/// True only for a 568-point long side, which IOS_MOBILE_HR and the iOS branch of IOS_MOBILE5
	/// set; (480,320) from IOS_MOBILE gives false.
	/// </summary>
	public bool IsiPhone5 { get { return IsMobile && maxScreenSizeInPoints == 568.0f; } }
	public bool IsSmallScreenApp { get { return mIsMobile; } }
	public bool Is256Mb { get {
			return mIs256Mb;
		}
	}
	public UnityEngine.Vector2 screenSizeInPoints { get { return mScreenSizeInPoints; } }
	public float maxScreenSizeInPoints { get { return UnityEngine.Mathf.Max(mScreenSizeInPoints.x, mScreenSizeInPoints.y); } }
	public float screenSizeInInches
	{
		get
		{
			// Computed once, so later resolution or dpi changes are not reflected in the cached
			// value.
			if (mScreenInInches < 0.0f)
			{
				mScreenInInches = GetScreenSizeInInches();
			}
			return mScreenInInches;
		}
	}
	public bool IsIOS { get { return mIsIOS; } }
	public bool IsAndroid { get { return mIsAndroid; } }
	public bool IsEditor { get { return mIsEditor; } }
	public bool IsWindows { get { return mIsWindows; } }
	public bool IsTestVersion {
		get {
			return false;
		}
	}
	public bool hasInternet
	{
		get {
			// In the editor this always reports no internet, whatever the reachability.
			if (UnityEngine.Application.isEditor)
			return false;
			// Only carrier data or local network count as connected; NotReachable falls to the
			// default case.
			switch( UnityEngine.Application.internetReachability )
			{
				case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
				case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
					return true;
				default:
					return UnityEngine.Application.isEditor; // At editor assume internet
			}
		}
	}
	// Debes cambiar estas configuraciones para que el plugin funcione con tus llaves
	public string airshipAppKey {
		get {
			return "YOUR_AIRSHIP_APP_KEY";
		}
	}
	public string airshipAppSecret {
		get {
			return "YOUR_AIRSHIP_APP_SECRET";
		}
	}

	/// <summary>
	/// Delegates to RxTranslations.Get for the token lookup.
	/// </summary>
	public string GetText(string pToken)
	{
		return RxTranslations.Get(pToken);
	}
	public void Init(TSimPlatform aSimPlatform)
	{
		// Used only by the desktop fallback branch below.
		int lMaxRes = Math.Max(UnityEngine.Screen.width,UnityEngine.Screen.height);
UnityEngine.Debug.Log("Max Res = "+lMaxRes+", platform: "+aSimPlatform);
		switch(aSimPlatform)
		{
			case TSimPlatform.NONE:
			default:
				// mIsIOS and mIsAndroid are both true in the editor, and since the iOS test comes
				// first, the editor takes the iOS branch. That branch leaves mIsMobile, mIsHiRes
				// and mScreenSizeInPoints at their previous values.
				mIsWebPlayer = (UnityEngine.Application.platform==UnityEngine.RuntimePlatform.WindowsWebPlayer)||(UnityEngine.Application.platform==UnityEngine.RuntimePlatform.OSXWebPlayer);
				mIsIOS =  (UnityEngine.Application.isEditor)||(UnityEngine.Application.platform==UnityEngine.RuntimePlatform.IPhonePlayer);
				mIsAndroid = (UnityEngine.Application.isEditor)||(UnityEngine.Application.platform==UnityEngine.RuntimePlatform.Android);
				mIsEditor = UnityEngine.Application.isEditor;
				mIsWindows = UnityEngine.Application.platform==UnityEngine.RuntimePlatform.WindowsPlayer||UnityEngine.Application.platform==UnityEngine.RuntimePlatform.OSXPlayer;
				if (mIsIOS)
				{
					//dont touch nothing here or it will crash the game
				}
				else
				if (mIsAndroid)
				{
	UnityEngine.Debug.LogError("### Setting Android params");
					mIsWebPlayer = false;
					mIsIOS = false;
					mIsAndroid = true;
					mIsEditor = false;
					mIsWindows = false;
					// Reading screenSizeInInches computes and caches the diagonal. For example
					// 1280x720 at 320 dpi gives sqrt(1638400+518400)≈1468.6 px, /320 ≈ 4.59
					// inches, so the device is not mobile.
					mIsMobile = screenSizeInInches < 4.2f;
					if (mIsMobile){
						// Writes shared static design sizes; every later hi-res test that reads
						// them, even in another Init call, compares against 800x480.
						RxGUITools.mDesignScreenWidth = 800.0f;
						RxGUITools.mDesignScreenHeight = 480.0f;
					}
					// Hi-res when the long side exceeds the design width or the short side exceeds
					// the design height. With 800x480, 854x480 is hi-res because 854 > 800;
					// 800x480 exactly is not.
					mIsHiRes = (UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenWidth
								||UnityEngine.Mathf.Min(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenHeight);
					mIs256Mb = false;
					mScreenSizeInPoints = new UnityEngine.Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height);
				}else{
					mIsMobile = false;
					// Desktop and web player count as hi-res above 960 pixels on the longer side.
					mIsHiRes = (lMaxRes > 960);
				}
				break;
		case TSimPlatform.IOS_MOBILE:
			mIsWebPlayer = false;
			mIsIOS =  true;
			mIsAndroid = false;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = true;
			mIsHiRes = false;
			// IOS_MOBILE is the only profile that sets mIs256Mb true.
			mIs256Mb = true;
			mScreenSizeInPoints = new UnityEngine.Vector2(480,320);
			break;
		case TSimPlatform.IOS_MOBILE_HR:
			mIsWebPlayer = false;
			mIsIOS =  true;
			mIsAndroid = false;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = true;
			mIsHiRes = false;
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(568,320);
			break;
		case TSimPlatform.IOS_MOBILE5:
			// Reads mIsAndroid left by an earlier Init call; on a fresh instance it is false, so
			// the first call takes the iOS profile.
			if (mIsAndroid)
				{
	UnityEngine.Debug.LogError("### Setting Android params");
					mIsWebPlayer = false;
					mIsIOS = false;
					mIsAndroid = true;
					mIsEditor = false;
					mIsWindows = false;
					mIsMobile = true;
					mIsHiRes = UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > 800;
					mIs256Mb = false;
					mScreenSizeInPoints = new UnityEngine.Vector2(800,480);
				}else{
			mIsWebPlayer = false;
			mIsIOS =  true;
			mIsAndroid = false;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = true;
			mIsHiRes = false;
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(568,320);
				}
			break;
		case TSimPlatform.IOS_TABLET:
			mIsWebPlayer = false;
			mIsIOS =  true;
			mIsAndroid = false;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = false;
			// Tablet threshold is 1024 pixels on the longer side, and the point size is taken as
			// the real pixel size.
			mIsHiRes = UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > 1024;
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height);
			break;
		case TSimPlatform.ANDROID_MOBILE:
			mIsWebPlayer = false;
			mIsIOS = false;
			mIsAndroid = true;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = true;
			// mIsMobile was just set, so this profile always resets the design size to 800x480
			// before the hi-res test.
			if (mIsMobile){
				RxGUITools.mDesignScreenWidth = 800.0f;
				RxGUITools.mDesignScreenHeight = 480.0f;
			}
			mIsHiRes = (UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenWidth
						||UnityEngine.Mathf.Min(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenHeight);
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height);
			break;
		case TSimPlatform.ANDROID_MOBILE_HR:
			mIsWebPlayer = false;
			mIsIOS = false;
			mIsAndroid = true;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = true;
			// Uses a fixed 800-pixel threshold rather than the shared design width.
			mIsHiRes = UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > 800;
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height);
			break;
		case TSimPlatform.ANDROID_TABLET:
			mIsWebPlayer = false;
			mIsIOS = false;
			mIsAndroid = true;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = false;
			// Compares against whatever design size RxGUITools currently holds, including one set
			// by an earlier mobile profile.
			mIsHiRes = (UnityEngine.Mathf.Max(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenWidth
						||UnityEngine.Mathf.Min(UnityEngine.Screen.width,UnityEngine.Screen.height) > RxGUITools.mDesignScreenHeight);
			mIs256Mb = false;
			mScreenSizeInPoints = new UnityEngine.Vector2(UnityEngine.Screen.width,UnityEngine.Screen.height);
			break;
		// Leaves mIs256Mb and mScreenSizeInPoints at their previous values.
		case TSimPlatform.WEBPLAYER:
			mIsWebPlayer = true;
			mIsIOS = false;
			mIsAndroid = false;
			mIsEditor = false;
			mIsWindows = false;
			mIsMobile = false;
			mIsHiRes = false;
			break;
		}
	}

	protected float GetScreenSizeInInches()
	{
		// A negative dpi yields 10 inches, which makes the Android detection path classify the
		// device as not mobile.
		if (UnityEngine.Screen.dpi<0) return 10;
		// Pixel diagonal divided by dots per inch gives the diagonal in inches.
		return UnityEngine.Mathf.Sqrt(UnityEngine.Screen.width*UnityEngine.Screen.width+UnityEngine.Screen.height*UnityEngine.Screen.height)/UnityEngine.Screen.dpi;
	}
}
/// <summary>
/// A named group of asset paths: mAssetList is the full set, and mInstantiatedAssetList tracks the
/// names this handler actually loaded.
/// </summary>
public class RxResourceHandler
{
	public int mId;
	public string        mNameStr       = string.Empty;
	public List<string>  mAssetList     = new List<string>();
	public List<string>  mInitAssetList = new List<string>();
	public List<string>  mInstantiatedAssetList = new List<string>();
	/// <summary>
	/// Shared registry searched by the string-only static overloads; it stays null until a caller
	/// assigns it.
	/// </summary>
	public static List<RxResourceHandler> mInfoList;

    public RxResourceHandler(string pInfoStr)
    {
        // Reads keys name, id, list and initlist; the lists are comma separated. If a list parses
        // to null, the field keeps its empty list.
        Hashtable lParams = RxConversion.StringToParams(pInfoStr);
        mNameStr = RxConversion.ExtractStringParam(lParams, "name", string.Empty);
		mId = RxConversion.ExtractIntParam(lParams, "id", 0);
        string        lListStr     = RxConversion.ExtractStringParam(lParams, "list", string.Empty);
        List<string>  lAssetList   = RxConversion.ExtractStringListParam(lListStr,',');
        string        lInitListStr = RxConversion.ExtractStringParam(lParams, "initlist", string.Empty);
        List<string>  lInitAssetList = RxConversion.ExtractStringListParam(lInitListStr, ',');
        if (lAssetList !=null)
        {
            mAssetList = lAssetList;
            RxDebug.Log("RxResourceHandler: Asset List has "+mAssetList.Count+" elements");
        }
        if (lInitAssetList !=null)
        {
            mInitAssetList = lInitAssetList;
            RxDebug.Log("RxResourceHandler: Asset *init* List has "+mInitAssetList.Count+" elements");
        }
    }
	public bool Contains(string pAssetStr)
	{
		foreach(string lValue in mAssetList)
		{
			// Case-insensitive match via ToLower, so "UI/Icon" matches "ui/icon".
			if (lValue.ToLower()==pAssetStr.ToLower()) return true;
		}
		return false;
	}
	public bool IsInstantiated(string pAssetStr)
	{
		foreach(string lValue in mInstantiatedAssetList)
		{
			if (lValue.ToLower()==pAssetStr.ToLower()) return true;
		}
		return false;
	}
	public bool RemoveFromAssets()
	{
		return RemoveFromAssets(mInstantiatedAssetList);
	}
	/// <summary>
	/// Unloads only names this handler instantiated and whose texture RxAssets still holds.
	/// </summary>
	public bool RemoveFromAssets(List<string> pList)
	{
		if (pList==null)
		{
	RxDebug.Log("RxResourceHandler:RemoveFromAssets("+mNameStr+"): list is null");
			return false;
		}
RxDebug.Log("RxResourceHandler:RemoveFromAssets("+mNameStr+")");
		// Removals are collected first because the parameterless overload passes
		// mInstantiatedAssetList itself, and removing from it while iterating would throw.
		var lRemovedItemList = new List<string>();
		foreach(string lValue in pList)
		{
			if (!IsInstantiated(lValue)) continue;
			UnityEngine.Object lObject = RxAssets.GetTexture(lValue);
			if (lObject != null)
			{
RxDebug.Log("Unload:"+mNameStr+":"+lValue);
				UnityEngine.Resources.UnloadAsset(lObject);
				RxAssets.RemoveTexture(lValue);
				lRemovedItemList.Add(lValue);
			}
		}
		foreach(string lValue in lRemovedItemList)
		{
			mInstantiatedAssetList.Remove(lValue);
		}
		// Releases assets no longer referenced; the method returns true even when nothing was
		// removed.
		UnityEngine.Resources.UnloadUnusedAssets();
		return true;
	}
	public bool AddToAssets()
	{
		return AddToAssets(mAssetList);
	}
	public bool AddAsset(string pAssetStr)
	{
		// Returns false when already loaded; GetOrAddTexture then returns the texture loaded before.
		if (IsInstantiated(pAssetStr)) return false;
		UnityEngine.Texture lTexture = (UnityEngine.Texture) UnityEngine.Resources.Load(pAssetStr);
		RxAssets.AddDebug(pAssetStr,lTexture);
		mInstantiatedAssetList.Add(pAssetStr);
		return true;
	}
	public bool AddAsset(string pPath, string pAssetStr)
	{
		// An empty path falls back to the single-name overload.
		if (String.IsNullOrEmpty(pPath)) return AddAsset(pAssetStr);
		if (IsInstantiated(pAssetStr)) return false;
		// Loads everything under pPath/pAssetStr and takes the first object as the texture. When
		// nothing is found, the name is not recorded, yet the method still returns true.
		UnityEngine.Object[] lObjectList = UnityEngine.Resources.LoadAll(pPath+"/"+pAssetStr);
		if (lObjectList.Length>0)
		{ 
			UnityEngine.Texture lTexture = (lObjectList[0] as UnityEngine.Texture);
			RxAssets.AddDebug(pAssetStr,lTexture);
			mInstantiatedAssetList.Add(pAssetStr);
		}
		return true;
	}
	public bool AddToAssets(List<string> pList)
	{
		if (pList==null)
		{
	RxDebug.Log("RxResourceHandler:AddToAssets("+mNameStr+"): list is null");
			return false;
		}
RxDebug.Log("RxResourceHandler:AddToAssets("+mNameStr+"):"+pList.Count+" elements");
		foreach(string lValue in pList)
		{
			// The result is ignored; names already loaded are skipped by AddAsset itself.
			AddAsset(lValue);
		}
		return true;
	}
	//NOTE: this is supposed to work on a by scene basis ...
	// Where a new scene gets loaded and the old is deemed useless.
	public void Unload()
	{
RxDebug.Log("Unload:"+mNameStr+":"+mInstantiatedAssetList.Count+" elements begin");
		RemoveFromAssets();
RxDebug.Log("Unload:"+mNameStr+":"+mInstantiatedAssetList.Count+" elements left");
		// Clearing after RemoveFromAssets also forgets names whose texture was not found in
		// RxAssets.
		mInstantiatedAssetList.Clear();
	}
	// static handler
	public static List<RxResourceHandler> Extract(List<string> pList)
	{
		// A null input gives null; an empty input gives an empty list.
		if (pList == null) return null;
		var lList = new List<RxResourceHandler>();
		foreach(string lString in pList)
		{
			var lInfo = new RxResourceHandler(lString);
			lList.Add(lInfo);
		}
		return lList;
	}
	public static RxResourceHandler GetResourceHandlerContaining(List<RxResourceHandler> pList, string pAssetStr)
	{
		if (pList==null) return null;
		foreach(var lInfo in pList)
		{
			// The first handler in list order whose asset list contains the name wins.
			if (lInfo.Contains(pAssetStr)) return lInfo;
		}
		return null;
	}
	public static RxResourceHandler GetResourceHandlerContaining(string pAssetStr)
	{
		return GetResourceHandlerContaining(mInfoList,pAssetStr);
	}
	public static UnityEngine.Texture GetOrAddTexture(string pAssetStr)
	{
		// Only the exact empty string is rejected here; a null name goes on to the lookup.
		if (pAssetStr==string.Empty) return null;
		var lHandler = GetResourceHandlerContaining(pAssetStr);
		if (lHandler == null)
		{
			RxDebug.Log("RxResourceHandler.GetOrAddTexture: not found:"+pAssetStr);
			return null;
		}
		// False means loaded before: the loaded texture is returned all the same.
		lHandler.AddAsset(pAssetStr);
		// AddAsset registered the texture through RxAssets.AddDebug, so it is fetched back from
		// there.
		return RxAssets.GetTexture(pAssetStr);
	}
	public static RxResourceHandler Get(List<RxResourceHandler> pList, string pNameStr)
	{
		if (pList==null) return null;
		foreach(var lInfo in pList)
		{
			RxDebug.Log("Checking:"+lInfo.mNameStr+" to "+pNameStr);
			// Case-insensitive, first match wins, and every comparison is logged.
			if (lInfo.mNameStr.ToLower()==pNameStr.ToLower()) return lInfo;
		}
		return null;
	}
	public static RxResourceHandler Get(string pNameStr)
	{
		return Get(mInfoList,pNameStr);
	}
    public static List<RxResourceHandler> Init(List<string> pList)
    {
RxDebug.Log("Init RxResourceHandler");
		// The parsed list is returned to the caller; mInfoList is not set here.
		List<RxResourceHandler> lInfoList = RxResourceHandler.Extract(pList);
		if (lInfoList!=null)
		{
RxDebug.Log("RxResourceHandler.mInfoList:"+lInfoList.Count+" elements");
		}else{
RxDebug.Log("RxResourceHandler.mInfoList: NO elements");
		}
        return lInfoList;
    }
}
