/*
 * A toggle control with a centered label on top, optionally drawn with its own normal and selected
 * backgrounds looked up by name. Draw swaps those textures into the style only for the GUI.Toggle
 * call. It records a change of state in mIsClickedFlag and mOnOff, and calls its handler while the
 * toggle is on.
 */
using UnityEngine;

public class RxGUIToggle : RxGUIControl
{

	public Texture mTexture;
	public string mTextureNameStr = string.Empty;
	public string mSelectedTextureNameStr = string.Empty;
	public RxGUILabel mLabel;
	public Color mColor = Color.white;
	public bool mRepeatButtonType = false;
	public bool mIsClickedFlag = false;

	public delegate void HandleCallBack(RxGUIControl pThis);
	public HandleCallBack mHCCB = null;

	public bool mOnOff = false;
	
	private Texture2D mOldNormalTexture;
	private Texture2D mOldSelectedTexture;
	
	public RxGUIToggle(string pNameStr, string pSelectedStr, float pX, float pY, float pWidth, float pHeight)
	:base( RxMenuGUIStyle.toggle, RxGUIControl.TAlignment.NONE, pX, pY, pWidth, pHeight )
	{
		mTextureNameStr = pNameStr;
		mSelectedTextureNameStr = pSelectedStr;
		Create( pWidth, pHeight );
	}
	
	public RxGUIToggle( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, RxGUIControl.TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight )
	:base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight )
	{
		Create( pWidth, pHeight );
	}

	public RxGUIToggle( RxGUIControlContainer pParent, RxGUIControl.TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr, string pSelectedStr )
	: this( RxMenuGUIStyle.toggle, pParent, pAlignment, pX, pY, pWidth, pHeight )
	{
		mTextureNameStr = pNameStr;
		mSelectedTextureNameStr = pSelectedStr;
	}
	
	public void SetOnOff( bool pOnOff ) 
	{
		mOnOff = pOnOff;
	}
	
	public void Create( float pWidth, float pHeight )
	{
		// Calc runs before mLabel exists, so its null check skips the label.
		Calc(true);
		mLabel = new RxGUILabel(this, TAlignment.TOPLEFT, 0, 0, pWidth, pHeight, string.Empty );
		mLabel.SetAlignment(TextAnchor.MiddleCenter);
		mLabel.mLabelColor = mStdButtonTextColor;
	}
	
	public override void SetSize( float pWidth, float pHeight)
	{
		// The sizes are stored on the toggle and its label without recalculating anything here.
		mWidth = pWidth;
		mHeight = pHeight;
		if( mLabel != null )
		{
			mLabel.mWidth = pWidth;
			mLabel.mHeight = pHeight;
		}
	}
	
	public void SetLabel( Color pColor, string pStr )
	{
		mLabel.SetLabel( pColor, pStr );
	}
	public bool IsClicked( )
	{
		return mIsClickedFlag;
	}
	public override void Reset() 
	{
		mIsClickedFlag = false;
	}
	
	public override void Calc( bool pIgnoreParentFlag ) 
	{
		base.Calc(true);
		if( mLabel != null )
		{
			mLabel.Calc(true);
		}
	}
	
	public void ResetTextureInfo()
	{
		SetBackground(TControlState.NORMAL, mOldNormalTexture);
		SetBackground(TControlState.ONNORMAL, mOldSelectedTexture);
	}
	
	public void SetTextureInfo()
	{
		// The current backgrounds are saved so ResetTextureInfo can restore them after drawing. A
		// name that RxAssets does not resolve leaves that state's background as it was.
		mOldNormalTexture = GetBackground(TControlState.NORMAL);
		mOldSelectedTexture = GetBackground(TControlState.ONNORMAL);
		
		Texture2D t = (Texture2D)RxAssets.GetTexture(mTextureNameStr);
		if( t != null )
			SetBackground(TControlState.NORMAL, t);

		t = (Texture2D)RxAssets.GetTexture(mSelectedTextureNameStr);
		if( t != null )
			SetBackground(TControlState.ONNORMAL, t);
	}
	
	public override bool Draw()
	{
		if( !mVisible )
		{
			return false;
		}
		
		bool b;
		// With an empty texture name, the style is used as it is.
		if( mTextureNameStr != string.Empty )
		{
			SetTextureInfo();
			b = GUI.Toggle( mRect, mOnOff, string.Empty, mStyle );
			ResetTextureInfo();
		}else
		{
			b = GUI.Toggle( mRect, mOnOff, string.Empty, mStyle );
		}
		
		mLabel.Draw();
		
		// The flag stays set until Reset clears it.
		if(mOnOff != b)
		{
			mIsClickedFlag = true;
			mOnOff = b;
		}
		
		// The handler fires on every Draw while the toggle is on, not only on the frame it was
		// switched on.
		if( b == true)
		{
			if( mHCCB != null )
			{
				mHCCB.Invoke(this);
			}
		}
		
		
		return b;
	}
}
