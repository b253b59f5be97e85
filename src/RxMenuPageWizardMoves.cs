/*
 * Shows one group's moves as buttons ordered with unlocked moves first, then by ascending Level,
 * then by ascending Id. SetMovesList rebuilds the buttons from a move list, and RefreshData
 * re-sorts existing buttons and resyncs their lock state and use duration. mGroupStr is only
 * stored here.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizardMoves : RxMenuPageWizard
{
	//----------------------------------------------------------------------------------
	public string mGroupStr;
	
	//----------------------------------------------------------------------------------
	public RxMenuPageWizardMoves(Rect pRect) :
		base(pRect)
	{
	}
	
	//----------------------------------------------------------------------------------
	public override void RefreshData()
	{
		if (mList != null)
		{
			// Example order: unlocked level 2 id 7, unlocked level 2 id 9, locked level 1 id 3;
			// the casts expect only move buttons in mList.
			mList.Sort((w1, w2) =>
			{
				RxMoveInfo l1 = (w1 as RxMenuPageWizardMovesButton).move;
				RxMoveInfo l2 = (w2 as RxMenuPageWizardMovesButton).move;
				return (l1.Locked && !l2.Locked) ? 1 :
					(!l1.Locked && l2.Locked) ? -1 :
					l1.Level > l2.Level ? 1 :
					l1.Level < l2.Level ? -1 :
					l1.Id > l2.Id ? 1 :
					l1.Id < l2.Id ? -1 : 0;
			});
			foreach(RxMenuPageWizardButton lButton in mList)
			{
				RxMenuPageWizardMovesButton lMoveButton = lButton as RxMenuPageWizardMovesButton;
				lMoveButton.locked = lMoveButton.move.Locked;
				// Each move's use duration is refreshed here so the drawn time label reflects it.
				lMoveButton.move.UpdateUseDuration();
			}
		}
	}
	
	//----------------------------------------------------------------------------------
	public override void Init()
	{
	}
	
	//----------------------------------------------------------------------------------
	public void SetGroupStr(string pStr)
	{
		mGroupStr = pStr;
	}
		
	//----------------------------------------------------------------------------------
	public void SetMovesList(List<RxMoveInfo> pList)
	{
		// Clearing first keeps repeated calls from stacking buttons; a null list leaves the page
		// empty.
		Clear();
		if (pList != null)
		{
			// The caller's list is sorted in place.
			pList.Sort((l1, l2) =>
			           {
			           	return (l1.Locked && !l2.Locked) ? 1 :
			           		(!l1.Locked && l2.Locked) ? -1 :
			           		(l1.Level > l2.Level) ? 1 :
				           		(l1.Level < l2.Level) ? -1 :
				           		(l1.Id > l2.Id) ? 1 :
				           		(l1.Id < l2.Id) ? -1 : 0;
			           });
			GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabel);
			foreach(RxMoveInfo lMove in pList)
			{
				// Height is 204.8 on mobile and 217.6 otherwise.
				float lRatio = RxApplication.isMobile ? 0.8f : 0.85f;
				float lWidth = RxApplication.isMobile ? 256 : 256;
				
				float lHeight = lRatio * 256;
				Rect lRect = new Rect(0, 0, lWidth, lHeight);
				
				RxMenuPageWizardMovesButton lButton = new RxMenuPageWizardMovesButton(lRect, lStyle, lMove, lRatio);
				lButton.locked = lMove.Locked;
				// Each new button takes the page's callbacks as they stand at creation.
				lButton.mInfoCB = mInfoCB;
				lButton.mHCB = mHCB;
				Add(lButton);
			}
		}
	}
}
