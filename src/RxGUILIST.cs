/*
 * Provides two scrollable lists built on RxGUIControlContainer. Both draw their children inside
 * GUI.BeginScrollView and pass any child whose Draw returns true to a HandleCallBack delegate.
 * RxGUIListBox stacks children vertically, sizes its scroll content as the widest child by the
 * summed heights, can show a title above the list, and scrolls with touch movement read during
 * Draw. RxGUIListBoxCustom arranges children in a grid during Calc and scrolls in Update, keeping
 * momentum after release. Calc must run before Update, since the scroll speed is scaled by
 * mTouchRect, which Calc sets.
 */
using UnityEngine;

#region RxGUIListBox
public class RxGUIListBox : RxGUIControlContainer { // リスト形式のメニューをウインドウ上に表示します。
    /// <summary>
    /// Receives the child whose Draw returned true.
    /// </summary>
    public delegate void HandleCallBack( RxGUIControl pControl );


    /// <summary>
    /// Scroll content rectangle built by Calc: the widest child's width by the summed heights.
    /// </summary>
    protected     Rect                      mListRect;
    protected   RxGUILabel                  mTitleLabel                         = null;
    public HandleCallBack                   mHCCB;
    protected Vector2                       mScrollPosition                     = Vector2.zero;

    public RxGUIListBox( float pX, float pY, float pWidth, float pHeight,                                          HandleCallBack pCallback ) : 
        base( RxMenuGUIStyle.box, TAlignment.NONE, pX, pY, pWidth, pHeight ) {
        // A vertical scrollbar is requested in every constructor.
        this.mScrollbarVerticalFlag = true;
        this.mHCCB = pCallback;
    }

    public RxGUIListBox( TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight,                   HandleCallBack pCallback ) : 
        base( RxMenuGUIStyle.box, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mScrollbarVerticalFlag = true;
        this.mHCCB = pCallback;
    }

    public RxGUIListBox( RxMenuGUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight,    HandleCallBack pCallback ) : 
        base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mScrollbarVerticalFlag = true;
        this.mHCCB = pCallback;
    }

    /// <summary>
    /// Delegates to the constructor above, which already sets both fields.
    /// </summary>
    public RxGUIListBox( RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight,                 HandleCallBack pCallback ) : 
        this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight, pCallback ) {
        this.mScrollbarVerticalFlag = true;
        this.mHCCB = pCallback;
    }
    
    public RxGUIListBox( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight,    HandleCallBack pCallback ) :
        base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mScrollbarVerticalFlag = true;
        this.mHCCB = pCallback;
    }

    public RxGUIListBox( RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight,              HandleCallBack pCallback ) : 
        this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight, pCallback ) {
    }

    public void SetTitle( string pTitleStr ) {
        if( mTitleLabel == null ) {
            // Parented to the background box, 10 units from its top and 40 high, centred across
            // the full width; it is created only once, so later calls keep the first title.
            mTitleLabel = new RxGUILabel( mBkg, TAlignment.TOPLEFT, 0, 10, mRect.width, 40, pTitleStr );
            mTitleLabel.SetAlignment( TextAnchor.MiddleCenter );
            mTitleLabel.SetStyle( RxMenuGUIStyle.RxLabelL );
            
        }
    }

    //１行のバーの長さを求める。
    public float GetBarWidth() {
        // With width 300 and 8-unit left and right borders, a bar is 284 wide.
        return( mRect.width - mStyle.border.right - mStyle.border.left );
    }

    public override void Calc( bool pFlag ) {
        base.Calc( true );
        
        if( mTitleLabel != null ) {
            mTitleLabel.Calc( true );
            // Title height plus a 1-unit gap is taken off the top of mVisibleRect, so a 40-high
            // title moves the visible area down by 41.
            float   tH              = mTitleLabel.mRect.height + 1;

            mVisibleRect    = new Rect( mVisibleRect.x, mVisibleRect.y + tH, mVisibleRect.width, mVisibleRect.height - tH );
        }
        
        float   width       = 0;
        float   height      = 0;
        foreach( RxGUIControl   control in mControls ) {
            if( control == null ) continue;
            // Children are treated as a vertical stack: width is the maximum, height is the sum.
            width   = Mathf.Max( width, control.mWidth );
            height  += control.mHeight;
        }

        mListRect = new Rect( 0, 0, width, height );
    }

    public override bool Draw() {
        base.Draw();
        // Each touch that moved this frame shifts the scroll offset by its vertical delta before
        // the scroll view reads it.
        foreach( Touch touch in Input.touches ) {
            if( touch.phase == TouchPhase.Moved ) {
                mScrollPosition.y += touch.deltaPosition.y;
            }
        }
        // GUI.BeginScrollView returns the offset after user input, so it is stored back; children
        // then draw in mListRect coordinates.
        mScrollPosition         = GUI.BeginScrollView( mRect, mScrollPosition, mListRect, false, mScrollbarVerticalFlag );        
        {
            foreach( RxGUIControl   control in mControls ) {
                if( control.Draw() == true ) {
                    // A true result from Draw is treated as a selection and passed to the callback
                    // if one is set.
                    if( mHCCB != null )mHCCB( control );
                }
            }
            GUI.EndScrollView();
        }

        if( mTitleLabel != null ) {
            // Drawn after the scroll view closes, so it uses the outer coordinates and is not
            // clipped by the view.
            mTitleLabel.Draw();
        }

        return( false );
    }
}
#endregion

