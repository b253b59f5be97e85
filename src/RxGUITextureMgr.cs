/*
 * Holds a static list of RxGUITexture objects and hands out names; each RxGUITexture constructor
 * takes its mName from GetNewName.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxGUITextureMgr
{
	public RxGUITextureMgr mThis = null;
	public RxGUITextureMgr()
	{
		mThis = null;
	}

	static List<RxGUITexture> mList = new List<RxGUITexture>();
	static int mMaxId = 0;
	
	public static void Add(RxGUITexture pGUITexture)
	{
		if (mList == null)
		{
			mList = new List<RxGUITexture>();
		}
		if (pGUITexture != null)
		{
			mList.Add(pGUITexture);
		}
	}
	public static void Remove(RxGUITexture pGUITexture)
	{
		if (mList != null &&
		    mList.Count > 0 && 
		    pGUITexture != null)
		{
			mList.Remove(pGUITexture);
		}
	}
	public static string GetNewName()
	{
		// Incrementing first makes the first name "RxGUITexture1", and each call yields a new
		// number whatever the list holds.
		mMaxId ++;
		string str = "RxGUITexture" + mMaxId;
		return str;
	}
}
