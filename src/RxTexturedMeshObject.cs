using UnityEngine;

/// <summary>
/// Puts the texture mTextureStr + mExtensionStr on the object's renderer once RxAssetManager has
/// it, the way RxBoarding does; a changed name is put on again.
/// </summary>
public class RxTexturedMeshObject : MonoBehaviour
{
    public string mTextureStr = string.Empty;
    public string mExtensionStr = string.Empty;
    private string mAppliedStr = string.Empty;

    void Update()
    {
        if (mTextureStr.Length <= 0 || mAppliedStr == mTextureStr + mExtensionStr || gameObject.renderer == null)
        {
            return;
        }
        // GetTexture answers null until the texture has been loaded, so this is retried each frame.
        Texture lTexture = RxAssetManager.GetTexture(mTextureStr, mExtensionStr);
        if (lTexture != null)
        {
            gameObject.renderer.material.mainTexture = lTexture;
            mAppliedStr = mTextureStr + mExtensionStr;
        }
    }
}