#region RxGUIListBoxCustom
/// <summary>
/// Grid list laid out in mColumns columns, with touch scrolling that keeps moving and slows down
/// after release.
/// </summary>
public class RxGUIListBoxCustom : RxGUIControlContainer { // リスト形式のメニューをウインドウ上に表示します。
    
    public delegate void HandleCallBack( RxGUIControl pControl );

    protected   Rect                     mListRect;
    public      HandleCallBack                  mHCCB;
    /// <summary>
    /// True only in frames where Update saw a touch move; Draw reads it to hold back the callback.
    /// </summary>
    bool                                        mScrolling                  = false;
    Vector2                                     mScrollPosition             = Vector2.zero;
    /// <summary>
    /// Width kept free for the scrollbar, both in the item width and in the content width.
    /// </summary>
    protected   float                           mScrollBarWidth             = 24f;
    /// <summary>
    /// Fraction from 0 to 1 of the touch area moved in the last drag frame; it decays to 0 after
    /// release to give momentum.
    /// </summary>
    float                                       mScrollSpeed                = 0f;
    /// <summary>
    /// Last vertical drag delta, reused as the direction and size of the coasting steps.
    /// </summary>
    float                                       mLastDelta                  = 0;
    /// <summary>
    /// Number of grid columns; it is used as an integer divisor, so it must be at least 1.
    /// </summary>
    int                                         mColumns                    = 1;

    public RxGUIListBoxCustom( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback, int pColumns ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mColumns                   = pColumns;
        this.mHCCB                      = pCallback;
        this.mScrollbarVerticalFlag     = false;
        // The container does not draw the background; Draw paints the style box itself.
        this.mDrawBkgFlag               = false;
    }

    public RxGUIListBoxCustom( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback ) : this( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight, pCallback, 1 )  {
    }

