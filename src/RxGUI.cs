/*
 * Immediate-mode Unity GUI controls, meant to be called from a GUI pass. The button keeps a small
 * state machine across calls to Draw: a click either runs its callback at once or starts a short
 * pressed animation, and the callback runs when the animation ends. Text items lay themselves out
 * top to bottom: each one draws into a Rect and returns the space left below it. RxGUICtrlTextArea
 * turns touch drags into a scroll position with inertia in Update, then draws either a single
 * string or a list of text items in OnGUI; OnGUI does nothing until Update has run at least once.
 * RxGUIMoveInfoList reuses that scroll state to show move entries as fixed-height buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region RxGUICtrlButton

/// <summary>
/// Button drawn either from a GUIStyle (when mStyle is set) or from a texture loaded by name (when
/// mStyle is null). Draw must run in every GUI pass, because the pressed animation and the delayed
/// callback only move forward inside Draw.
/// </summary>
public class RxGUICtrlButton : RxGUIObjectControl
{
    /// <summary>
    /// The callback receives the button itself, so one handler can serve several buttons and read
    /// their state, such as durationRepeat.
    /// </summary>
    public delegate void HandleClickCallBack(RxGUICtrlButton pThis);

    // Button Animation
    public enum TButtonAnimation
    {
        NONE,
        SHRINK,
        GROW,
        COUNT
    }

    //
    private enum TButtonState
    {
        NORMAL,
        PRESSED,
        HOVER
    }

    //
    private TButtonState mBtnState;
    /// <summary>
    /// Time of the last click that was acted on. The pressed state uses it both to time the
    /// animation and to decide when the callback fires.
    /// </summary>
    private float mStartTime;
    /// <summary>
    /// Start of the current continuous hold, or -1 when no hold is running. It is set only on the
    /// first clicked frame of a run, so durationRepeat grows while a repeat button stays down.
    /// </summary>
    private float mStartTimeRepeat = -1.0f;
    /// <summary>
    /// Length of the pressed animation in seconds. The callback fires on the first Draw after this
    /// much time has passed since the click.
    /// </summary>
    private float mPressedDuration = 0.15f;
    //
    private TButtonAnimation mBtnAnimation;
    //
    public Texture mTexture;
    //
    public bool mClicked;
    //
    public bool Active;
    //
    public String mTextureStr = String.Empty;
    /// <summary>
    /// Passed together with mTextureStr to RxAssetManager.GetTexture. It is also part of the
    /// equality test in SetTexture.
    /// </summary>
    public String mExtensionStr = String.Empty;
    //
    HandleClickCallBack mHCCB;
    //
    private bool mRepeatMode;
    //
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight, 
                               Boolean pRepeatMode, TButtonAnimation pBtnAnimation, 
                               GUIStyle pStyle, 
                               HandleClickCallBack pHCCB) : base(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, String.Empty)
	{
        // Every other constructor chains to this one. With TextStyle left null, texture buttons
        // draw no label until a TextStyle is assigned.
        TextStyle = null;
        // Empty names make a later SetTexture with a non-empty name differ from the stored one, so
        // that call loads the texture.
        mTextureStr = String.Empty;
        mExtensionStr = String.Empty;
		mRepeatMode = pRepeatMode;
		// A non-null style selects the style branch in Draw. The texture constructors pass null
		// here, so they use the texture branch.
		mStyle = pStyle;
        mHCCB = pHCCB;
        mBtnAnimation = pBtnAnimation;
        mBtnState = TButtonState.NORMAL;
	}

    // Uses Unity Layoutstyle
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, Rect pSize, String pText,  
                               GUIStyle pStyle, TButtonAnimation pBtnAnimation,
                               HandleClickCallBack pHCCB) : this(pRelativeX, pRelativeY, 
                                                                   (int)pSize.xMin, (int)pSize.yMin, 
                                                                   (int)pSize.width, (int)pSize.height, false, pBtnAnimation, 
                                                                   pStyle, pHCCB)                                                                   
    {
        // Assigned after chaining because the base constructor received String.Empty. The Rect
        // values are truncated to ints on the way in.
        Text = pText;
    }

    // Uses Unity Layoutstyle
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight, 
                            Boolean pRepeatMode, 
                            GUIStyle pStyle, HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pRepeatMode, TButtonAnimation.NONE, pStyle, pHCCB)
    {

    }


    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight,
       GUIStyle pStyle, String pText, 
       Boolean pRepeatMode, TButtonAnimation pBtnAnimation,
       HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pRepeatMode, pBtnAnimation, pStyle, pHCCB)
    {
        Text = pText;
    }


    // Custom GUI
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight, 
                           String pTextureStr, String pExtensionStr,
                           Boolean pRepeatMode, 
                           HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pRepeatMode, TButtonAnimation.NONE, null, pHCCB)
	{
        // Loads the texture right away unless pTextureStr is empty. In that case mTexture stays
        // null and Draw keeps retrying LoadTexture.
        SetTexture(pTextureStr, pExtensionStr);
	}

    // Custom GUI
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight, 
                           String pTextureStr, String pExtensionStr,
                           Boolean pRepeatMode, TButtonAnimation pBtnAnimation, 
                           HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pRepeatMode, pBtnAnimation, null, pHCCB)
	{
        SetTexture(pTextureStr, pExtensionStr);
	}

    // Custom GUI
    public RxGUICtrlButton(float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight,
       String pTextureStr, String pExtensionStr, String pText,
       Boolean pRepeatMode, TButtonAnimation pBtnAnimation,
       HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pRepeatMode, pBtnAnimation, null, pHCCB)
    {
        Text = pText;
        SetTexture(pTextureStr, pExtensionStr);
    }

    // Custom GUI & specify window
    public RxGUICtrlButton(RxWindow pWindow, float pRelativeX, float pRelativeY, int pX, int pY, int pWidth, int pHeight, 
                           String pTextureStr, String pExtensionStr,
                           Boolean pRepeatMode, 
                           HandleClickCallBack pHCCB)
        : this(pRelativeX, pRelativeY, pX, pY, pWidth, pHeight, pTextureStr, pExtensionStr, pRepeatMode, pHCCB)
    {
        mWindow = pWindow;
    }

    private bool hasPressAnimation
    {
        get
        {
            // True for SHRINK, GROW and COUNT.
            return(mBtnAnimation != TButtonAnimation.NONE);
        }
    }

    public float durationRepeat
    {
        get
        {
            // Seconds since the first click of the current hold, or 0 when no hold is running.
            // Example: first click at 3.0 s and Time.time at 4.5 s gives 1.5.
            return(mStartTimeRepeat < 0.0f ? 0.0f : (Time.time-mStartTimeRepeat));
        }
    }

    public GUIStyle Style
    {
        get {return(mStyle);}
    }

    public void SetPosition(float pRelativeX, float pRelativeY, Rect pRect)
    {
        // Rect coordinates are truncated to whole pixels before the base SetPosition receives
        // them.
        SetPosition(pRelativeX, pRelativeY, (int)pRect.xMin, (int)pRect.yMin, (int)pRect.width, (int)pRect.height);
    }

    public void SetTexture(String pTextureStr, String pExtensionStr)
    {
        // The comparison ignores case. When both names match, the asset lookup is skipped, so
        // calling this every frame with the same names costs little.
        if (String.Compare(mTextureStr, pTextureStr, true)==0 && String.Compare(mExtensionStr, pExtensionStr, true)==0)
        {
            return;
        }

        mTextureStr = pTextureStr;
        mExtensionStr = pExtensionStr;  

        LoadTexture();
    }

    protected void LoadTexture()
    {
        // An empty name clears the texture instead of asking the asset manager.
        mTexture = (mTextureStr.Length<=0 ? null : RxAssetManager.GetTexture(mTextureStr, mExtensionStr));
    }
     
    public void Update()
    {

    }

    /// <summary>
    /// Returns true only on the call in which the callback runs. Otherwise it returns false,
    /// including when the button is hidden or the application GUI override is on.
    /// </summary>
    public bool Draw()
    {
        // While the global override is set, nothing is drawn and no click is registered. A log
        // line is written on every call.
        if (RxApplication.mGUIOverride)
        {
            Debug.Log("Application override: ");

            return(false);
        }

        if (mVisible)
        {
            if (mStyle!=null)
            {
                // Works on a per-call copy, so the background swap for Active never changes the
                // shared style.
                GUIStyle lStyle = new GUIStyle(mStyle);

                if (Active)
                {
                    if (lStyle.active.background!=null)
                    {
                        // An active button shows its active background in the normal state, if the
                        // style has one.
                        lStyle.normal.background = lStyle.active.background;
                    }
                }

                if (ViewRect!=mRect)
                {
                    // Puts the rect back to its layout size each pass. This undoes the offset left
                    // by the final frame of an animation.
                    ViewRect = mRect;
                }

                switch(mBtnState)
                {
                case TButtonState.NORMAL:
                    if (mRepeatMode)
                    {
                        // RepeatButton reports true on every frame the button is held. Without an
                        // animation, the callback then runs once per frame while it is held.
                        mClicked = GUI.RepeatButton(mRect, String.Empty, lStyle);    

                        // The button is drawn with empty content and the label is drawn over it in
                        // white.
                        RxWindow.DrawShadedString(Color.white, mRect,  Text, lStyle);

                    }
                    else
                    {
                        // FendaRoGUI.enabled gates only non-repeat clicks. Repeat buttons are
                        // polled regardless of it.
                        mClicked = (FendaRoGUI.enabled && GUI.Button(mRect, String.Empty, lStyle));    

                        RxWindow.DrawShadedString(Color.white, mRect,  Text, lStyle);
                    }

                    // A click only counts when a callback exists. The pressed state relies on this
                    // and calls mHCCB without checking it.
                    if (mClicked && mHCCB!=null)
                    {
                        mStartTime = Time.time; 

                        if (mStartTimeRepeat<0.0f)
                        {
                            mStartTimeRepeat = mStartTime; 
                        }

                        if (hasPressAnimation)
                        {
                            mBtnState = TButtonState.PRESSED;
                        }
                        else
                        {
                            mHCCB(this);

                            mBtnState = TButtonState.NORMAL;

                            return(true);
                        }
                    }
                    else
                    {
                        // Any frame without a click ends the hold, so durationRepeat drops back to
                        // 0.
                        mStartTimeRepeat = -1.0f;
                    }
                    break;
                case TButtonState.PRESSED:
                    {
                        // Animation progress from 0 to 1 over mPressedDuration.
                        float lTemp = Mathf.Clamp01( (Time.time-mStartTime) / mPressedDuration);

                        // Turns the progress into a triangle wave that peaks halfway. Example:
                        // 0.25 gives 0.5, 0.5 gives 1, 0.75 gives 0.5, and 1 gives 0.
                        lTemp = (lTemp < 0.5f ? 2.0f*lTemp : 2.0f-2.0f*lTemp);

                        switch (mBtnAnimation)
                        {
                        case TButtonAnimation.SHRINK:
                                {
                                        float lOffset = 10.0f;
                                        // The size change is up to one tenth of the longer side.
                                        // Example: a rect of (0,0,200,80) at the peak gives lZoom
                                        // 20, so ViewRect becomes (10,10,180,60).
                                        float lZoom = (mRect.width<mRect.height ? lTemp*(mRect.height/lOffset) : lTemp*(mRect.width/lOffset));

                                        ViewRect = new Rect(mRect.xMin+lZoom/2, mRect.yMin+lZoom/2, mRect.width-lZoom, mRect.height-lZoom);
                                }
                                break;
                        case TButtonAnimation.GROW:
                                {
                                        float lOffset = 10.0f;
                                        float lZoom = (mRect.width<mRect.height ? lTemp*(mRect.height/lOffset) : lTemp*(mRect.width/lOffset));

                                        // Same amount as SHRINK, but outward. Example:
                                        // (0,0,200,80) at the peak becomes (-10,-10,220,100).
                                        ViewRect = new Rect(mRect.xMin-lZoom/2, mRect.yMin-lZoom/2, mRect.width+lZoom, mRect.height+lZoom);
                                }
                                break;
                        }

                        if (mRepeatMode)
                        {
                            // The button result is ignored here, so clicks during the animation
                            // neither restart it nor fire the callback again.
                            GUI.RepeatButton(ViewRect, String.Empty, lStyle);   

                            RxWindow.DrawShadedString(Color.white, ViewRect, Text, lStyle);
                        }
                        else
                        {
                            GUI.Button(ViewRect, String.Empty, lStyle);

                            RxWindow.DrawShadedString(Color.white, ViewRect, Text, lStyle);
                        }

                        // Once the duration has passed, the callback runs and the state returns to
                        // NORMAL. ViewRect is reset on the next call.
                        if (mStartTime + mPressedDuration < Time.time)
                        {
                            mHCCB(this);

                            mBtnState = TButtonState.NORMAL;

                            return(true);
                        }
                    }
                    break;
                }
            }
            else if (mTexture!=null)
            {    
                if (Active)
                {
                    // Active texture buttons look up a texture with the same name plus "_active".
                    // If none is found, the current texture stays.
                    Texture lTexture = RxAssetManager.GetTexture(mTextureStr+"_active", mExtensionStr);
					
                    if (lTexture!=null)
                    {
                        mTexture = lTexture;
                    }
                }
                else
                {
                    // While inactive, the normal texture is looked up again on every call. This
                    // undoes an earlier swap to the "_active" texture.
                    LoadTexture();
                }


                switch(mBtnState)
                {
                case TButtonState.NORMAL:
                    if (mRepeatMode)
                    {
                        // A copy of the shared texture-button style with this texture as its
                        // background. If mTexture is not a Texture2D, the "as" cast gives null.
                        GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxTextureButton);
                        lStyle.normal.background = mTexture as Texture2D;

                        mClicked = GUI.RepeatButton(mRect, String.Empty, lStyle);

                        // The label is drawn only when TextStyle is set. It is offset by the
                        // style's top-left padding, and the rect is not reduced.
                        if (Text.Length>0 && TextStyle!=null)
                        {
                            Rect lRect = new Rect(mRect.xMin+TextStyle.padding.left, mRect.yMin+TextStyle.padding.top, mRect.width, mRect.height); 

                            RxWindow.DrawShadedString(TextStyle.normal.textColor, lRect, Text, TextStyle);
                        }
                    }
                    else
                    {
                        GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxTextureButton);
                        lStyle.normal.background = mTexture as Texture2D;

                        mClicked = (FendaRoGUI.enabled && GUI.Button(mRect, String.Empty, lStyle));

                        if (Text.Length>0 && TextStyle!=null)
                        {
                            Rect lRect = new Rect(mRect.xMin+TextStyle.padding.left, mRect.yMin+TextStyle.padding.top, mRect.width, mRect.height); 

                            RxWindow.DrawShadedString(TextStyle.normal.textColor, lRect, Text, TextStyle);
                        }
                    }
                    if (mClicked)
                    {
                        if (mHCCB!=null)
                        {
                            mStartTime = Time.time; 

                            if (hasPressAnimation)
                            {
                                mBtnState = TButtonState.PRESSED;
                            }
                            else
                            {
                                mHCCB(this);

                                mBtnState = TButtonState.NORMAL;

                                return(true);
                            }
                        }
                    }
                    break;
                case TButtonState.PRESSED:
                    {
                        float lTemp = Mathf.Clamp01( (Time.time-mStartTime) / mPressedDuration);

                        lTemp = (lTemp < 0.5f ? 2.0f*lTemp : 2.0f-2.0f*lTemp);

                        switch (mBtnAnimation)
                        {
                            case TButtonAnimation.SHRINK:
                            {
                                float lOffset = 10.0f;
                                float lZoom = (mRect.width<mRect.height ? lTemp*(mRect.height/lOffset) : lTemp*(mRect.width/lOffset));

                                ViewRect = new Rect(mRect.xMin+lZoom/2, mRect.yMin+lZoom/2, mRect.width-lZoom, mRect.height-lZoom);
                            }
                            break;
                            case TButtonAnimation.GROW:
                            {
                                float lOffset = 10.0f;
                                float lZoom = (mRect.width<mRect.height ? lTemp*(mRect.height/lOffset) : lTemp*(mRect.width/lOffset));

                                ViewRect = new Rect(mRect.xMin-lZoom/2, mRect.yMin-lZoom/2, mRect.width+lZoom, mRect.height+lZoom);
                            }
                            break;
                        }

                        if (mRepeatMode)
                        {
                            // Unlike the other paths, the texture is passed as button content on
                            // the shared style instead of being set as the background.
                            GUI.RepeatButton(ViewRect, mTexture, RxGUITools.GetStyle(RxMenuGUIStyle.RxTextureButton));

                            if (Text.Length>0 && TextStyle!=null)
                            {
                                // The label stays at mRect instead of ViewRect, so text does not
                                // move with the animation.
                                Rect lTextRect = new Rect(mRect.xMin+TextStyle.padding.left, mRect.yMin+TextStyle.padding.top, mRect.width, mRect.height); 

                                RxWindow.DrawShadedString(TextStyle.normal.textColor, lTextRect, Text, TextStyle);
                            }
                        }
                        else
                        {
                            GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxTextureButton);
                            lStyle.normal.background = mTexture as Texture2D;

                            GUI.Button(ViewRect, String.Empty, lStyle);

                            if (Text.Length>0 && TextStyle!=null)
                            {
                                Rect lTextRect = new Rect(mRect.xMin+TextStyle.padding.left, mRect.yMin+TextStyle.padding.top, mRect.width, mRect.height); 

                                RxWindow.DrawShadedString(TextStyle.normal.textColor, lTextRect, Text, TextStyle);
                            }
                        }

                        if (mStartTime + mPressedDuration < Time.time)
                        {
                            mHCCB(this);

                            mBtnState = TButtonState.NORMAL;

                            return(true);
                        }
                    }
                    break;
                }
            }
            else
            {
                // With no style and no texture, nothing is drawn and the load is retried on each
                // call.
                LoadTexture();
            }
        }

        return(false);
    }
}
#endregion

#region RxGUITextItem

/// <summary>
/// Base for items stacked by RxGUICtrlTextArea. GetSize reports the height an item needs for a
/// given width, and Draw draws it and returns the rect left below. This base reports zero size and
/// hands back the rect unchanged.
/// </summary>
public class RxGUITextItem
{
    public RxGUITextItem()
    {        
    }


    public virtual Vector2 GetSize(Rect pRect)
    {
        return(Vector2.zero);
    }

    // Return the space left
    public virtual Rect Draw(Rect pRect)
    {
        return(pRect);
    }
}

public class RxGUITextItemText : RxGUITextItem
{
    private String mText;
    private GUIStyle mStyle;

    public RxGUITextItemText(String pText, GUIStyle pStyle) 
    {
        // Literal backslash-n pairs in the input become real line breaks.
        mText = pText.Replace("\\n","\n");

        // Keeps its own copy, so later changes to the caller's style do not reach this item.
        mStyle = (pStyle!=null ? new GUIStyle(pStyle) : RxGUITools.GetStyleCopy(RxMenuGUIStyle.label));
    }

    public override Vector2 GetSize(Rect pRect)
    {
        if (mText.Length>0)
        {
            // The height is the style's wrapped text height at the rect width. The item always
            // claims the full width.
            return(new Vector2(pRect.width, mStyle.CalcHeight(new GUIContent(mText), pRect.width)));
        }

        return(new Vector2(pRect.width, 0));
    }

    public override Rect Draw(Rect pRect)
    {
        if (mText.Length<=0)
        {            
            return(pRect);
        }

        // Copied per draw, so changing the colour for the shadow never touches mStyle.
        GUIStyle lStyle = (mStyle!=null ? new GUIStyle(mStyle) : RxGUITools.GetStyleCopy(RxMenuGUIStyle.textarea));

        // The extra pixel leaves room for the shadow, which is drawn one pixel lower.
        float lTextHeight = lStyle.CalcHeight(new GUIContent(mText), pRect.width)+1; 

        Rect lRect = new Rect(pRect.xMin,pRect.yMin,pRect.width,lTextHeight);
    

        Rect lRectShadow = new Rect(pRect.xMin+1,pRect.yMin+1,pRect.width,lTextHeight);

        Color lColor = mStyle.normal.textColor;

        // The shadow colour is a darkened, slightly transparent version of the text colour.
        // Example: white (1,1,1,1) becomes (0.1,0.1,0.01,0.85).
        lStyle.normal.textColor = new Color(lColor.r*0.1f, lColor.g*0.1f, lColor.b*0.01f, lColor.a*0.85f);

        // The shadow is drawn first, one pixel right and down, so the main text covers it.
        FendaRoGUI.Label(lRectShadow, mText, lStyle);

        lStyle.normal.textColor = lColor;

        FendaRoGUI.Label(lRect, mText, lStyle);     
          

        // Returns the space below the text. Example: pRect y 0 and height 300 with a measured
        // height of 40 gives lTextHeight 41, so the rect returned has y 41 and height 259.
        return(new Rect(pRect.xMin, pRect.yMin+lTextHeight, pRect.width, pRect.height-lTextHeight));
    }


    
}

/// <summary>
/// Item that draws an image at the top-left of its rect, with optional text to the right of the
/// image.
/// </summary>
public class RxGUITextItemImg : RxGUITextItem
{
    private String mText;
    private GUIStyle mStyle;

    private Vector2 mImgSize;
    private Texture mTexture;

    private float mSpacing;

    public RxGUITextItemImg(Vector2 pImgSize, Texture pTexture, String pText, GUIStyle pStyle, float pSpacing) 
    {
        mImgSize = pImgSize;
        mTexture = pTexture;

        mText = pText.Replace("\\n","\n");
        mStyle = (pStyle!=null ? new GUIStyle(pStyle) : RxGUITools.GetStyleCopy(RxMenuGUIStyle.textarea));

        mSpacing = pSpacing;
    }

    public RxGUITextItemImg(Vector2 pImgSize, Texture pTexture, String pText, GUIStyle pStyle) 
        : this(pImgSize, pTexture, pText, pStyle, FendaRoGUI.screen.width * 0.0078f)// spacing between image and text
    {
        
    }
        
    public RxGUITextItemImg(Vector2 pImgSize, Texture pTexture)
        : this(pImgSize, pTexture, String.Empty, null, FendaRoGUI.screen.width * 0.0078f)// spacing between image and text
    {

    }

    public override Vector2 GetSize(Rect pRect)
    {
        // Reports only the image height. Draw consumes the image height plus mSpacing.
        return(new Vector2(pRect.width, mImgSize.y));
    }


    // Return the space left
    public override Rect Draw(Rect pRect)
    {
        float lSpacing = mSpacing;

        // Texture
        Rect lRect = new Rect(pRect.xMin,pRect.yMin,mImgSize.x,mImgSize.y);
        
        GUI.DrawTexture(lRect, mTexture);

        if (mText.Length>0)
        {        
            GUIStyle lGUIStyle = new GUIStyle(mStyle);

            float lTextHeight = lGUIStyle.CalcHeight(new GUIContent(mText), pRect.width)+1; 

            // The text starts mSpacing to the right of the image's right edge.
            Rect lRectText = new Rect(lRect.xMax+lSpacing,pRect.yMin,pRect.width-lSpacing,lTextHeight);

            Rect lRectTextShadow = new Rect(lRect.xMax+lSpacing+1,pRect.yMin+1,pRect.width-lSpacing,lTextHeight);

            Color lColor = mStyle.normal.textColor;

            lGUIStyle.normal.textColor = new Color(lColor.r*0.1f, lColor.g*0.1f, lColor.b*0.01f, lColor.a*0.85f);

            FendaRoGUI.Label(lRectTextShadow, mText, lGUIStyle);

            lGUIStyle.normal.textColor = lColor;

            FendaRoGUI.Label(lRectText, mText, lGUIStyle);        
        }

        // Calc the remaining size
        return(new Rect(pRect.xMin, lRect.yMax+lSpacing, pRect.width, pRect.height-lRect.height-lSpacing));
    }
}

#endregion

#region RxGUICtrlTextArea
/// <summary>
/// Scrollable text area. Update reads the touch drag and applies inertia to mScrollPosition, and
/// OnGUI draws using that position. The OnGUI overloads return early until Update has set mUpdated.
/// </summary>
public class RxGUICtrlTextArea : RxGUIObjectControl
{
    // 
    protected Vector2 mScrollPosition = Vector2.zero;
    // Info
    protected String mText;
    //
    protected bool mUpdated;
    // Touch
    protected float mTouchDeltaY;
    /// <summary>
    /// mScrollSpeed comes from the size of the latest drag and decays after release. mLastDelta
    /// keeps the direction of that drag for the inertia.
    /// </summary>
    protected float mPrevScrollSpeed;
    private bool mScrolling;
    private float mScrollSpeed;
    private float mLastDelta;
    // Custom control
    private Rect mContentRect;
    /// <summary>
    /// Inner view rect given to the scroll view by the item-list OnGUI.
    /// </summary>
    private Rect mDisplayArea;
    /// <summary>
    /// Reference to the last measured item list. Items are measured again only when a different
    /// list object is passed.
    /// </summary>
    private List<RxGUITextItem> mTextItemList;
    //
    public RxGUICtrlTextArea()
    {
        mRect = new Rect(0,0,0,0);

        mStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.textarea);

        mStyle.font = RxAssetManager.mThis.GetAppFont(TAppFont.NORM18);

    }

    protected bool IsInTouchArea(Vector2 pPosition)
    {
        // Flips the y coordinate against the screen height before testing it against mRect.
        return(mRect.Contains(new Vector2(pPosition.x, FendaRoGUI.screen.height-pPosition.y)));
    }

    /// <summary>
    /// Hook for subclasses, called at the end of every Update.
    /// </summary>
    protected virtual void DoUpdate()
    {

    }

    //
    public void ResetScroll()
    {
            mScrollPosition = Vector2.zero;
    }


    // Need to be called when check touch is a desired behavior called an AFTER all the updates!
    public void Update()
    {
        //
        mUpdated = true;

        float lMaxY = FendaRoGUI.screen.height*0.36f;

        //
        mScrolling = false;
        // Only vertical motion is used. The x and z parts of the touch delta are zeroed.
        if (IsTouched())
        {
            Vector3 lDelta = GetTouchedDelta();

            lDelta.x = 0;
            lDelta.z = 0;

            if (lDelta.magnitude>0)
            {
                float lPrevScrollSpeed = mScrollSpeed;

                // Per-frame drag delta is limited to 36% of the screen height: negative deltas are
                // clamped into -lMaxY..0 and positive deltas into 0..lMaxY.
                lDelta.y = (lDelta.y<0 ? Mathf.Clamp(lDelta.y, -lMaxY, 0) : Mathf.Clamp(lDelta.y, 0, lMaxY));
          
                // Speed is the drag as a fraction of screen height, capped at 0.8 and then scaled
                // by 2.2, so it ranges from 0 to 1.76. Example: a 54 px drag on a 1080 px screen
                // gives 0.05, so the speed is 0.11.
                mScrollSpeed = Mathf.Clamp((Mathf.Abs(lDelta.y/Screen.height)), 0,0.8f)*2.2f;

                // Eases from the previous speed toward the new one by 2 × deltaTime, so sudden
                // changes in drag size are smoothed.
                mScrollPosition.y += lDelta.y * Mathf.Lerp(lPrevScrollSpeed, mScrollSpeed, 2.0f*Time.deltaTime);

                mLastDelta = lDelta.y;

                mScrolling = true;
            }
        }

        //
        if (!mScrolling && Mathf.Abs(mScrollSpeed)>0)
        {
            float lFactor;

            // The decay rate comes from the current speed through RxTools.ScaleToRange.
            lFactor = RxTools.ScaleToRange(mScrollSpeed, 1.0f,10.0f, 0.8f,0.1f);

            mScrollSpeed = Mathf.Lerp(mScrollSpeed, 0.0f, lFactor*Time.deltaTime);

            // After release, scrolling continues in the direction of the last drag, scaled by the
            // decaying speed.
            mScrollPosition.y += mLastDelta*mScrollSpeed;

            // Below 0.2 the speed is cut to zero, so the lerp does not keep creeping.
            if (Mathf.Abs(mScrollSpeed)<0.2f)
            {
                mScrollSpeed = 0.0f;
            }
        }
        // Keeps the offset between 0 and the content height minus the view height. Example: 900 px
        // of content in a 300 px view allows 0 to 600.
        mScrollPosition.y = Mathf.Clamp(mScrollPosition.y, 0, mContentRect.height-mRect.height);


        //
        DoUpdate();

    }

    /// <summary>
    /// Draws a single string. A string that differs from the last one starts again at the top.
    /// </summary>
    public void OnGUI(Rect pRect, String pText)
    {
        if (!mUpdated)
        {
            return;
        }

        mRect = pRect;
        mTouchRect = mRect;

        // Reset
        if (mText!=pText)
        {
            mScrollPosition = Vector2.zero;
        }

        mText = pText;
        // Clearing the cached list makes the next item-list OnGUI measure again, even if it gets
        // the same list.
        mTextItemList = null;

        // Find the content rect
        mContentRect = RxWindow.CalcShadedTextAreaRect(mRect, pText, null, mStyle);

        //
        mScrollPosition = RxWindow.DrawShadedTextArea(mRect, pText, Color.white, mScrollPosition, 
                                                      false, null, mStyle);

    }

    public void OnGUI(Rect pRect, List<RxGUITextItem> pList, GUIStyle pBoxStyle)
    {
        OnGUI(pRect, pList, pBoxStyle, false, false);
    }

    public void OnGUI(Rect pRect, List<RxGUITextItem> pList)
    {
        OnGUI(pRect, pList, RxGUITools.GetStyle(RxMenuGUIStyle.textarea));
    }

    /// <summary>
    /// Measures the items only when pList is a different object from the cached one. Items added to
    /// the same list are not measured again.
    /// </summary>
    public void OnGUI(Rect pRect, List<RxGUITextItem> pList, GUIStyle pBoxStyle, Boolean pShowHSlider, Boolean pShowVSlider)
    {
        if (!mUpdated)
        {
            Debug.Log("RxGUICtrlTextArea needs an Update call before a GUI call!");
            return;
        }

        GUIStyle lHorizontal = GUI.skin.GetStyle("horizontalscrollbar");
        GUIStyle lVertical = GUI.skin.GetStyle("verticalscrollbar");

        // The vertical scrollbar's fixed width is the fallback size for the space taken by a
        // scrollbar.
        int lSliderWidth = (int)lVertical.fixedWidth;

        // Update
        mRect = pRect;
        mTouchRect = mRect;


        // Before resizing of rect (width)
        Rect lOriginalDisplayRect = new Rect(pBoxStyle.padding.left, pBoxStyle.padding.top, 
                                     pRect.width-pBoxStyle.padding.left-(pShowVSlider ? lVertical.fixedWidth : 0), 
                                     pRect.height-(pBoxStyle.padding.top+pBoxStyle.padding.bottom));


        if (mTextItemList!=pList)
        {
            //
            mScrollPosition = Vector2.zero;
       
            // Find the total height
            float lHeight = 16;

            foreach(var lItem in pList)
            {
                if (lItem!=null)
                {
                    lHeight += lItem.GetSize(lOriginalDisplayRect).y;
                }
            }

            if (lHeight<=lOriginalDisplayRect.height)
            {
                // Content shorter than the box is stretched to fill it, so no scrolling is
                // possible.
                lHeight = lOriginalDisplayRect.height;
            }
            else
            {// scrollbar!!!
                // When the content overflows, both the display width and mRect lose the scrollbar
                // width. The items are then measured again at the narrower width, because wrapped
                // text can grow taller.
                lOriginalDisplayRect.width -= (lHorizontal==null || lHorizontal.fixedWidth<=0)? lSliderWidth : lHorizontal.fixedWidth;
                mRect.width -= (lHorizontal==null || lHorizontal.fixedWidth<=0)? lSliderWidth : lHorizontal.fixedWidth;

                // Recalc
                lHeight = 16;

                foreach(var lItem in pList)
                {
                    if (lItem!=null)
                    {
                        lHeight += lItem.GetSize(lOriginalDisplayRect).y;
                    }
                }
            }

            // After resizing of rect (width)
            mDisplayArea = new Rect(0, 0, 
                                    lOriginalDisplayRect.width, lHeight + (pBoxStyle.padding.top+pBoxStyle.padding.bottom));

            // For virutal offset
            mContentRect = mDisplayArea;


            // Cache
            mTextItemList = pList;
        }

        if (lHorizontal == null)
        {
            Debug.Log("GUI.Skin." + GUI.skin.name + "has no horizontalscrollbar");
        }

        if (lVertical == null)
        {
            Debug.Log("GUI.Skin." + GUI.skin.name + "has no verticalscrollbar");
        }

        GUI.Box(mRect, String.Empty, pBoxStyle);



        mScrollPosition = GUIX.BeginScrollViewReversed (mRect, mScrollPosition, mDisplayArea,
                                                       pShowHSlider, pShowVSlider);

        // Items start at the width difference. Example: a 300 px box with 10 px left padding and
        // no slider gives an original width of 290, so x is 10 and the width is 280.
        Rect lDisplayRect = new Rect(mRect.width-lOriginalDisplayRect.width, pBoxStyle.padding.top, 
                                     mDisplayArea.width-(mRect.width-lOriginalDisplayRect.width),
                                     mDisplayArea.height - (pBoxStyle.padding.top+pBoxStyle.padding.bottom));



        foreach(var lItem in pList)
        {
            if (lItem!=null)
            {
                // Each item consumes space from the top and passes on the rest to the next item.
                // Null entries are skipped.
                lDisplayRect = lItem.Draw(lDisplayRect);
            }
        }


        GUIX.EndScrollView();        
    }    
}
#endregion

#region RxGUIMoveInfoList

/// <summary>
/// Shows RxMoveInfo entries as fixed-height buttons inside a scroll view. A click goes to the
/// locked callback or the select callback.
/// </summary>
public class RxGUIMoveInfoList : RxGUICtrlTextArea
{
    /// <summary>
    /// The locked callback gets the whole entry, while mOnSelectCB gets only its Id.
    /// </summary>
    public RxMenuWizardItem.OnSelectLockedCB mOnSelectLockedCB;
    public RxMenuWizardItem.OnSelectCB mOnSelectCB;

    protected List<RxMoveInfo> mList;

    public RxGUIMoveInfoList()
    {
    }

    public void OnGUI(Rect pRect, List<RxMoveInfo> pList, float pItemHeight)
    {
        if (!mUpdated)
        {
            Debug.Log("RxGUICtrlTextArea needs an Update call before a GUI call!");
            return;
        }

        mRect = pRect;
            
        // A different list object starts again at the top.
        if (mList!=pList)
        {
            mScrollPosition = Vector2.zero;
        }

        mList = pList;

        pRect = new Rect(mRect.xMin, mRect.yMin, mRect.width, mRect.height);

        Color lPrevColor = GUI.color;

        // The content height is count times item height. Example: 12 items of 50 px give 600,
        // raised to the rect height when shorter.
        float lHeight = mList.Count*pItemHeight;

        if (lHeight<pRect.height)
        {
            lHeight = pRect.height;// bounds must be at least the height of the rect
        }
                            
        // 16 px of width is reserved for the vertical scrollbar.
        Rect lViewParas = new Rect(0.0f, 0.0f, pRect.width-16.0f, lHeight);

        mScrollPosition = GUI.BeginScrollView(pRect, mScrollPosition, lViewParas, false, false); // in-scene gui

        GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuWizardItem);

        for (var lIdx = 0; lIdx<mList.Count;lIdx++)
        {
            Rect lItemRect = new Rect(lViewParas.xMin,lViewParas.yMin+lIdx*pItemHeight,lViewParas.width, pItemHeight);

            RxMoveInfo lItemMoveInfo = mList[lIdx];

            if (RxMenuWizardUtils.GUIButtonMoveInfo(lItemRect, lItemMoveInfo, lStyle))
            {// callback
                // The locked path runs only if the entry is flagged Locked, a locked callback
                // exists, a database is present and it reports the entry locked. Otherwise the
                // click goes to mOnSelectCB.
                if (lItemMoveInfo.Locked && mOnSelectLockedCB!=null && RxApplication.mThis.mDatabase!=null && RxApplication.mThis.mDatabase.Islocked(lItemMoveInfo))
                {// locked
                    mOnSelectLockedCB(lItemMoveInfo);
                }
                else
                {// not
                    if (mOnSelectCB!=null)
                    {
                        mOnSelectCB(lItemMoveInfo.Id);
                    }
                }
            }
        }
    
        GUI.EndScrollView();

        // Restores the colour captured before the items were drawn.
        GUI.color = lPrevColor;
    }
}

#endregion
