/*
 * A group of toggles that acts as a radio group. Add places each new toggle after the previous one
 * along the chosen orientation and switches on only the first one added. When a click flips a
 * toggle, Draw switches that toggle on and every other toggle off. Clear resets the running
 * offsets, and EvenlySpaceButtons can later spread the toggles over the computed rectangle. An
 * optional title label takes space from the top of the visible area in Calc.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxGUIRadioButtonList : RxGUIControlContainer
{
	public List<RxGUIToggle> mButtonList = new List<RxGUIToggle>();
	public TOrientation mOrientation = TOrientation.VERTICAL;
	
	public string mNormalTextureStr = string.Empty;
	public string mHighlightedTextureStr = string.Empty;
	public string mSelectedTextureStr = string.Empty;
	public RxMenuGUIStyle mConfigurationStyle = RxMenuGUIStyle.label;
	
	public delegate void HandleCallBack(RxGUIToggle pControl);
	/// <summary>
	/// Called from Draw for every toggle whose Draw returns true, which means every toggle that is
	/// on after drawing, on each Draw call.
	/// </summary>
	public HandleCallBack mHCCB = null;
	
	RxGUILabel mTitleLabel;
	
	public float mOrientationX = 0;
	public float mOrientationY = 0;
	
	public RxGUIRadioButtonList( TOrientation pOrientation, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback)
	:base( RxMenuGUIStyle.box, TAlignment.NONE, pX, pY, pWidth, pHeight)
	{
		mHCCB = pCallback;
		mOrientation = pOrientation;
	}
	
	public RxGUIRadioButtonList( TAlignment pAlignment, TOrientation pOrientation, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback)
	:base( RxMenuGUIStyle.box, pAlignment, pX, pY, pWidth, pHeight)
	{
		mHCCB = pCallback;
		mOrientation = pOrientation;
	}
	
	public RxGUIRadioButtonList( RxGUIControl pParent, TAlignment pAlignment, TOrientation pOrientation, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback)
	:base( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mHCCB = pCallback;
		mOrientation = pOrientation;
	}
	
	public RxGUIRadioButtonList( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, TOrientation pOrientation, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback)
	:base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mHCCB = pCallback;
		mOrientation = pOrientation;
	}

	public RxGUIRadioButtonList( RxGUIControlContainer pParent, TAlignment pAlignment, TOrientation pOrientation, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback)
	: this( RxMenuGUIStyle.box, pParent, pAlignment, pOrientation, pX, pY, pWidth, pHeight, pCallback)
	{
	}
	
	public void SetConfiguration( RxMenuGUIStyle pStyle, string pNormalStr, string pSelectedStr )
	{
		mNormalTextureStr = pNormalStr;
		mSelectedTextureStr = pSelectedStr;
		mConfigurationStyle = pStyle;
	}
	
	public RxGUIToggle Add( string pLabelStr, float pSize, string pNameStr, string pSelectedStr )
	{
		// The toggle takes pSize along the orientation and the container's full size across it.
		// Vertical example: sizes 30 then 40 put toggles at y 0 and y 30, and the next one goes at
		// y 70.
		float lWidth = mWidth;
		float lHeight = mHeight;
		if( mOrientation == TOrientation.VERTICAL )
		{
			lHeight = pSize;
		}
		if( mOrientation == TOrientation.HORIZONTAL )
		{
			lWidth = pSize;
		}
		RxGUIToggle lToggle = new RxGUIToggle(this, RxGUIControl.TAlignment.TOPLEFT, mOrientationX, mOrientationY, lWidth, lHeight, pNameStr, pSelectedStr );
		lToggle.SetLabel( mStdButtonTextColor, pLabelStr );
		lToggle.SetStyle( mConfigurationStyle );
		if( mOrientation == TOrientation.VERTICAL )
		{
			mOrientationY += lHeight;
		}
		if( mOrientation == TOrientation.HORIZONTAL )
		{
			mOrientationX += lWidth;
		}
		
		if(mButtonList.Count==0)
			lToggle.mOnOff = true;
		
		// The toggle is added both to the base container and to mButtonList, and Draw here goes
		// through mButtonList.
		Add( lToggle );
		mButtonList.Add( lToggle );
		return lToggle;
	}

	public RxGUIToggle Add( string pLabelStr, float pSize )
	{
		return Add( pLabelStr, pSize, "fullsize-menubar-bg", "ItemListBkg" );
	}
	
	public void EvenlySpaceButtons()
	{
		if( mButtonList.Count == 0)
			return;
		if(mOrientation == TOrientation.VERTICAL)
		{
			// Each toggle gets an equal share of the computed rectangle and is re-anchored from
			// zero. For example, a height of 120 with 3 toggles gives height 40 at 0, 40 and 80.
			// mOrientationY is left unchanged.
			float length=mButtonList.Count;
			float lSize = mRect.height / (float)(length);
			float mPos=0;
			foreach( RxGUIToggle lIt in mButtonList )
			{
				lIt.SetSize( lIt.mWidth, lSize );
				lIt.mAnchorRelativeY = mPos;
				mPos += lSize;
			}
		}
		if(mOrientation == TOrientation.HORIZONTAL)
		{
			float length=mButtonList.Count;
			float lSize = mRect.width / (float)(length);
			float mPos=0;
			foreach( RxGUIToggle lIt in mButtonList )
			{
				lIt.SetSize( lSize, lIt.mHeight );
				lIt.mAnchorRelativeX = mPos;
				mPos += lSize;
			}
		}
	}

	public void SetTitle( string pTitleStr )
	{
		// Only the first call creates the label; later calls leave its text unchanged.
		if( mTitleLabel == null )
		{
			mTitleLabel = new RxGUILabel( this, TAlignment.TOPLEFT, 0, 10, mRect.width, 40, pTitleStr );
			mTitleLabel.SetAlignment( TextAnchor.MiddleCenter );
			mTitleLabel.SetStyle( RxMenuGUIStyle.RxLabelL );
		}
	}
	
	public float GetBarWidth()
	{
		return mRect.width - mStyle.border.right - mStyle.border.left;
	}
	
	public override void Clear()
	{
		base.Clear();
		// The button list is cleared as well, so that Draw no longer goes through toggles the base
		// container has dropped, and toggles added later start again at the first place.
		mButtonList.Clear();
		mOrientationX = mOrientationY = 0;
	}
	
	public override void Calc( bool pFlag)
	{
		// pFlag is not used, and the base is always calculated with true.
		base.Calc(true);
			if( mTitleLabel != null )
			{
				mTitleLabel.Calc( true );
				float ltd = mTitleLabel.mRect.height + 1;
				// A 40-high title moves the visible area's top down by 41 and reduces its height
				// by 41.
				mVisibleRect = new Rect( mVisibleRect.x, mVisibleRect.y + ltd, mVisibleRect.width, mVisibleRect.height - ltd);
			}
	}
	
	public void ResetButtonState()
	{
		foreach( RxGUIToggle lToggle in mButtonList )
		{
			lToggle.mOnOff = false;
		}
	}
	
	public void SetButtonActive( int pIndex )
	{
		// An out-of-range index changes nothing. Otherwise all toggles are switched off and
		// greyed, and the chosen one is switched on in white.
		if( pIndex < 0 || pIndex >= mButtonList.Count )
		{
			return;
		}
		foreach( RxGUIToggle lToggle in mButtonList )
		{
			lToggle.mOnOff = false;
			lToggle.mLabel.mLabelColor = Color.gray;
		}
		mButtonList[pIndex].mOnOff = true;
		mButtonList[pIndex].mLabel.mLabelColor = Color.white;
	}
	
	public void SetButtonActive( RxGUIToggle pButton )
	{
		if( pButton == null ) {
			return;
		}
		foreach( RxGUIToggle lToggle in mButtonList )
		{
			lToggle.mOnOff = false;
			lToggle.mLabel.mLabelColor = Color.gray;
		}
		pButton.mOnOff = true;
		pButton.mLabel.mLabelColor = Color.white;
	}
	
	public override bool Draw()
	{
		foreach( RxGUIToggle lIt in mButtonList )
		{
			// b holds the state from before drawing, so a flip caused by a click can be detected
			// after Draw updates mOnOff.
			bool b = lIt.mOnOff;
			if( lIt.Draw() == true  )
			{
				if( mHCCB != null )
				{
					mHCCB( lIt );
				}
			}
			// Clicking the toggle that is already on turns it off inside Draw, and this call turns
			// it back on, so a click cannot leave the selection empty.
			if( b == !lIt.mOnOff )
			{
    			SetButtonActive( lIt );	
			}
		}
		
		if( mTitleLabel != null )
		{
			mTitleLabel.Draw();
		}
		
		
		return false;
		
	}
}