    public RxGUIListBoxCustom( RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback, int pColumns ) : this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight, pCallback, pColumns ) {
    }

    public RxGUIListBoxCustom( RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, HandleCallBack pCallback ) : this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight, pCallback, 1 ) {
    }

    public float GetItemRecommendedWidth(){
        // With mWidth 424, padding of 10 on both sides and 2 columns: (424 - 20 - 24) / 2 = 190.
        return (mWidth - (mStyle.padding.left + mStyle.padding.right) - mScrollBarWidth ) / mColumns;

    }

    public override void Calc( bool pFlag ) {
        base.Calc( true );
        if (mControls == null)
            return;
        
        float   width       = 0;
        float   height      = 0;
        Debug.LogWarning("Control.Calc ");
        int index=0;
        for(int _i=0; _i<mControls.Count ; _i++)
        {
            // The background box is recalculated in place and takes no grid cell, so index counts
            // only items.
            if(mControls[_i] != null && mControls[_i] == mBkg)
            {
                mBkg.Calc(true);
            }
            else
            {
                RxGUIControl control = mControls[_i];
                // Row is index/mColumns and column is index%mColumns; with 3 columns item 4 goes
                // to row 1, column 1.
                int _h= index/mColumns;
                int _w= (index%mColumns);
                if( control != null){
                    // Content cells use the largest item size seen.
                    width   = Mathf.Max( width, control.mWidth );
                    height  = Mathf.Max( height, control.mHeight);
                    
                    // y is the row times this item's height and x is the column times its width,
                    // so items of equal size line up in the grid.
                    float w = _h * control.mHeight;
                    float h = _w * control.mWidth;


                    control.SetPosition(h, w);
                }
                index ++;

            }

        }

        // A partly filled last row counts as a row, e.g. 5 items in 2 columns give height 3*h.
        mListRect       = new Rect( 0, 0, mColumns * width, ((index + mColumns - 1)/mColumns) * height );
        // The touch area is the padded top-left region, one recommended item width wide and the
        // padded height tall; Update scales drag speed by its height.
        mTouchRect      = new Rect( mRect.xMin + mStyle.padding.left, mRect.yMin + mStyle.padding.top, GetItemRecommendedWidth(), mRect.height-(mStyle.padding.top + mStyle.padding.bottom) );
        Debug.LogWarning("mListRect= "+mListRect+",mRect:"+mRect+"TouchRect "+mTouchRect);
    }

    public override void Update( float pTime ) {
        
        // Reset on each call; set again only when a touch moves.
        mScrolling                  = false;
        if( IsTouched() ) {
            Vector3 delta = GetTouchedDelta();
            // Only vertical movement scrolls.
            delta.x = delta.z = 0;
            if( delta.magnitude > 0 ) {
                
                float s             = mScrollSpeed;
                // Speed is the drag as a fraction of the touch area, blended 60% toward the new
                // value: a delta of 50 on a height of 500 gives 0.1, and from a previous 0 the
                // step uses 0.06, so the offset moves 3.
                mScrollSpeed        = Mathf.Clamp( Mathf.Abs( delta.y / mTouchRect.height ), 0f, 1f );
                mScrollPosition.y   += delta.y * Mathf.Lerp( s, mScrollSpeed, 0.6f );
                mLastDelta          = delta.y;
                mScrolling          = true;
            }
        }
        
        if( mScrolling == false && mScrollSpeed > 0f ) {
            // After release the speed loses 15% of itself per call: 0.1 becomes 0.085, and with a
            // last delta of 50 the offset moves 4.25; below 0.0001 it stops and the delta is
            // cleared.
            mScrollSpeed            = Mathf.Lerp( mScrollSpeed, 0f, 0.15f );
            if( mScrollSpeed < 0.0001f ) {
                mScrollSpeed        = 0f;
                mLastDelta          = 0;
            }
            else {
                mScrollPosition.y   += mLastDelta * mScrollSpeed;
            }
        }
        // Children are updated after scrolling, and only while the list is visible.
        base.Update( pTime );
    }

    public override bool Draw() {
        GUI.Box( mRect, string.Empty, mStyle );
        // Padded inner area used as the scroll viewport.
        Rect    baseRect            = new Rect( mRect.xMin + mStyle.padding.left, mRect.yMin + mStyle.padding.top, mRect.width - (mStyle.padding.left + mStyle.padding.right), mRect.height - (mStyle.padding.top + mStyle.padding.bottom) );
        // The content width is capped to the padded area minus the scrollbar width; its height is
        // at least that, so a taller list turns the vertical scrollbar on.
        mListRect.width             = mListRect.width < baseRect.width - mScrollBarWidth ? mListRect.width : baseRect.width - mScrollBarWidth;
        mListRect.height            = mListRect.height > baseRect.height - mScrollBarWidth ? mListRect.height : baseRect.height - mScrollBarWidth;
        
        // The scrollbar is shown only when the content is taller than the viewport.
        mScrollbarVerticalFlag      = baseRect.height < mListRect.height;

        // The returned offset replaces the one Update computed, so scrollbar drags also take
        // effect.
        mScrollPosition             = GUI.BeginScrollView( baseRect, mScrollPosition, mListRect, false, mScrollbarVerticalFlag );
        {
            foreach( RxGUIControl   control in mControls ) {
                // The background entry is skipped; this list never draws it.
                if( control == mBkg ) continue;
                if( control.Draw() == true ) {
                    // A selection is ignored in frames where Update registered a drag, so a swipe
                    // over an item does not select it.
                    if( mHCCB != null && !mScrolling) {mHCCB( control );
                        
                    }
                }
            }
            GUI.EndScrollView();
        }
        return( false );
    }
}
#endregion
