/*
 * Applies a billboard texture, then a bump texture, to the materials of its parent skinned mesh
 * through a small state machine driven by Update. Changing the texture id, toggling the mirror or
 * setting a custom texture resets mState to 0, so the next Update calls load and assign the
 * textures again. Update does nothing until Start has set mInit.
 */
using System;
using UnityEngine;

public class RxPlayerObject
{
    protected RxSkinnedMeshObject mParent;

    private bool mInit = false;
    /// <summary>
    /// 0 means the base textures are pending, 1 means the bump texture is pending and 2 means done.
    /// A step whose texture cannot be loaded keeps its state and tries again on the next frame.
    /// </summary>
    private int mState = 0;

    private bool mIsMirror = false;
    public Texture mCustomTexture = null;
    private int mTextureId = 0;

    /// <summary>
    /// Indexed by mTextureId in state 1.
    /// </summary>
    private string[] mBumpTextureStrs = new string[] { "outfit_n", "outfit_n", "outfit_n", "outfit_n", "outfit_n", "outfit_n" };

    public static string[] mTextureStrs = new string[] { "billboard1_512", "billboard2_512", "billboard3_512" };
    public static string[] mMirrorTextureStrs = new string[] { "billboard1m_512", "billboard2m_512", "billboard3m_512" };

    public RxPlayerObject(RxSkinnedMeshObject pParent)
    {
        mParent = pParent;
    }

    public void Start()
    {
		mInit = true;
    }

    public void WebsiteServerAnswer(string pAnswerStr)
    {
    }

    public void SetTextureId(int pTextureId)
    {
        if (mTextureId != pTextureId)
        {
            mTextureId = pTextureId;
            // Setting the id it already has does not restart the loading.
            mState = 0;
        }
    }

    public void MirrorTexture()
    {
        mIsMirror = !mIsMirror;
        mState = 0;
    }

    public void ToggleTextureId()
    {
        // Cycles through the three names, e.g. id 2 wraps round to 0.
        var lTextureId = (mTextureId + 1) % mTextureStrs.Length;
        SetTextureId(lTextureId);
    }

    public void SetTexture(Texture pTexture)
    {
        mCustomTexture = pTexture;
        mState = 0;
    }

    public int GetState()
    {
        return mState;
    }
	
	public void Update()
    {
		if(!mInit)
		{
			return;
		}
		
        switch (mState)
        {
            case 0:
                var lStr = (!mIsMirror) ? mTextureStrs[mTextureId].Replace("fb0", RxApplication.mBillboardReplaceStr) : mMirrorTextureStrs[mTextureId].Replace("fb0", RxApplication.mBillboardReplaceStr);
                // The lower-cased name is looked up in RxAssets first and otherwise loaded from
                // Resources. If that also fails, the name with its original case is loaded from
                // Resources and added to the asset manager.
                Texture lTexture = (RxAssets.ExistTexture(lStr.ToLower()) == false) ? (Resources.Load(lStr.ToLower()) as Texture2D) : RxAssets.GetTexture(lStr.ToLower());
                Texture lTextureOutfit = null;

                if (lTexture == null)
                {
                    lTexture = (Resources.Load(lStr) as Texture);
                    RxAssetManager.mThis.AddTextureToAssets(lTexture);
                }

				// With more than one renderer, the renderers after the first use the next name in
				// the list as their outfit, e.g. id 2 gives outfit id 0. If the outfit texture
				// cannot be found, the step ends without advancing and runs again next frame.
				if(this.mParent.mRendererList.Count > 1)
                {
                    var lTextureOutfitId = (mTextureId + 1) % mTextureStrs.Length;
					var lOutfitStr = (!mIsMirror) ? mTextureStrs[lTextureOutfitId].Replace("fb0", RxApplication.mBillboardReplaceStr) : mMirrorTextureStrs[lTextureOutfitId].Replace("fb0", RxApplication.mBillboardReplaceStr);
                    lTextureOutfit = (RxAssets.ExistTexture(lOutfitStr.ToLower()) == false) ? (Resources.Load(lOutfitStr.ToLower()) as Texture2D) : RxAssets.GetTexture(lOutfitStr.ToLower());
                    if (lTextureOutfit == null)
                    {
                        lTextureOutfit = (Resources.Load(lOutfitStr) as Texture);
                        RxAssetManager.mThis.AddTextureToAssets(lTextureOutfit);
                    }
					
					if(lTextureOutfit == null)
					{
						break;
					}
				}
				
                if(lTexture != null)
                {
                    if(lTextureOutfit == null)
                    {
						lTextureOutfit = lTexture;
                    }

                    for(int lIndex = 0; lIndex < mParent.mRendererList.Count; lIndex++)
                    {
						if(lTexture != null && mParent.mRendererList[lIndex] != null)
						{
							// Renderer 0 gets the base texture and every later renderer gets the
							// outfit texture.
							mParent.mRendererList[lIndex].SetMaterialTexture(0, (lIndex <= 0) ? lTexture : lTextureOutfit);
						}
                    }
                    mState++;
                }
                break;
            case 1:
                {
                    var lTextureBumpStr = mBumpTextureStrs[mTextureId];
                    Texture lBumpTexture = RxAssetManager.GetTexture(lTextureBumpStr, ".jpg");

                    if (lBumpTexture != null)
                    {
                        for (int lIndex = 0; lIndex < mParent.mRendererList.Count; lIndex++)
                        {
                            // Only materials whose shader name contains "Bump" receive the bump
                            // texture.
                            if (mParent.mRendererList[lIndex] != null && mParent.mRendererList[lIndex].mRenderer.material != null && mParent.mRendererList[lIndex].mRenderer.material.shader != null
                                && mParent.mRendererList[lIndex].mRenderer.material.shader.name.Contains("Bump"))
                            {
                                mParent.mRendererList[lIndex].SetMaterialBumpTexture(0, lBumpTexture);
                            }
                        }
                        // There is no case for state 2, so Update does nothing further until
                        // something resets mState.
                        mState++;
                    }
                }
                break;
        }
    }
	
	public void LateUpdate()
    {
		if(!mInit)
		{
			return;
		}
    }
	
	
	public void HandleGUI()
    {
		if(!mInit)
		{
			return;
		}
    }
}
