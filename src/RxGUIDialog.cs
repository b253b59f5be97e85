/*
 * Holds an empty dialog class and a frame animation that cycles through a list of textures at a
 * fixed rate, starting its clock the first time a frame is requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxGUIDialog
{

	public RxGUIDialog()
	{
	}
}

public class RxAnimControl
{
	public delegate float	HandleCallBack(float pTime);

	public RxAnimControl.HandleCallBack	mProgressCB;

	public  Rect			mRect;							// where to display
	public	float			mSpeed;							// fps

	public	Color			mMaxColor = Color.white;		// start and end cycle colors
	public	Color			mMinColor = 0.5f*Color.gray;	

	List<Texture>			mList;

	float					mDuration;
	float					mStartTime = -1;

	public RxAnimControl(Rect pRect, Color pMinColor, Color pMaxColor, RxAnimControl.HandleCallBack pProgressCB)
	{
		mRect		= pRect;
		mMinColor	= pMinColor;
		mMaxColor	= pMaxColor;
		mProgressCB	= pProgressCB;
	}

	public RxAnimControl(Rect pRect, float pSpeed, string[] pList)
	{
		mRect 		= pRect;
		// A speed of zero or less falls back to 30 frames per second.
		mSpeed		= pSpeed > 0 ? pSpeed : 30;
		mList 		= new List<Texture>();
		for (int i = 0;i < pList.Length; i++)
		{
			mList.Add(RxAssetManager.GetTexture(pList[i], "png"));
		}
		// One pass through the list, e.g. 10 textures at 30 fps last about 0.33 s.
		mDuration = mList.Count/mSpeed;
	}

	public bool IsPlaying
	{
		get {
			return mStartTime >= 0;
		}
	}

	public Texture Frame
	{ 
		get 
		{
			if (mList == null || mList.Count <= 0) 
				return null;

			float aTime = Time.time;

			if (mStartTime < 0)
				mStartTime = aTime;

			// Repeat keeps the elapsed time inside one pass, e.g. 0.2 s into a 0.33 s loop picks
			// index (0.2/0.33)*10 = 6.
			float aT = Mathf.Repeat(aTime - mStartTime, mDuration);

			return mList[(int)((aT/mDuration)*mList.Count)];
		}
	}
}
