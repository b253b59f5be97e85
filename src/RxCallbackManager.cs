/*
 * Stores tagged callbacks with a priority and user data and runs them in list order, logging each
 * tag first. Call Sort before Handle to run them by ascending priority; otherwise they run in
 * insertion order. Each callback gets its tag with the priority appended, e.g. "Audio(5)".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RxObjectCallback
{
	public delegate void Callback(string pTagStr, System.Object pUserData);
	public Callback mHICB;
	
	public int mPriority = 0;
	public string mTagStr="unknown";
	public System.Object mUserData = null;
	
	public RxObjectCallback(string pTagStr, int pPriority, System.Object pUserData, Callback pCallbackFunc)
	{
		mPriority = pPriority;
		mHICB = pCallbackFunc;
		mTagStr = pTagStr;
		mUserData = pUserData;
	}
	
	public void Handle()
	{
		if(mHICB!=null)
		{
			mHICB(mTagStr + "(" + mPriority + ")", mUserData);
		}
	}
}

public class RxObjectCallbackComparer : IComparer<RxObjectCallback> {
	int IComparer<RxObjectCallback>.Compare(RxObjectCallback pObject1, RxObjectCallback pObject2) 
	{		
	    // Negative when the first has lower priority, giving ascending order.
	    return( pObject1.mPriority - pObject2.mPriority );
	}
}

public class RxCallbackManager 
{
	public RxCallbackManager()
	{
		mList.Clear();
	}
	public bool Add(string pTagStr, int pPriority, System.Object pUserData, RxObjectCallback.Callback pCallbackFunc)
	{
		RxObjectCallback ocb = new RxObjectCallback(pTagStr, pPriority, pUserData, pCallbackFunc);
		mList.Add(ocb);
		return true;
	}
	public void Sort()
    {
        // List.Sort is not stable, so equal priorities may run in any order.
        mList.Sort(new RxObjectCallbackComparer());
    }
	public void Handle()
	{
		foreach(RxObjectCallback ocb in mList)
		{
			Debug.Log("Init:" + ocb.mTagStr);
			ocb.Handle();
		}
	}
	private List<RxObjectCallback> mList = new List<RxObjectCallback>();
}
