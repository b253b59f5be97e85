/*
 * Keeps the last awakened instance in static mThis, holding a camera object.
 */
using UnityEngine;

public class RxRenderTextureCam : MonoBehaviour 
{
	public GameObject mCamera;
	static public RxRenderTextureCam mThis;
	public void Awake()
	{
		mThis = this;
	}
}
