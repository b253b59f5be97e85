/*
 * Once RxApplication reports it is initialised, Update looks for the child objects "ads" and
 * "jtronscn" under this object and, the first time each is found, caches its renderer, loads a
 * normal and a mirror texture from Resources and applies the normal ones. UpdateAd and
 * UpdateMirrorAd switch all cached renderers between the two texture sets and record the choice in
 * mMirror. The two download callbacks accept only 512 by 512 textures, replace the stored texture
 * and reapply it only when that set is the one on show.
 */
using UnityEngine;

public class RxAds : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the constructor, so it holds the most recently constructed instance.
	/// </summary>
	public static RxAds mThis = null;
	public RxAds(){ mThis = this;}
	// Update is called once per frame
	void Update () 
	{
		// The Find calls repeat every frame, but mAdsLoaded and mScreenLoaded limit loading to
		// once per object.
		if(RxApplication.InitOk())
		{
			// Find takes a slash path, e.g. "Root/ads" for an object named Root.
			GameObject lAdsObject = GameObject.Find( gameObject.name + "/ads");
			GameObject lScreenObject = GameObject.Find( gameObject.name + "/jtronscn");
			if(lAdsObject != null)
			{
				if(!mAdsLoaded)
				{
					string localeStr = RxApplication.mLanguageStr.ToLower();
					switch(localeStr)
					{
					// With only a default arm, every language gives an empty suffix, so the names
					// loaded are ads1 and ads2.
					default:		localeStr = string.Empty; break;
					}
					
					mRenderer = lAdsObject.renderer;
					// lAdsObject is reused for the child lookup, after mRenderer has taken the
					// parent's renderer.
					lAdsObject = GameObject.Find( gameObject.name + "/ads/ads2");
					if(lAdsObject!=null)
					{
						mRenderer2 = lAdsObject.renderer; 
					}else{
						Debug.LogError("Ads2 object not found"); 
					}
					// A missing resource leaves the field null, and UpdateAd then skips the
					// renderers that would use it.
					mTexture = Resources.Load("ads1" + localeStr) as Texture2D;
					mTextureMirror = Resources.Load("ads2" + localeStr) as Texture2D;
					// Applies the textures at once and sets mMirror back to false.
					UpdateAd();
					mAdsLoaded = true;
				}
			}
			if(lScreenObject != null)
			{
				if(!mScreenLoaded)
				{
					string localeStr = RxApplication.mLanguageStr.ToLower();
					switch(localeStr)
					{
					default:		localeStr = string.Empty; break;
					}
					
					mScreenRenderer = lScreenObject.renderer;
					mScreenTexture = Resources.Load("jtronscn" + localeStr) as Texture2D;
					mScreenTextureMirror = Resources.Load("jtronscn2" + localeStr) as Texture2D;
					UpdateAd();
					mScreenLoaded = true;
				}
			}
		}
	}
	public void UpdateAd()
	{
		// Each block checks renderer, texture and material first, so any missing piece just skips
		// that renderer.
		if(mRenderer != null && mTexture != null && 
		   mRenderer.material != null)
		{
			mRenderer.material.mainTexture = mTexture;
		}	
		
		if(mRenderer2 != null && mTexture != null && 
		   mRenderer2.material != null)
		{
			mRenderer2.material.mainTexture = mTexture;
		}	
		
		if(mScreenRenderer != null && mScreenTexture != null && 
			mScreenRenderer.material != null)
		{
			mScreenRenderer.material.mainTexture = mScreenTexture;
		}	
		
		if(mScreenRenderer2 != null && mScreenTexture != null && 
			mScreenRenderer2.material != null)
		{
			mScreenRenderer2.material.mainTexture = mScreenTexture;
		}		
		mMirror = false;
	}	
	
	public void UpdateMirrorAd()
	{
		if(mRenderer != null && mTextureMirror != null && 
		   mRenderer.material != null)
		{
			mRenderer.material.mainTexture = mTextureMirror;
		}	
		
		if(mRenderer2 != null && mTextureMirror != null && 
		   mRenderer2.material != null)
		{
			mRenderer2.material.mainTexture = mTextureMirror;
		}

		if(mScreenRenderer != null && mScreenTextureMirror != null && 
			mScreenRenderer.material != null)
		{
			mScreenRenderer.material.mainTexture = mScreenTextureMirror;
		}	
		
		if(mScreenRenderer2 != null && mScreenTextureMirror != null && 
			mScreenRenderer2.material != null)
		{
			mScreenRenderer2.material.mainTexture = mScreenTextureMirror;
		}

		mMirror = true;
	}	
	
	/// <summary>
	/// A texture of any other size, or a failed download, is ignored without a log.
	/// </summary>
	public void HandleTextureCallBack(bool pOk, string pNameStr, System.Object pUserData, Texture2D pTexture)
	{
		if(pOk && pTexture != null)
		{
			if(pTexture.width==512 && pTexture.height==512)
			{
				mTexture = pTexture;
				// Reapplying only while not mirrored keeps a late download from undoing mirror
				// mode.
				if(!mMirror) UpdateAd();
			}
		}
	}
	public void HandleTextureCallBackMirror(bool pOk, string pNameStr, System.Object pUserData, Texture2D pTexture)
	{
		if(pOk && pTexture != null )
		{
			if(pTexture.width==512 && pTexture.height==512)
			{
				Debug.LogError("downloaded mirror" + pTexture.name );
				mTextureMirror = pTexture;
				if(mMirror) UpdateMirrorAd();
			}
		}
	}
	/// <summary>
	/// False after UpdateAd and true after UpdateMirrorAd.
	/// </summary>
	public bool mMirror = false;
	public bool mAdsLoaded = false;
	public bool mScreenLoaded = false;
	private Texture2D mTexture = null;
	private Texture2D mTextureMirror = null;
	private Renderer mRenderer = null;
	private Renderer mRenderer2 = null;
	private Texture2D mScreenTexture = null;
	private Texture2D mScreenTextureMirror = null;
	private Renderer mScreenRenderer = null;
	private Renderer mScreenRenderer2 = null;
}
