/*
 * Lays out a single row of value labels from left to right, each keyed by its label text so that
 * its value can later be changed by name. The row draws no background, and each label is added as
 * a child, so placement and drawing go through the container logic.
 */
using System.Collections;
using UnityEngine;

public class RxGUIDataRow : RxGUIControlContainer {
    /// <summary>
    /// Maps label text to its RxGUIValueLabel; when a text is already present, Add does nothing.
    /// </summary>
    Hashtable mLabelTable = new Hashtable();
    /// <summary>
    /// Next free x offset; it grows by each width plus a 1-unit gap, so widths 80 and 120 place
    /// labels at x 0 and x 81 and move the next one to 202.
    /// </summary>
    float mLabelOffsetX = 0.0f;
    float mLabelOffsetY = 0.0f;

    public RxGUIDataRow( RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : base( RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
        this.mDrawBkgFlag = false;
    }

    public RxGUIValueLabel GetLabel( string pLabelStr ) {
        if( mLabelTable.ContainsKey( pLabelStr ) ) {
            return (RxGUIValueLabel)mLabelTable[ pLabelStr ];
        }
        return( null );
    }

    public void Add( string pLabelStr, string pValueStr, float pWidth ) {
        // The value text gets mStdSelectColor, and the row's mContentAlignment is used as the
        // anchor.
        Add( pLabelStr, pValueStr, RxGUIControl.mStdSelectColor, RxMenuGUIStyle.RxLabel, pWidth, this.mContentAlignment );
    }

    public void Add( string pLabelStr, string pValueStr, RxMenuGUIStyle pStyle, float pWidth ) {
        Add( pLabelStr, pValueStr, RxGUIControl.mStdSelectColor, pStyle, pWidth, this.mContentAlignment );
    }
    public void Add( string pLabelStr, string pValueStr, Color pColor, RxMenuGUIStyle pStyle, float pWidth, TextAnchor pAnchor ) {
        Add( pLabelStr, pValueStr, pColor, pStyle, pWidth, pAnchor, false );
    }
    public void Add( string pLabelStr, string pValueStr, Color pColor, RxMenuGUIStyle pStyle, float pWidth, TextAnchor pAnchor, bool pShadowFlag ) {
        if( !mLabelTable.ContainsKey( pLabelStr ) ) {
            // Uses NONE orientation, so only mValue exists and the label text is not shown; each
            // label takes the full row height.
            RxGUIValueLabel label = new RxGUIValueLabel( this, TAlignment.TOPLEFT, mLabelOffsetX, mLabelOffsetY, pWidth, mRect.height, TOrientation.NONE, pLabelStr, pValueStr );
            label.SetLabel(  RxGUIControl.mStdLabelColor, pLabelStr );
            label.SetValue( RxGUIControl.mStdValueColor, pValueStr );
            
            label.mValue.SetStyle( pStyle );
            label.mValue.SetAlignment( pAnchor );
            // Overrides the mStdValueColor set just above.
            label.mValue.mLabelColor    = pColor;
            label.mValue.mShadowFlag    = pShadowFlag;
            if( label.mLabel != null )label.mLabel.mShadowFlag = pShadowFlag;

            Add( label );
            mLabelTable[ pLabelStr ] = label;
            mLabelOffsetX += pWidth + 1;
        }
    }
    
    public void SetValue( string pLabelStr, Color pColor, string pValueStr ) {
        RxGUIValueLabel    label = GetLabel( pLabelStr );
        if( label != null ) {
            label.SetValue( pColor, pValueStr );
        }
    }
    
    /// <summary>
    /// Unknown label text is ignored.
    /// </summary>
    public void SetValue( string pLabelStr, string pValueStr ) {
        RxGUIValueLabel    label = GetLabel( pLabelStr );
        if( label != null ) {
            label.SetValue( pValueStr );
        }
    }

    public override void Calc( bool pFlag ) {
        // The container Calc shown does not read its flag, so the children are still laid out.
        base.Calc( false );
    }
}
