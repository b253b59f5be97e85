/*
 * Unity component exposing a skin texture array assignable in the inspector.
 */
using UnityEngine;

public class RxTextureAssets : MonoBehaviour
{
	public Texture2D[] mSkinTextures;
}
