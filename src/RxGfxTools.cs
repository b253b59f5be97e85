using UnityEngine;

public static class RxGfxTools
{
    /// <summary>
    /// The largest size of pTexture that fits pWidth by pHeight and keeps its aspect.
    /// </summary>
    public static Vector2 FitTexture(Texture2D pTexture, float pWidth, float pHeight)
    {
        if (pTexture == null || pTexture.width <= 0 || pTexture.height <= 0)
        {
            return new Vector2(pWidth, pHeight);
        }
        float lScale = Mathf.Min(pWidth / pTexture.width, pHeight / pTexture.height);
        return new Vector2(pTexture.width * lScale, pTexture.height * lScale);
    }
}
