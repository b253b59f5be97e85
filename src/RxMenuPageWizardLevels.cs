/*
 * Builds a page of level buttons, one per training category from the database, and defines the
 * button that draws a single move's title, view duration, linked-page icons and three-star rating.
 * Init updates every category's statistics before creating buttons, so each button's locked flag
 * comes from current counts. RefreshData repeats that update and re-derives the flag on the
 * existing buttons. GetButtonContainingMove scans level buttons for a move id. The move button
 * stacks alpha changes on GUI.color while drawing and restores the saved colour before DrawLocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizardLevels : RxMenuPageWizard
{
	//----------------------------------------------------------------------------------
	public RxMenuPageWizardLevels(Rect pRect) :
		base(pRect)
	{
	}

	//----------------------------------------------------------------------------------
	public override void RefreshData()
	{
		// update categories
		List<RxMoveCategory> lCategoryList = RxApplication.mThis.mDatabase.GetTrainings();
		// Statistics for every training category are brought up to date, not only those that have
		// buttons.
		foreach(RxMoveCategory lCategory in lCategoryList)
			lCategory.UpdateStatistics();
		
		// lock levels if all moves in levels are not available
		foreach(RxMenuPageWizardButton lButton in mList)
		{
			// The cast expects every entry in mList to be a level button; any other type yields
			// null here and the next line throws.
			RxMoveCategory lCategory = (lButton as RxMenuPageWizardLevelButton).mCategory;
			lCategory.UpdateStatistics();
			// A level is locked only when its whole category is locked, e.g. Count 5 and
			// lockedCount 5 gives locked, while lockedCount 4 leaves it open.
			lButton.locked = lCategory.Count == lCategory.lockedCount;
		}
	}
	
	//----------------------------------------------------------------------------------
	public RxMenuPageWizardLevelButton GetButtonContainingMove(int pMoveId)
	{
		foreach(RxMenuPageWizardButton lButton in mList)
		{
			// Entries that are not level buttons are skipped, so this search tolerates mixed
			// lists.
			RxMenuPageWizardLevelButton lLevelButton = lButton as RxMenuPageWizardLevelButton;
			if (lLevelButton != null)
			{
				foreach(RxMoveInfo lMove in lLevelButton.MoveList)
					if (lMove != null && lMove.Id == pMoveId)
						return lLevelButton;
			}
		}
		// The first matching button in list order is returned; null means no level lists this move
		// id.
		return null;
	}
	
	//----------------------------------------------------------------------------------
	public override void Init()
	{
		// get a style
        GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabel);
		// update categories
		List<RxMoveCategory> lCategoryList = RxApplication.mThis.mDatabase.GetTrainings();
		foreach(RxMoveCategory lCategory in lCategoryList)
			lCategory.UpdateStatistics();
		
		// create my buttons
		foreach(RxMoveCategory lCategory in lCategoryList)
		{
			float lRatio = RxApplication.isMobile ? 0.8f : 0.8f;
			float lWidth = RxApplication.isMobile ? 256 : 256;
			
			// With ratio 0.8 the button is 256 wide and 204.8 tall, created at the origin.
			float lHeight = lRatio * 256;
			Rect lRect = new Rect(0, 0, lWidth, lHeight);
			
			RxMenuPageWizardLevelButton lButton = new RxMenuPageWizardLevelButton(lRect, lStyle, lCategory, lRatio);
			// Uses the same lock rule as RefreshData, so a freshly built page and a refreshed one
			// agree.
			lButton.locked = lCategory.Count == lCategory.lockedCount;
			Add(lButton);
		}
	}
}

public class RxMenuPageWizardMovesButton : RxMenuPageWizardButton
{
	/// <summary>
	/// The move is read on every draw, so title, duration, stars and download flags follow its
	/// current state.
	/// </summary>
	private RxMoveInfo mMove;
	private string mName;
	private Texture2D mPageTexture;
	/// <summary>
	/// Index 1 is drawn for earned stars and index 0 for the rest.
	/// </summary>
	private List<Texture2D> mStarTexture = new List<Texture2D>();
	
	//----------------------------------------------------------------------------------
	public RxMenuPageWizardMovesButton(Rect lRect, GUIStyle lStyle, RxMoveInfo pMove, float pRatio):
        base(lRect, string.Empty, lStyle)
	{
		mMove = pMove;
		mName = pMove.Name;
		// mMobileRatio scales the vertical offsets of the duration, page icons and stars in OnGUI.
		mMobileRatio = pRatio;
    	mPageTexture = Resources.Load("ipage_sm") as Texture2D;
		mStarTexture.Add(Resources.Load("star1") as Texture2D);
		mStarTexture.Add(Resources.Load("star2") as Texture2D);
	}

	//----------------------------------------------------------------------------------
	public RxMoveInfo move { get { return mMove; } }
	public string description { get { return mMove == null ? string.Empty : mMove.Description; } }
	
	//----------------------------------------------------------------------------------
	public override void Update()
	{
		// nothing to do
	}
	
	//----------------------------------------------------------------------------------
	public override bool OnGUI(Rect pRect)
	{
		// draw the button
		bool lResult = base.OnGUI(pRect);
		
		// style for center text
        GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelValue);
		// This alignment is overwritten with MiddleCenter before the title is drawn.
		lStyle.alignment = TextAnchor.UpperCenter;
		
		// title of the move
		float lWidth;
		float lHeight;
		float lLX;
		float lTY;
		if (RxApplication.isMobile)
		{
			lWidth = 200 * FendaRoGUI.screenScale.x;
			// The title box is 86/768 of the design screen height, e.g. 86 px when that height is
			// 768 and the scale is 1.
			lHeight = RxGUITools.mDesignScreenHeight * 86 / 768 * FendaRoGUI.screenScale.y;
			// Centres the 200-unit title box, e.g. a 256 wide button with scale 1 gives a 28 px
			// left margin.
			lLX = pRect.xMin + (pRect.width - lWidth) * 0.5f;
			lTY = pRect.yMin + RxGUITools.mDesignScreenHeight * 60 / 768 * FendaRoGUI.screenScale.y;
		}
		else
		{
			lWidth = 200 * FendaRoGUI.screenScale.x;
			lHeight = RxGUITools.mDesignScreenHeight * 86 / 768 * FendaRoGUI.screenScale.y;
			lLX = pRect.xMin + (pRect.width - lWidth) * 0.5f;
			lTY = pRect.yMin + RxGUITools.mDesignScreenHeight * 60 / 768 * FendaRoGUI.screenScale.y;
		}
		Rect lRect = new Rect(lLX, lTY, lWidth, lHeight);
		
		// fade out for labels if move is locked
		Color lC = GUI.color;
		// lC keeps the original colour so later steps can fade from it and it can be restored at
		// the end.
		if (locked)
			GUI.color = new Color(lC.r, lC.g, lC.b, lC.a * 0.5f);
		
		float lMoveTitleHeight = lStyle.CalcHeight(new GUIContent(mName), lRect.width);
		// Falls back from RxLabelValue to RxLabel to RxLabelValueS when the name is too tall; the
		// last style is used without measuring.
		if (lMoveTitleHeight > lHeight)
		{
            lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
			lMoveTitleHeight = lStyle.CalcHeight(new GUIContent(mName), lRect.width);
			if (lMoveTitleHeight > lHeight)
			{
                lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelValueS);
			}
		}
		// A pending download dims the title to 40% of the current alpha, compounding with the lock
		// fade, e.g. 0.5 × 0.4 = 0.2.
		if (mMove.mDownloadRequest)
		{
			Color lColor = GUI.color;
			GUI.color = new Color(lColor.r, GUI.color.g, GUI.color.b, GUI.color.a * 0.4f);
		}
		lStyle.alignment = TextAnchor.MiddleCenter;
		GUI.Label(lRect, mName, lStyle);
		
		if (!locked)
		{
			// time
			lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
			lStyle.alignment = TextAnchor.UpperCenter;
			
			// The duration label sits 30 × ratio below the top, e.g. 24 px at 0.8.
			lRect = new Rect(pRect.xMin, pRect.yMin + 30 * mMobileRatio, pRect.width, pRect.height);
			GUI.Label(lRect, RxTools.ConvertToDateTimeString(mMove.mViewDuration), lStyle);
		}
		
		// draw pages
		if (locked)
			GUI.color = new Color(lC.r, lC.g, lC.b, lC.a * 0.5f);
		else
			GUI.color = lC;
        lWidth = mPageTexture.width * FendaRoGUI.screenScale.x;
        lHeight = mPageTexture.height * FendaRoGUI.screenScale.y;
		// Centres a row of linkedMoveCount icons, e.g. three 20 px icons in a 256 wide button
		// start at 98.
		float lX = pRect.xMin + (pRect.width - mMove.linkedMoveCount * lWidth) * 0.5f;
		float lY = pRect.yMin + 150 * mMobileRatio;
		
		for(int lI = 0 ; lI < mMove.linkedMoveCount ; lI++)
		{
			lRect = new Rect(lX + lI * lWidth, lY, lWidth, lHeight);
			GUI.DrawTexture(lRect, mPageTexture);
		}
		
		// draw downloading
		if (mMove.mDownloading)
		{
			lX = pRect.xMin;
			lY = pRect.yMin;
			// The label area is three star widths wide and one star high at the button's top-left
			// corner.
			lWidth = mStarTexture[0].width * FendaRoGUI.screenScale.x * 3;
			lHeight = mStarTexture[0].height * FendaRoGUI.screenScale.y;
			lRect = new Rect(lX, lY, lWidth, lHeight);
			GUI.Label(lRect, RxTranslations.Get("txt_downloading"), lStyle);
		}
		else
		{
			// draw stars
			if (mMove.mDownloadRequest)
			{
				Color lColor = GUI.color;
				// A requested download fades the stars to 10% of the current alpha.
				GUI.color = new Color(lColor.r, GUI.color.g, GUI.color.b, GUI.color.a * 0.1f);
			}
		
			lWidth = mStarTexture[0].width * FendaRoGUI.screenScale.x;
			lHeight = mStarTexture[0].height * FendaRoGUI.screenScale.y;
			// The row is centred as if 3.6 star widths wide while stars step 1.2 widths apart,
			// e.g. 20 px stars in 256 start at 92, then 116 and 140.
			lX = pRect.xMin + (pRect.width - 3.6f * lWidth) * 0.5f;
			lY = pRect.yMin + 180 * mMobileRatio;
			
			for(int lI = 0 ; lI < 3 ; lI++)
			{
				// Locked moves show three empty stars; otherwise the first viewLevel stars are
				// filled, e.g. viewLevel 2 gives filled, filled, empty.
				int lStarIndex = locked ? 0 : lI < mMove.viewLevel ? 1 : 0;
				
				lRect = new Rect(lX + lI * lWidth * 1.2f, lY, lWidth, lHeight);
				GUI.DrawTexture(lRect, mStarTexture[lStarIndex]);
			}
		}

		// Restoring the colour first keeps the lock overlay from inheriting any fade.
		GUI.color = lC;
		DrawLocked(pRect);
		
		return lResult;
	}
}
