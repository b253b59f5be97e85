/*
 * Defines two leaf controls drawn with Unity's immediate-mode GUI. The first is a plain box that
 * paints its style and an optional caption over its rectangle. The second is a caption/value pair
 * built from two child labels. Both chain their constructors down to the RxGUIControl base,
 * turning an RxMenuGUIStyle into a GUIStyle through RxGUITools.GetStyleCopy and falling back to
 * the box style, or the label style, and no parent. The value pair lays out its children once in
 * Create, right after the base constructor has set mRect, and then forwards Calc and Draw to them.
 */
using UnityEngine;

#region RxGUIBox
public class RxGUIBox : RxGUIControl {
    /// <summary>
    /// Caption passed to GUI.Box on every Draw; it is empty by default, so the box shows only its
    /// style.
    /// </summary>
    public string   mLabelStr                   = string.Empty;

    public RxGUIBox( GUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    /// <summary>
    /// Converts the menu style to a GUIStyle through RxGUITools.GetStyleCopy before reaching the
    /// GUIStyle constructor; the overloads below fill in the box style and a null parent as
    /// defaults.
    /// </summary>
    public RxGUIBox( RxMenuGUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIBox( RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    
    public RxGUIBox( TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxMenuGUIStyle.box, null, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIBox( float pX, float pY, float pWidth, float pHeight ) : this( RxMenuGUIStyle.box, null, TAlignment.NONE, pX, pY, pWidth, pHeight ) {
    }


    /// <summary>
    /// Same chain as above for a parent that is an RxGUIControlContainer, so a call with a
    /// container picks this base overload rather than the RxGUIControl one.
    /// </summary>
    public RxGUIBox( GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIBox( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIBox( RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public override bool Draw() {
        // Returns false, so a list holding a box never passes it to its selection callback.
        GUI.Box( mRect, mLabelStr, mStyle );
        return( false );
    }
}
#endregion

#region RxGUIValueLabel
public class RxGUIValueLabel : RxGUIControl {
    
    /// <summary>
    /// Caption label; it stays null when Create gets TOrientation.NONE, which is why SetLabel, Calc
    /// and Draw test it before use.
    /// </summary>
    public RxGUILabel   mLabel;
    /// <summary>
    /// Value label; every branch of Create assigns it, so SetValue and Draw use it without a null
    /// test.
    /// </summary>
    public RxGUILabel   mValue;

    /// <summary>
    /// Has no parent and uses NONE orientation, so only the value label is made, with empty text.
    /// </summary>
    public RxGUIValueLabel( float pX, float pY, float pWidth, float pHeight, TOrientation pOrientation )  : 
        base( RxMenuGUIStyle.label, TAlignment.NONE, pX, pY, pWidth, pHeight ) {
        Create( pOrientation, string.Empty, string.Empty );
    }

    public RxGUIValueLabel( RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, TOrientation pOrientation, string pLabelStr, string pValueStr )  : 
        base( RxMenuGUIStyle.label, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        Create( pOrientation, pLabelStr, pValueStr );
    }
    public RxGUIValueLabel( RxGUIForm pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, TOrientation pOrientation, string pLabelStr, string pValueStr )  : 
        base( RxMenuGUIStyle.label, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        Create( pOrientation, pLabelStr, pValueStr );
    }
    
    
    /// <summary>
    /// Relies on mRect already being set by the base constructor, since child sizes are cut from
    /// its width and height.
    /// </summary>
    public void Create( TOrientation pOrientation, string pLabelStr, string pValueStr ) {
        if( pOrientation == TOrientation.NONE ) {
            // NONE: one value label fills the whole rectangle and there is no caption.
            mValue              = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, 0, 0, mRect.width, mRect.height, pValueStr );
            mValue.SetAlignment( TextAnchor.MiddleLeft );
            mValue.mLabelColor  = RxGUIControl.mStdValueColor;
        }
        else if( pOrientation == TOrientation.VERTICAL ) {
            // VERTICAL: caption on the top half, value below; with height 40 the caption gets y 0,
            // height 20 and the value gets y 20, height 20.
            mLabel              = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, 0, 0, mRect.width, mRect.height / 2, pLabelStr );
            mLabel.SetAlignment( TextAnchor.MiddleLeft );
            mLabel.mLabelColor  = RxGUIControl.mStdLabelColor;
            
            mValue              = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, 0, mRect.height / 2, mRect.width, mRect.height / 2, pValueStr );
            mValue.SetAlignment( TextAnchor.MiddleLeft );
            mValue.mLabelColor  = RxGUIControl.mStdValueColor;
        }
        else {
            // Any other orientation splits the width side by side: with width 200 the caption
            // starts at x 0 and the value at x 100, each 100 wide.
            mLabel              = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, 0, 0, mRect.width / 2, pLabelStr );
            mLabel.SetAlignment( TextAnchor.MiddleLeft );
            mLabel.mLabelColor  = RxGUIControl.mStdLabelColor;
            
            mValue              = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, mRect.width / 2, 0, mRect.width / 2, pValueStr );
            mValue.SetAlignment( TextAnchor.MiddleLeft );
            mValue.mLabelColor  = RxGUIControl.mStdValueColor;
        }
    }

    public void SetLabel( Color pColor, string pStr ) {
        // Does nothing for the NONE layout, where no caption exists.
        if( mLabel != null ) {
            mLabel.SetLabel( pColor, pStr );    
        }
    }

    public void SetValue( Color pColor, string pStr ) {
        mValue.SetLabel( pColor, pStr );
    }

    public void SetValue( string pStr ) {
        mValue.SetLabel( pStr );
    }

    public override void Calc( bool pFlag ) {
        // Recomputes this rectangle first so the children, placed TOPLEFT at offsets inside it,
        // are recalculated against the new position.
        base.Calc( true );
        if( mLabel != null ) {
            mLabel.Calc( true );
        }
        if( mValue != null ) {
            mValue.Calc( true );
        }
    }

    public override bool Draw() {
        // Always returns false, hidden or not, so the pair never reports a selection.
        if( this.mVisible == false ) return( false );
        if( mLabel != null ) {
            mLabel.Draw();
        }
        mValue.Draw();
        return( false );
    }
}
#endregion
