/*
 * Defines the items an RxMenuBar lays out and draws: a base item holding its parent bar, name and
 * rectangle, two kinds of tab button, and a title. The bar sets every item's rectangle through
 * SetRect in Recalc and then calls OnGUI on each GUI pass. Both tab types discard the rectangle
 * OnGUI receives and draw in the one SetRect stored, while the title draws in the rectangle passed
 * to it. A tab click runs the tab's callback and then asks the parent bar to make that tab active.
 */
using UnityEngine;



public class RxMenuBarItem
{
    protected RxMenuBar mParent;
    protected Rect mRect;
    protected string mName;

    public RxMenuBarItem( RxMenuBar pParent, string pName, Rect pRect)
    {
        mName = pName;
        mParent = pParent;
        mRect = new Rect(pRect.xMin, pRect.yMin, pRect.width, pRect.height);
    }

    public string Name
    {
        get { return mName; }
    }

    /// <summary>
    /// Returns the stored rectangle, which the parent's Recalc overwrites with an equal slice of
    /// the bar.
    /// </summary>
    public Rect Size
    {
        get { return mRect; }
    }

    public virtual void OnGUI(Rect pRect)
    {
        
    }

    public void SetRect( Rect pRect)
    {
        mRect = pRect;
    }
}

public class RxMenuBarButtonTab2 : RxMenuBarItem
{
    public float mWidth;
    public float mHeight;
    public Texture mTexture;
    public bool mActive = false;
    public string mTitleStr = string.Empty;
    /// <summary>
    /// Fractions indexed by the alignment value, used in OnGUI as f × (slot size − content size): 0
    /// keeps content at the near edge, 0.5 centres it and 1 pushes it to the far edge, so a 40-wide
    /// image in a 100-wide slot at 0.5 starts 30 in.
    /// </summary>
    protected float[] mRelativeX = new float[]  { 0, 0,  0.5f,   1,    0,  0.5f,  1, 0 ,   0.5f,  1 };
    protected float[] mRelativeY = new float[]  { 0, 0,   0,     0,   0.5f, 0.5f, 0.5f, 1,  1,   1  };
    public RxGUIControl.TAlignment mAlignment = RxGUIControl.TAlignment.MIDMID;
    public RxMenuBarButtonTab2(RxMenuBar pParent, string pName) : base(pParent, pName, new Rect(0, 0, 0, 0))
    {

    }

    private RxGUICtrlButton.HandleClickCallBack mHCCB;

    public string Text
    {
        get { return mTitleStr; }
    }


    public void Init(RxMenuBar pParent, string pTextStr, Texture pTexture,Texture pActiveTexture, float pWidth, float pHeight, RxGUICtrlButton.HandleClickCallBack pHCCB)
    {
        mWidth = pWidth;
        mHeight = pHeight;
        mTitleStr = pTextStr;
        mTexture = pTexture;
        mParent = pParent;
        mHCCB = pHCCB;
        mAlignment = RxGUIControl.TAlignment.MIDMID;
    }

    public override void OnGUI( Rect pRect)
    {
        pRect = mRect;
        bool tIgnoreTexture = false;
        GUIStyle tBackStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButtonBkg);
        // An active tab draws the style's active background, and the flag set here also stops a
        // click from running the callback again.
        if (mActive)
        {
            tBackStyle.normal.background = tBackStyle.active.background;
            tIgnoreTexture = true;
        }

        RxGUIControl.TAlignment tHoverAlign = RxGUIControl.TAlignment.MIDRIGHT;

        // The text and the click area reach 10 pixels to the left of the slot.
        Rect tR2 = new Rect(pRect.xMin - 10, pRect.yMin, pRect.width + 10, pRect.height);
        if (tBackStyle.hover.background != null)
        {

            // The hover background is placed with the MIDRIGHT fractions, whatever mAlignment
            // holds.
            float tX = (mRelativeX[(int)tHoverAlign] * pRect.width - mRelativeX[(int)tHoverAlign] * tBackStyle.hover.background.width);
            float tY = (mRelativeY[(int)tHoverAlign] * pRect.height - mRelativeY[(int)tHoverAlign] * tBackStyle.hover.background.height);
            Rect tZoomRect = new Rect(pRect.xMin + tX,
                                      pRect.yMin + tY,
                                      tBackStyle.hover.background.width,
                                      tBackStyle.hover.background.height);

            GUI.DrawTexture(tZoomRect, tBackStyle.hover.background);
        }

        RxWindow.DrawShadedString(tBackStyle.normal.textColor, tR2, mTitleStr, tBackStyle);
        if (mHCCB != null)
        {
            // No button is drawn without a callback, so such a tab shows only text and image.
            if ( FendaRoGUI.enabled &&  GUI.Button(tR2, string.Empty, tBackStyle))
            {
                if (!tIgnoreTexture)
                {
                    mHCCB(null);
                    mParent.SetActive(this);
                }
            }
        }

