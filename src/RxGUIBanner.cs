/*
 * A banner control made of two children that fill it: a background image named by the texture name
 * given to a constructor, and a label with centered text in the standard button colour. Every
 * constructor stores the name and then calls Create, which builds both children. An optional title
 * image, once set, is drawn instead of the label. Calc passes recalculation down to whichever
 * children exist.
 */
using UnityEngine;

public class RxGUIBanner : RxGUIControl
{
	public string mTextureNameStr = string.Empty;
	public string mExtensionStr = string.Empty;
	
	public Texture mTexture;
	public RxGUILabel mLabel;
	public Color mColor = Color.white;
	public RxGUImage mBackground;
	public RxGUImage mTitle;
	
	public bool mRepeatButtonType = false;
	public bool mIsClickedFlag = false;
	
	public RxGUIBanner(string pNameStr, float pX, float pY, float pWidth, float pHeight)
		: base( RxMenuGUIStyle.button, RxGUIControl.TAlignment.NONE, pX, pY, pWidth, pHeight )
	{
		mTextureNameStr = pNameStr;
		Create( pWidth, pHeight );
	}
	
	public RxGUIBanner (RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr ) 
		: base( RxMenuGUIStyle.button, pParent, pAlignment, pX, pY, pWidth, pHeight )
	{
		mTextureNameStr = pNameStr;
		Create( pWidth, pHeight );
	}

	public RxGUIBanner (RxGUIForm pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr ) 
		: base( RxMenuGUIStyle.button, pParent, pAlignment, pX, pY, pWidth, pHeight )
	{
		mTextureNameStr = pNameStr;
		Create( pWidth, pHeight );
	}
	
	public void Create( float pWidth, float pHeight)
	{
		// Calc runs before the label and background exist, so its null checks skip them and only
		// the base layout is computed here.
		Calc( true );
		mLabel = new RxGUILabel( this, TAlignment.TOPLEFT, 0, 0, pWidth, pHeight, string.Empty );
		mLabel.SetAlignment( TextAnchor.MiddleCenter );
		mLabel.mLabelColor = mStdButtonTextColor;
		
		// mExtensionStr is still empty at this point, because no constructor sets it before
		// Create.
		mBackground = new RxGUImage( this, TAlignment.TOPLEFT, 0, 0, pWidth, pHeight, mTextureNameStr, mExtensionStr );
	}
	
	public void SetLabel( Color pColor, string pStr )
	{
		mLabel.SetLabel( pColor, pStr );
	}
	
	public void SetTitleImage( TAlignment pAlignment, float pWidth, float pHeight, string pNameStr )
	{
		// The offsets are minus half the given size, e.g. (-50, -20) for a 100 by 40 title.
		mTitle= new RxGUImage( this, pAlignment, -pWidth/2, -pHeight/2, pWidth, pHeight, pNameStr );
	}
	
	public override void Calc( bool pIgnoreParentFlag )
	{
		base.Calc(pIgnoreParentFlag);
		if( mLabel != null )
		{
			mLabel.Calc( true );
		}
		if( mBackground != null )
		{
			mBackground.Calc( true );
		}
		if( mTitle != null )
		{
			mTitle.Calc( true );
		}
	}

	public override bool Draw()
	{
		if( !mVisible )
		{
			return false;
		}
		// Returns false on every path. When a title is set, it replaces the label, so only one of
		// the two is shown on top of the background.
		mBackground.Draw();
		if( mTitle != null )
		{
			mTitle.Draw();
		}else
		{
			mLabel.Draw();
		}
		return false;
	}
	
}
