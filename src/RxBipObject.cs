/*
 * Finds the pelvis and head bones of a skinned mesh by name and returns them as transforms. The
 * constructor scans the renderer's bone array once. A bone whose name contains "Pelvis" is never
 * also taken as the head, and a later match overwrites an earlier one.
 */
using System;
using UnityEngine;

public class RxBipObject
{
    private RxSkinnedMeshRenderer mRenderer;

    protected Transform mHead;
    private Transform mPelvis;

    public RxBipObject(RxSkinnedMeshRenderer pRenderer)
    {
        mRenderer = pRenderer;

        if (mRenderer != null)
        {
            var lBones = mRenderer.mRenderer.bones;

            foreach (Transform lBone in lBones)
            {
                if (lBone.name.Contains("Pelvis"))
                {
                    mPelvis = lBone;
                }
                else if (lBone.name.Contains("Head"))
                {
                    mHead = lBone;
                }
            }
        }
    }

    public Transform GetTransformHead()
    {
        return mHead;
    }

    public Transform GetTransform()
    {
        return mPelvis;
    }
    
	public string FirstBoneName 
	{ 
		get
		{
	        // Returns an empty string when there is no renderer or the bone array is empty.
	        if (mRenderer != null && mRenderer.mRenderer.bones.Length > 0)
			{
				return mRenderer.mRenderer.bones[0].name;
			}
			
			return string.Empty;
		}
	}
}
