/*
 * Keeps process-wide static registries, one Hashtable per kind (audio clips, textures, meshes,
 * scene objects and texture requests), each keyed by the lowercased tag. "Hud.PNG" and "hud.png"
 * therefore address the same entry. The texture getters fall back to RxResourceHandler when a tag
 * is not registered. RxAssetBundleHandler registers bundle textures here and later drops them
 * after unloading the textures itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RxAssets
{
    static Hashtable mAudioClipAssets = new Hashtable();
	static Hashtable mTextureAssets = new Hashtable();
    static Hashtable mMeshAssets = new Hashtable();
    static Hashtable mSceneAssets = new Hashtable();
    /// <summary>
    /// Holds RxTextureRequest objects keyed like the assets.
    /// </summary>
    static Hashtable mRequests = new Hashtable();


    public static bool ExistAudioClip(string pTagStr)
    {
        return mAudioClipAssets.ContainsKey(pTagStr.ToLower());
    }
    public static bool Add(string pTagStr, AudioClip pAudioClip)
    {
        mAudioClipAssets[pTagStr.ToLower()] = pAudioClip;
        return true;
    }
    /// <summary>
    /// Tries the tag itself, then the tag joined with the clip name; tag "ui/" and clip "click" try
    /// "ui/" and then "ui/click". The clip is unloaded only when an entry was removed, and the
    /// method returns true either way.
    /// </summary>
    public static bool Remove(string pTagStr, AudioClip pAudioClip)
    {
        pTagStr = pTagStr.ToLower();

        if (mAudioClipAssets.ContainsKey(pTagStr))
        {
            mAudioClipAssets.Remove(pTagStr);
            Resources.UnloadAsset(pAudioClip);
        }
        else if (mAudioClipAssets.ContainsKey(pTagStr + pAudioClip.name))
        {
            mAudioClipAssets.Remove(pTagStr + pAudioClip.name);
            Resources.UnloadAsset(pAudioClip);
        }
        else
        {
            Debug.LogWarning("WARNING: Unable to remove AudioClip " + pTagStr + pAudioClip.name);
        }


        return true;
    }
    /// <summary>
    /// The Hashtable indexer yields null for a missing key, so an absent clip returns null without
    /// reaching the catch, which handles a stored value of another type.
    /// </summary>
    public static AudioClip GetAudioClip(string pTagStr)
    {
        try
        {
            return (AudioClip)mAudioClipAssets[pTagStr.ToLower()];
        }
        catch
        {
            Debug.Log("AudioClip:" + pTagStr.ToLower() + " not found");
        }
        return null;
    }

    public static bool ExistTexture(string pTagStr)
    {
        return mTextureAssets.ContainsKey(pTagStr.ToLower());
    }


    /// <summary>
    /// Refuses when an entry is already keyed by the texture's own name, even if pTagStr differs;
    /// otherwise it sets or replaces the entry under pTagStr.
    /// </summary>
    public static bool Add(string pTagStr, Texture pTexture)
    {
        if (pTexture == null)
            return false;
        if (mTextureAssets.ContainsKey(pTexture.name.ToLower()))
        {
            Debug.Log("Try to add duplicate texture " + pTexture.name);
            return false;
        }
        mTextureAssets[pTagStr.ToLower()] = pTexture;
        return true;
    }
	/// <summary>
	/// No duplicate check: an existing entry under the same tag is overwritten. The dimensions are
	/// logged first.
	/// </summary>
	public static bool AddDebug(string pTagStr, Texture pTexture)
	{
		Debug.Log("Adding :" + pTagStr + "," + pTexture.width + "x" + pTexture.height);
		mTextureAssets[pTagStr.ToLower()] = pTexture;
		return true;
	}

    public static bool Remove(string pTagStr, Texture pTexture)
    {
        pTagStr = pTagStr.ToLower();

        if (mTextureAssets.ContainsKey(pTagStr))
        {
            mTextureAssets.Remove(pTagStr);
            Resources.UnloadAsset(pTexture);
        }
        else if (mTextureAssets.ContainsKey(pTagStr + pTexture.name))
        {
            mTextureAssets.Remove(pTagStr + pTexture.name);
            Resources.UnloadAsset(pTexture);
        }
        else
        {
            Debug.LogWarning("WARNING: Unable to remove texture " + pTagStr);
        }

        return true;
    }
	/// <summary>
	/// Only drops the registry entry; unloading the texture is left to the caller.
	/// </summary>
	public static void RemoveTexture(string pTagStr)
	{
		if (mTextureAssets.ContainsKey(pTagStr.ToLower()))
		{
			mTextureAssets.Remove(pTagStr.ToLower());
		}
	}
    /// <summary>
    /// GetTexture and GetTexture2D both route to GetOrAddTexture2D, so either may create a texture
    /// through RxResourceHandler.
    /// </summary>
    public static Texture GetTexture(string pTagStr)
    {
		return RxAssets.GetOrAddTexture2D(pTagStr);
    }

	public static Texture2D GetTexture2D(string pTagStr)
	{
		return RxAssets.GetOrAddTexture2D(pTagStr);
	}
    public static Texture2D GetTexture2Debug(string pTagStr)
    {
        return RxAssets.GetOrAddTexture2Debug(pTagStr);
    }
    /// <summary>
    /// Same lookup as GetOrAddTexture2D, with each step logged.
    /// </summary>
    public static Texture2D GetOrAddTexture2Debug(string pTagStr)
    {
        RxDebug.Log("GetOrAddTexture2Debug:[" + (pTagStr == null ? null : pTagStr.ToLower()) + "] searching..");
        try
        {
            if (string.IsNullOrEmpty(pTagStr))
            {
                RxDebug.Log("GetOrAddTexture2Debug:[] IS empty");
                return null;
            }
            if (mTextureAssets.ContainsKey(pTagStr.ToLower()))
            {
                RxDebug.Log("GetOrAddTexture2Debug:[" + pTagStr.ToLower() + "] IS found");
                return (Texture2D)mTextureAssets[pTagStr.ToLower()];
            }
            else
            {
                RxDebug.Log("GetOrAddTexture2Debug:[" + pTagStr.ToLower() + "] NOT found");
            }

            return (Texture2D)RxResourceHandler.GetOrAddTexture(pTagStr);
        }
        catch
        {
            RxDebug.Log("Texture2D:[" + pTagStr.ToLower() + "] not found");
        }
        return null;
    }
    public static RenderTexture GetOrAddRenderTextureDebug(string pTagStr)
    {
        return null;
    }
    /// <summary>
    /// Null or empty tags return null. A registered entry is cast to Texture2D, and a registered
    /// texture of another kind makes the cast throw, so the catch returns null. Unregistered tags
    /// are passed on to RxResourceHandler.
    /// </summary>
    public static Texture2D GetOrAddTexture2D(string pTagStr)
    {
        try
        {
			if (string.IsNullOrEmpty(pTagStr))
            {
                return null;
            }
			if (mTextureAssets.ContainsKey(pTagStr.ToLower()))
            {
                return (Texture2D)mTextureAssets[pTagStr.ToLower()];
            }

            return (Texture2D)RxResourceHandler.GetOrAddTexture(pTagStr);
        }
        catch
        {
            Debug.Log("Texture2D:[" + pTagStr.ToLower() + "] not found");
        }
        return null;
    }

     
    

    // add Request
    public static bool Add(string pTagStr, RxTextureRequest pRequest)
    {
        // A later request under the same tag replaces the earlier one.
        mRequests[pTagStr.ToLower()] = pRequest;
        return true;
    }

    public static RxTextureRequest GetRequest(string pTagStr)
    {
        try
        {
            return (RxTextureRequest)mRequests[pTagStr.ToLower()];
        }
        catch
        {
            Debug.Log("Request:" + pTagStr.ToLower() + " not found");
        }
        return null;
    }

    public static bool Add(string pTagStr, Mesh pMesh)
    {
		mMeshAssets[pTagStr.ToLower()] = pMesh;
        return true;
    }

    public static Mesh GetMesh(string pTagStr)
    {
        try
        {
            return (Mesh)mMeshAssets[pTagStr.ToLower()];
        }
        catch
        {
            Debug.Log("Mesh:" + pTagStr.ToLower() + " not found");
        }
        return null;
    }

    public static bool ExistScene(string pTagStr)
    {
        return mSceneAssets.ContainsKey(pTagStr.ToLower());
    }
    /// <summary>
    /// The first object under a tag is kept; a duplicate is only logged, and true is returned in
    /// both cases.
    /// </summary>
    public static bool Add(string pTagStr, GameObject pGameObject)
    {

        if (!mSceneAssets.Contains(pTagStr.ToLower()))
        {
            mSceneAssets[pTagStr.ToLower()] = pGameObject;
        }
        else
        {
            Debug.Log("Duplicate scene:" + pTagStr.ToLower() + " found");
        }
        return true;
    }
    /// <summary>
    /// Matches the tag first and then the tag joined with the object name, and destroys the object
    /// only when an entry was removed.
    /// </summary>
    public static bool Remove(string pTagStr, GameObject pGameObject)
    {
        pTagStr = pTagStr.ToLower();

        if (mSceneAssets.ContainsKey(pTagStr))
        {
            mSceneAssets.Remove(pTagStr);
            GameObject.Destroy(pGameObject);
        }
        else if (mSceneAssets.ContainsKey(pTagStr + pGameObject.name))
        {
            mSceneAssets.Remove(pTagStr + pGameObject.name);
            GameObject.Destroy(pGameObject);
        }
        else
        {
            Debug.LogWarning("WARNING: Unable to remove scene " + pTagStr + pGameObject.name);
        }


        return true;
    }
    public static GameObject GetScene(string pTagStr)
    {
        try
        {
            return (GameObject)mSceneAssets[pTagStr.ToLower()];
        }
        catch
        {
            Debug.Log("Scene:" + pTagStr.ToLower() + " not found");
        }
        return null;
    }

    /// <summary>
    /// Determines whether this instance is an error image built into the WebPlayer.
    /// </summary>
    public static bool isErrorImage(Texture tex) {
        // A null texture never matches. Every listed property must match, so an unnamed 8x8
        // texture with another filter or wrap mode is not reported.
        return (tex != null) &&
            tex.name == string.Empty &&
            tex.height == 8 &&
            tex.width == 8 &&
            tex.filterMode == FilterMode.Bilinear &&
            tex.anisoLevel == 1 &&
            tex.wrapMode == TextureWrapMode.Repeat &&
            tex.mipMapBias == 0.0;
    }
}
