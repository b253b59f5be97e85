/*
 * Keeps a static list of RxGUIText objects and a name counter; Add and Remove skip null arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxGUITextMgr
{
	public RxGUITextMgr()
	{
		mThis = this;
	}

	static List<RxGUIText> mList = new List<RxGUIText>();
	static int mMaxId = 0;

	public static RxGUITextMgr mThis = null;

	public static void Add(RxGUIText pGUIText)
	{
		if (mList == null)
		{
			mList = new List<RxGUIText>();
		}
		if (pGUIText != null)
		{
			mList.Add(pGUIText);
		}
	}
	public static void Remove(RxGUIText pGUIText)
	{
		if (mList != null
		&&  pGUIText != null)
		{
			mList.Remove(pGUIText);
		}
	}
	public static string GetNewName()
	{
		// The counter only rises to the list size, so with three entries and mMaxId at 0 this
		// returns "RxGUIText3".
		if (mMaxId < mList.Count)
		{
			mMaxId = mList.Count;
		}
		string str = "RxGUIText" + mMaxId;
		return str;
	}
}