        if (mTexture != null)
        {
            // The tab image uses mWidth and mHeight from Init and is placed by mAlignment, which
            // Init sets to MIDMID.
            float tNewX = (mRelativeX[( int)mAlignment] * pRect.width - mRelativeX[( int)mAlignment] * mWidth);
            float tNewY = (mRelativeY[( int)mAlignment] * pRect.height - mRelativeY[( int)mAlignment] * mHeight);
            tR2 = new Rect(pRect.xMin + tNewX,
                          pRect.yMin + tNewY, mWidth, mHeight);

            GUI.DrawTexture(tR2, mTexture); 
        }
    }
}

public class RxMenuBarButtonTab : RxMenuBarItem
{
    public float mWidth;
    public float mHeight;
    public Texture mTexture;
    public Texture mActiveTexture;
    public bool mActive = false;
    public string mTitleStr = string.Empty;

    public RxMenuBarButtonTab(RxMenuBar pParent, string pName, Rect pRect) : base(pParent, pName, pRect)
    {
    }

    private RxGUICtrlButton.HandleClickCallBack mHCCB;

    public string Text
    {
        get { return mTitleStr; }
    }


    public void Init(RxMenuBar pParent, string pTextStr, Texture pTexture, Texture pActiveTexture, float pWidth, float pHeight, RxGUICtrlButton.HandleClickCallBack pHCCB)
    {
        mWidth = pWidth;
        mHeight = pHeight;
        mTitleStr = pTextStr;
        mTexture = pTexture;
        mActiveTexture = pActiveTexture;
        mParent = pParent;
        mHCCB = pHCCB;
    }

    public override void OnGUI( Rect pRect)
    {
        pRect = mRect;
		
        Rect tR;
        bool tIgnoreTexture = false;
        GUIStyle tButtonStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButtonBkg);
        // The active look applies only when an active texture exists; then the pressed background
        // and the active texture are drawn.
        if (mActive && mActiveTexture!= null)
        {
            tButtonStyle.normal.background = tButtonStyle.active.background;
            tIgnoreTexture = true;
        }

        tButtonStyle.alignment = TextAnchor.LowerCenter;

        // Without a title the style background is removed, and the image, centred in the slot at
        // its Init size, serves as the whole button; a click here runs the callback even while the
        // tab is active.
        if (string.IsNullOrEmpty(mTitleStr))
        {
            tButtonStyle.normal.background = null;
            tR = new Rect(pRect.xMin + (pRect.width - mWidth) * 0.5f,
                          pRect.yMin + (pRect.height - mHeight) * 0.5f, mWidth, mHeight);
            GUI.DrawTexture(tR, !tIgnoreTexture ? mTexture : mActiveTexture);
            if (FendaRoGUI.enabled)
            {
                if (GUI.Button(tR, string.Empty, tButtonStyle))
                {
                    if (mHCCB != null)
                    {
                        mHCCB(null);
                    }
                }
            }
        }
        else 
        {
            // With a title the image is centred horizontally at the top of the slot, and the
            // bottom-aligned text and the click area use the whole slot.
            tR = new Rect(pRect.xMin + (pRect.width - mWidth) * 0.5f, pRect.yMin, mWidth, mHeight);
            GUI.DrawTexture(tR, !tIgnoreTexture ? mTexture : mActiveTexture);
            RxWindow.DrawShadedString(tButtonStyle.normal.textColor, pRect, mTitleStr, tButtonStyle);


            if (FendaRoGUI.enabled && GUI.Button(pRect, string.Empty, tButtonStyle))
            {
                // Clicks on an active tab do nothing here.
                if (!tIgnoreTexture && mHCCB != null)
                {
                    mHCCB(null);
                    mParent.SetActive(this);
                }
            }
        }

    }
}

public class RxMenuBarTitle : RxMenuBarItem
{
    public float mWidth;
    public string mTextStr = string.Empty;
    public string mSubTextStr = string.Empty;

    private GUIStyle mTextStyle;

    public RxMenuBarTitle( RxMenuBar pParent, string pName, Rect pRect) : base(pParent, pName, pRect)
    {
        
    }

    public void SetText(string pTextStr, string pSubTextStr, GUIStyle pTextStyle, GUIStyle pSubTextStyle)
    {
        mTextStr = pTextStr;
        mSubTextStr = pSubTextStr;
        // The text style is copied before its background is cleared, so the bar's own style keeps
        // its background.
        mTextStyle = new GUIStyle(pTextStyle);
        mTextStyle.normal.background = null;
    }

    public override void OnGUI( Rect pRect)
    {
        // Unlike the tabs, the title draws in the rectangle passed to OnGUI.
        Rect tR = pRect;
        RxWindow.DrawShadedString(mTextStyle.normal.textColor, tR, mTextStr, null, mTextStyle);
    }
}
