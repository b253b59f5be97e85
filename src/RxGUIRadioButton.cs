/*
 * A radio group drawn with GUI toggles, one per label added through AddLabel, stacked top to
 * bottom. The caller passes its selected index to Draw each frame and keeps the returned index;
 * clicking an unselected toggle makes its index the result. Draw either fills the control's
 * rectangle with toggles and centres the name above it, or puts the name on the left half and the
 * toggles on the right half.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxGUIRadioButton : RxGUIObjectControl{

	public enum TDrawFormat {
		RXOLD,
		LINE,
	}

	public TDrawFormat Format;
	/// <summary>
	/// Display order; a label's position here is the index Draw returns.
	/// </summary>
	List<string> mLabelList = new List<string>();

	/// <summary>
	/// Overwritten by every visible Draw call.
	/// </summary>
	public int mSelectedItem;

	public RxGUIRadioButton(float pRelativeX,float pRelativeY, int pX, int pY, int pWidth, int pHeight, string pNameStr,int pSelectedItem) : base(pRelativeX,pRelativeY,pX,pY,pWidth,pHeight,pNameStr) {
		mSelectedItem = pSelectedItem;
	}

	/// <summary>
	/// Assigning mWindow already recomputes the rectangle through SetWindow.
	/// </summary>
	public RxGUIRadioButton(RxWindow pWindow, float pRelativeX,float pRelativeY, int pX, int pY, int pWidth, int pHeight, string pNameStr,int pSelectedItem) : this(pRelativeX,pRelativeY,pX,pY,pWidth,pHeight,pNameStr,pSelectedItem)
	{
		mWindow = pWindow;
		CheckPosition();
	}
	public RxGUIRadioButton(RxWindow pWindow, float pRelativeX,float pRelativeY, Rect pRect, string pNameStr, int pSelectedItem) 
		: this(pWindow,pRelativeX,pRelativeY,
			(int)pRect.xMin,
			(int)pRect.yMin,
			(int)pRect.width,
			(int)pRect.height,
			pNameStr,
			pSelectedItem ) 
		{
	}

	/// <summary>
	/// Duplicate labels are allowed; each gets its own index.
	/// </summary>
	public void AddLabel(string pLabelString) {
		mLabelList.Add(pLabelString);
	}

	/// <summary>
	/// pSelectedItem is the caller's value. The return is that value, or the toggle clicked in its
	/// place, so the caller must store it and pass it back.
	/// </summary>
	public int Draw(int pSelectedItem) {
		// An index outside the labels is returned as given, with no toggle shown selected.
		if (RxApplication.mGUIOverride || !Visible ) {
			return pSelectedItem;
		}

		mSelectedItem = pSelectedItem;
		CheckPosition();
		if (Format==TDrawFormat.RXOLD) {
			int lItemNumber=0;
			int lItemHeight = 20;
			int lSpaceWidth = 10;
			foreach( var eachItem in mLabelList) {
				// Rows are 20 pixels tall with 10-pixel side margins; item 2 starts 40 pixels
				// below the top.
				Rect lRect = new Rect(mRect.x + lSpaceWidth, mRect.y + lItemNumber * lItemHeight, mWidth-lSpaceWidth*2, lItemHeight);
				if (GUI.Toggle(
					lRect, 
					lItemNumber == pSelectedItem ? true :false,
					eachItem)) {
					// A toggle returning true for the current item changes nothing, and a false
					// result is ignored, so clicking the selected item keeps it selected.
					if (lItemNumber != pSelectedItem) 
					{
						mSelectedItem = lItemNumber;
					}
				} 
				lItemNumber++;
			}

			if (mNameStr.Length>0) {
				Rect lTextRect = new Rect(mRect.x + mWidth/2 - 10, mRect.y, mWidth/2, mRect.height);
				// Estimates 7 pixels per character to centre the name 20 pixels above the group: a
				// 10-character name is 70 wide, starting 35 left of centre.
				int _strLength = mNameStr.Length * 7;
				lTextRect.y -= 20;
				lTextRect.x = mRect.x + mWidth/2 - _strLength/2;
				lTextRect.width = _strLength;
				RxWindow.DrawShadedString(new Color(1,1,1,0.85f),
				                          lTextRect,
					mNameStr,
					RxGUITools.GetStyle(RxMenuGUIStyle.RxLabel)
				);
			}

		} else if (Format==TDrawFormat.LINE) {

			Rect lTRect = new Rect( mRect.xMin, mRect.yMin, mRect.width * 0.5f,mRect.height);
			Rect lToggleRect = new Rect( lTRect.xMax, mRect.yMin, mRect.width*0.5f, mRect.height);
			if (mNameStr.Length>0) {
				GUIStyle lLabelStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
				lLabelStyle.alignment = TextAnchor.UpperLeft;
				RxWindow.DrawShadedString(new Color(1,1,1,0.85f),
				                          lTRect,
					mNameStr,
					lLabelStyle
				);
			}

			GUIStyle toggleStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.toggle);
			toggleStyle.fixedHeight = 20;
			
			int lItemNumber=0;
			// The sample text has tall and descending letters, so the measured height covers a
			// full line; 4 pixels are added as spacing.
			int lItemHeight = (int)(toggleStyle.CalcSize( new GUIContent("YyjJpP") ).y+4);
			foreach( var eachItem in mLabelList) {
				Rect lItemRect = new Rect( lToggleRect.xMin, lToggleRect.yMin + lItemNumber * lItemHeight, lToggleRect.width, lItemHeight);
				if (GUI.Toggle(
					lItemRect, 
					lItemNumber == pSelectedItem? true :false,
					eachItem,
					toggleStyle)) {
					if (lItemNumber != pSelectedItem) 
					{
						mSelectedItem = lItemNumber;
					}
				} 
				lItemNumber++;
			}
		}


		// pSelectedItem, unless a different toggle was clicked this call.
		return mSelectedItem;
	}
}
