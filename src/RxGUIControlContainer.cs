/*
 * Holds child controls in mControls and draws a background box behind them. It keeps two
 * rectangles for scrolling: mVisibleRect, the own rectangle inset by the style border, and
 * mViewRect, grown to cover the children. Adding a control sets its parent, appends it and
 * recalculates it; moving or resizing the container reruns Calc, which recalculates the children
 * in list order before the rectangles are updated. The background box is built with this container
 * as its parent, and Clear and Draw treat it as an entry of mControls, keeping it or gating it
 * with mDrawBkgFlag.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxGUIControlContainer : RxGUIControl {
    /// <summary>
    /// Background box sized to the full container; SetSize, SetBkg and ShowBkg act on it.
    /// </summary>
    public RxGUIBox mBkg                                        = null;
    public Rect     mViewRect                                   ;
    public Rect     mVisibleRect                                ;
    /// <summary>
    /// Draw walks this list in order, so later entries are painted over earlier ones.
    /// </summary>
    public List<RxGUIControl> mControls                         = new List<RxGUIControl>();
    /// <summary>
    /// When set, Calc takes 20 units off mViewRect.width to leave room for a vertical scrollbar.
    /// </summary>
    public bool     mScrollbarVerticalFlag                      = false;
    public bool     mScrollbarHorizontalFlag                    = false;
    public bool     mDrawBkgFlag                                = true;
    public string   mAssetsBkgTextureNameStr                    = string.Empty;

    public RxGUIControlContainer( GUIStyle pStyle, RxGUIControl pParent,    TAlignment pAlignment,  float pX, float pY, float pWidth, float pHeight ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        // The background is placed TOPLEFT at 0,0 with the container's own width and height.
        this.mBkg = new RxGUIBox( pStyle, this, RxGUIControl.TAlignment.TOPLEFT, 0, 0, pWidth, pHeight );
    }
    public RxGUIControlContainer( GUIStyle pStyle, RxGUIControlContainer pParent,    TAlignment pAlignment,  float pX, float pY, float pWidth, float pHeight ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mBkg = new RxGUIBox( pStyle, this, RxGUIControl.TAlignment.TOPLEFT, 0, 0, pWidth, pHeight );
    }
    public RxGUIControlContainer( RxMenuGUIStyle pStyle, RxGUIControl pParent,    TAlignment pAlignment,  float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), pParent,    pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIControlContainer( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent,    TAlignment pAlignment,  float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), pParent,    pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIControlContainer( RxMenuGUIStyle pStyle,                          TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), null,       pAlignment,           pX, pY, pWidth, pHeight ) {
    }
    public RxGUIControlContainer( RxMenuGUIStyle pStyle,                          float pX, float pY, float pWidth, float pHeight ) : this( pStyle, TAlignment.NONE, pX, pY, pWidth, pHeight ) {
    }

    public override void SetPosition( float pX, float pY ) {
        base.SetPosition( pX, pY );
        // Stores the new position as the anchor offsets too, before Calc lays the children out
        // again relative to it.
        mAnchorRelativeX    = pX;
        mAnchorRelativeY    = pY;
        Calc( true );
    }

    public override void SetSize( float pWidth, float pHeight ) {
        base.SetSize( pWidth, pHeight );
        // Keeps the background the same size as the container.
        this.mBkg.SetSize( pWidth, pHeight );
        Calc( true );
    }

    public void SetBkg( string pAssetsTextureNameStr ) {
        mAssetsBkgTextureNameStr = pAssetsTextureNameStr;
        // Clears any earlier background before setting the texture for the NORMAL state, which is
        // looked up by name through RxAssets.
        mBkg.ClearBackground();
        mBkg.SetBackground( RxGUIControl.TControlState.NORMAL,   (Texture2D)RxAssets.GetTexture( mAssetsBkgTextureNameStr ) );
    }

    public void ShowBkg( bool pFlag ) {
        mDrawBkgFlag        = pFlag;
        // Sets both the flag read by Draw and the box's own visibility.
        mBkg.mVisible       = pFlag;
    }

    public RxGUIControl GetControl() {
        return this.mBkg;
    }

    public virtual void Clear() {
        // Walks from the last index down to index 1, so each RemoveAt shifts only entries already
        // visited; the background box is kept.
        for( int i = (this.mControls.Count - 1); i > 0; --i ) {
            if( this.mControls[ i ] == this.mBkg ) continue;
            this.mControls.RemoveAt( i );
        }
    }

    public bool IsChild( RxGUIControl pControl ) {
        foreach( RxGUIControl control in this.mControls ) {
            if( control == pControl ) {
                return( true );
            }
        }
        return( false );
    }

    public void Add( RxGUIControl pControl ) {
        // The parent is set before Calc so the child's rectangle is computed against this
        // container.
        pControl.SetParent( this );
        this.mControls.Add( pControl );
        
        pControl.Calc( true );
    }

    public void Remove( RxGUIControl pControl ) {
        // Detaches the child before dropping it from the list; a control that is not in the list
        // is still unparented.
        pControl.SetParent( null );
        this.mControls.Remove( pControl );
    }

    public override void Calc( bool pFlag ) {
        // Own rectangle first, since children are positioned from it.
        base.Calc( true );
        
        foreach( RxGUIControl control in this.mControls ) {
            control.Calc( true );
            // Grows mViewRect to enclose each child's rectangle; this loop only widens it.
            if( mViewRect.x > control.mRect.x )mViewRect.x = control.mRect.x;
            if( mViewRect.y > control.mRect.y )mViewRect.y = control.mRect.y;
            if( mViewRect.width < (control.mRect.x + control.mRect.width ))mViewRect.width = control.mRect.x + control.mRect.width;
            if( mViewRect.height < (control.mRect.y + control.mRect.height ))mViewRect.height = control.mRect.y + control.mRect.height;
        }
        // Inset by the style border: mRect (0,0,300,200) with an 8-unit border on every side gives
        // (8,8,284,184).
        mVisibleRect = new Rect( mRect.x + mStyle.border.left, mRect.y + mStyle.border.top, mRect.width - mStyle.border.right - mStyle.border.left, mRect.height - mStyle.border.top - mStyle.border.bottom );
        // The view is never smaller than the visible area.
        if( mViewRect.width < mVisibleRect.width ) mViewRect.width = mVisibleRect.width;
        if( mViewRect.height < mVisibleRect.height ) mViewRect.height = mVisibleRect.height;

        mViewRect.width -= mScrollbarVerticalFlag ? 20 : 0;

    }

    public override void Update( float pTime ) {
        // A hidden container does not update its children; null entries are skipped.
        if( this.mVisible == true ) {
            foreach( RxGUIControl control in this.mControls ) {
                if( control != null ) control.Update( pTime );
            }
        }
    }

    public override bool Draw() {
        if( this.mVisible == false ) return( false );
        foreach( RxGUIControl control in this.mControls ) {
            // The background entry is drawn only while mDrawBkgFlag is set; every other entry is
            // drawn unconditionally.
            if( control == this.mBkg ) {
                if( mDrawBkgFlag )  this.mBkg.Draw();
            }
            else {
                control.Draw();
            }
        }
        return( false );
    }
}
