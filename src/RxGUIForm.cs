/*
 * Window control: a container whose constructors only choose a style and a parent. When just a
 * rectangle is given, it defaults to the window style, no parent and TOPLEFT alignment. All
 * layout, background and drawing come from RxGUIControlContainer.
 */
using UnityEngine;

public class RxGUIForm : RxGUIControlContainer { // 画面に表示されるウインドウを定義します。
    public RxGUIForm( GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : base( pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIForm( GUIStyle pStyle, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( pStyle, null, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIForm( RxMenuGUIStyle pStyle, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), null, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    public RxGUIForm( RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( pStyle ), pParent, pAlignment, pX, pY, pWidth, pHeight ) {
    }

    public RxGUIForm( TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( RxMenuGUIStyle.window ), null, pAlignment, pX, pY, pWidth, pHeight ) {
    }
    /// <summary>
    /// Unlike RxGUIBox's four-number constructor, which uses NONE, this one anchors TOPLEFT.
    /// </summary>
    public RxGUIForm( float pX, float pY, float pWidth, float pHeight ) : this( RxGUITools.GetStyleCopy( RxMenuGUIStyle.window ), null, TAlignment.TOPLEFT, pX, pY, pWidth, pHeight ) {
    }
}
