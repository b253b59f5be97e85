/*
 * Moves its own object smoothly toward a point near a named character's bip transform. State 0
 * waits for RxApplication.InitOk, state 1 searches for the object by name every frame until it is
 * found, and state 2 follows it.
 */
using System;
using UnityEngine;

public class RxSkinnedMeshFollower : MonoBehaviour
{
	
	Int32 mState = 0;
	
	public string mTargetGameObjectStr = string.Empty;
	public string mTargetBipStr = string.Empty;
	
	public float mDistance = 2f;
	public Vector3 mOffset = new Vector3();
	
	protected float mMinY = 0;
	
	RxSkinnedMeshObject mPlayerObject;

    void Start()
    {
    }


    void Update()
    {
		switch(mState)
		{
			case 0:
				if(RxApplication.InitOk())
				{
					mState++;
				}
				break;
			case 1:
				GameObject lPlayer = GameObject.Find(mTargetGameObjectStr);
				
				if(lPlayer != null)
				{
					Debug.Log("Found game object.");
					mPlayerObject = (RxSkinnedMeshObject)lPlayer.GetComponent("RxSkinnedMeshObject");
					if(mPlayerObject == null)
					{
						RxApplication.FatalExit(" could not find player object.");
						return;
					}
					mState++;
				}
				break;
			case 2:
				Transform lBip = mPlayerObject.GetBipTransform();
				// The target lies mDistance times the bone's up direction plus mOffset away from
				// the bone.
				Vector3 lDir = lBip.TransformDirection(Vector3.up) + mOffset;
				Vector3 lPos = lBip.position + lDir * mDistance;
				Vector3 lFromPos = transform.position;
				// Each frame covers a fraction deltaTime/0.1 of the remaining gap, e.g. about 0.17
				// at 60 fps. Lerp clamps values above 1, which snaps straight to the target.
				transform.position = Vector3.Lerp(lFromPos, lPos, Time.deltaTime / 0.1f);
				break;
		}
    }
}
