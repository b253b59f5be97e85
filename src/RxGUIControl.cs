using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screen-space control placed by alignment within its parent, or within the whole screen when it
/// has no parent.
/// </summary>
public class RxGUIControl
{
	public bool mVisible=true;
    /// <summary>
    /// Top left corner.
    /// </summary>
	public float mX = 0f;
    /// <summary>
    /// Top left corner.
    /// </summary>
	public float mY = 0f;
    /// <summary>
    /// Use this Z value as the depth value in GUI.depth
    /// </summary>
    public float mZ = 0f;
    /// <summary>
    /// This is used to move the control away from it's anchor reference point. This is NOT offset. You do not need to set an offset to display beyond the width of the control.
    /// </summary>
    public float mDisplacementX = 0f;
    /// <summary>
    /// This is used to move the control away from it's anchor reference point. This is NOT offset. You do not need to set an offset to display beyond the width of the control.
    /// </summary>
    public float mDisplacementY = 0f;
	public float mWidth = 0f;
	public float mHeight = 0f;
	public string mFocusName = string.Empty;
	public float mAnchorRelativeX = 0f;
	public float mAnchorRelativeY = 0f;
    /// <summary>
    /// If control has a parent, then this control will be added to the parents relative position.
    /// </summary>
    public RxGUIControl mParent;
    public UnityEngine.Rect mTouchRect = new UnityEngine.Rect(0, 0, 0, 0);
    
    public GUIStyle mStyle;
    public TextAnchor mContentAlignment;
    public FontStyle mContentFontStyle;
    public float mAlpha=1f;

    public object mUserData;
    public TAlignment mAlignment;

    public enum TControlState
    {
        ALL,
        NORMAL,
        HOVER,
        ACTIVE,
        FOCUSED,
        ONNORMAL,
        ONHOVER,
        ONACTIVE,
        ONFOCUSED,
    }

    public enum TAlignment
    {
        NONE,
        TOPLEFT,
        TOPMID,
        TOPRIGHT,
        MIDLEFT,
        MIDMID,
        MIDRIGHT,
        BOTTOMLEFT,
        BOTTOMMID,
        BOTTOMRIGHT,
    }

    public enum TOrientation
    {
        NONE,
        VERTICAL,
        HORIZONTAL,
    }

    /// <summary>
    /// The constructor that receives a container also joins the container's children.
    /// </summary>
    public RxGUIControl(GUIStyle pStyle, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
    {
        mStyle = pStyle;
        mAlignment = pAlignment;
        mAnchorRelativeX = pX;
        mAnchorRelativeY = pY;
        mWidth = pWidth;
        mHeight = pHeight;
        Calc(true);
    }

    /// <summary>
    /// This overload always uses TAlignment.NONE and ignores pAlignment.
    /// </summary>
    public RxGUIControl(GUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
        : this(pStyle, TAlignment.NONE, pX, pY, pWidth, pHeight)
    {
        mParent = pParent;
        Calc(true);
    }

    public RxGUIControl(GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
        : this(pStyle, pAlignment, pX, pY, pWidth, pHeight)
    {
        mParent = pParent;
        if (pParent != null)
            pParent.Add(this);
    }

    public RxGUIControl(RxMenuGUIStyle pStyle, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
        : this(RxGUITools.GetStyleCopy(pStyle), pAlignment, pX, pY, pWidth, pHeight)
    {
    }

    public RxGUIControl(RxMenuGUIStyle pStyle, float pX, float pY, float pWidth, float pHeight)
        : this(RxGUITools.GetStyleCopy(pStyle), TAlignment.NONE, pX, pY, pWidth, pHeight)
    {
    }

    public RxGUIControl(RxMenuGUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
        : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight)
    {
    }

    public RxGUIControl(RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight)
        : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight)
    {
    }

    /// <summary>
    /// Default Text colors.  These don't get applied unless you include them w/ a GUI control when calling SetStyle.
    /// I left these out of being called in SetStyle so that developers have the option to set up their own defaults,
    /// in case they don't want to throw an entire 0xFF-0x00-0xBC goofy color wheel at the user's eyes.
    /// </summary>
    public static Color mStdTitleColor = RxHTML.GetColor(RxHTML.RxColorName.Gold);
    public static Color mStdButtonTextColor = RxHTML.GetColor(RxHTML.RxColorName.GhostWhite);
    public static Color mStdTextColor = RxHTML.GetColor(RxHTML.RxColorName.Gainsboro);
    public static Color mStdLabelColor = RxHTML.GetColor(RxHTML.RxColorName.Gray);
    public static Color mStdValueColor = RxHTML.GetColor(RxHTML.RxColorName.PeachPuff);
    public static Color mStdSelectColor = RxHTML.GetColor(RxHTML.RxColorName.WhiteSmoke);
    public static Color mStdFieldColor = RxHTML.GetColor(RxHTML.RxColorName.IndianRed);

	/// <summary>
	/// Indexed by (int)TAlignment, so the order must match that enum. NONE and the LEFT entries are
	/// 0, MID is 0.5, RIGHT and BOTTOM are 1.
	/// </summary>
	protected float[] mRelativeX = new float[] {
		0f, 0f, 0.5f, 1f,
		0f, 0.5f, 1f,
		0f, 0.5f, 1f
	};

	protected float[] mRelativeY = new float[] {
		0f, 0f, 0f, 0f,
		0.5f, 0.5f, 0.5f,
		1f, 1f, 1f
	};

	#region properties

	public Rect mRect = new Rect(0, 0, 0, 0);
	public Rect mSRect = new Rect(0, 0, 0, 0);

	public void SetVisible(bool pFlag)
	{
		mVisible = pFlag;
	}

	public void Hide()
	{
		SetVisible(false);
		OnHide();
	}

	public void Show()
	{
		SetVisible(true);
		OnShow();
	}

	public float GetWidth()
	{
		return mRect.width;
	}
	public float GetHeight()
	{
		return mRect.height;
	}

	private int MAX_MOUSE_DELAY = 10;
	List<Vector3> mPrevButtonPos = new List<Vector3>();

	/// <summary>
	/// Touch coordinates are rescaled from the device screen to the GUI screen and flipped on Y
	/// because their origin is at the bottom. The mouse branch only flips Y, with no rescaling.
	/// </summary>
	public bool IsTouched()
	{
		if (mTouchRect.width > 0 && mTouchRect.height > 0)
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					if (Input.touchCount > 0)
					{
						Touch lTouch = Input.GetTouch(0);
						return mTouchRect.Contains(new Vector2((lTouch.position.x / Screen.width) * FendaRoGUI.screen.width, ((Screen.height - lTouch.position.y) / Screen.height) * FendaRoGUI.screen.height));
					}
					break;

				default:
					if (Input.GetMouseButton(0))
					{
						return mTouchRect.Contains(new Vector2(Input.mousePosition.x, FendaRoGUI.screen.height - Input.mousePosition.y));
					}
					break;
			}			
		}

		return false;
	}


	bool mTouchMoved = false;
	/// <summary>
	/// Returns the drag as the span across a window of up to MAX_MOUSE_DELAY recent positions.
	/// After release it keeps returning a shrinking delta, one sample per call, as momentum.
	/// </summary>
	public Vector3 GetTouchedDelta()
	{
		Vector3 lDiff=Vector3.zero;
		if (mTouchRect.width > 0 && mTouchRect.height > 0)
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					if(Input.touchCount>0)
					{
						Touch lTouch=Input.GetTouch(0);
						if(lTouch.phase==TouchPhase.Began)
						{
							mPrevButtonPos.Clear();
							mTouchMoved = false;
						}
							
						// Any touch phase other than Moved, Stationary included, clears the
						// history, so a pause ends the drag.
						if(lTouch.phase==TouchPhase.Moved)
						{
							mPrevButtonPos.Add(lTouch.position);
							mTouchMoved = true;
							
							if(mPrevButtonPos.Count> MAX_MOUSE_DELAY )
								mPrevButtonPos.RemoveAt(0);
							
							lDiff=mPrevButtonPos[mPrevButtonPos.Count-1]-mPrevButtonPos[0];
						}
						else
						{
							mPrevButtonPos.Clear();
							mTouchMoved = false;
						}
					}
					else
					{
						if(mPrevButtonPos.Count>0 && mTouchMoved)
						{
							lDiff=mPrevButtonPos[mPrevButtonPos.Count-1]-mPrevButtonPos[0];
							mPrevButtonPos.RemoveAt(0);
							if( mPrevButtonPos.Count<=0)
								mTouchMoved = false;
						}
						else
						{
							mPrevButtonPos.Clear();
							mTouchMoved = false;
						}
					}
					break;
				default:
					if (Input.GetMouseButtonDown(0))
					{
						mPrevButtonPos.Clear();
						mTouchMoved = false;
					}
					else
					if (Input.GetMouseButton(0))
					{
						mPrevButtonPos.Add(Input.mousePosition);
						// The mouse reports no delta until more than MAX_MOUSE_DELAY samples have
						// arrived. For example, at 10, the 11th frame gives the first delta, over
						// a span of 10 frames.
						if (mPrevButtonPos.Count > MAX_MOUSE_DELAY)
						{
							mTouchMoved = true;
							lDiff = mPrevButtonPos[mPrevButtonPos.Count - 1] - mPrevButtonPos[0];
							mPrevButtonPos.RemoveAt(0);
						}										
					}
					else
					{
                        if (mPrevButtonPos.Count > 0 && mTouchMoved )
                        {
                            // On release the delta runs from the oldest stored sample to the
                            // current cursor.
                            lDiff = Input.mousePosition - mPrevButtonPos[0];
                            mPrevButtonPos.RemoveAt(0);
                        }

                        if (mPrevButtonPos.Count == 0 && mTouchMoved)
                            mTouchMoved = false;
					}
                break;
			}
		}
		return lDiff;
	}

	#endregion

	#region functions

    public void SetUserData(object pData)
    {
        mUserData = pData;
    }

    /// <summary>
    /// Register a new parent control.  Useful if you want to switch/animate between alignment points.
    /// </summary>
    /// <param name="pParent"></param>
	public void SetParent(RxGUIControl pParent)
	{
		mParent = pParent;
	}

    /// <summary>
    /// Set the color of text to be drawn.
    /// </summary>
    /// <param name="pState"></param>
    /// <param name="pColor"></param>
	public void SetTextColor(TControlState pState, Color pColor)
	{
		if (mStyle != null)
		{
			if (pState == TControlState.ALL || pState == TControlState.NORMAL)
				mStyle.normal.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.ACTIVE)
				mStyle.active.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.FOCUSED)
				mStyle.focused.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.HOVER)
				mStyle.hover.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.ONNORMAL)
				mStyle.onNormal.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.ONACTIVE)
				mStyle.onActive.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.ONFOCUSED)
				mStyle.onFocused.textColor = pColor;

			if (pState == TControlState.ALL || pState == TControlState.ONHOVER)
				mStyle.onHover.textColor = pColor;
		}
	}

    /// <summary>
    /// The outlined image states.
    /// </summary>
    /// <param name="pNormalTexture"></param>
    /// <param name="pHoverTexture"></param>
    /// <param name="pActiveTexture"></param>
	public void SetBackgroundTextures(Texture2D pNormalTexture,Texture2D pHoverTexture,Texture2D pActiveTexture)
	{
        // Stores the current textures so ResetBackgroundTextures can restore them. Calling this
        // twice without a reset overwrites the stored textures with the second call's values.
        mStoreNormalTexture = GetBackground(TControlState.NORMAL);
        mStoreActiveTexture = GetBackground(TControlState.ACTIVE);
        mStoreHoverTexture = GetBackground(TControlState.HOVER);

        SetBackground(TControlState.NORMAL,pNormalTexture);
        SetBackground(TControlState.HOVER,pHoverTexture);
        SetBackground(TControlState.ACTIVE,pActiveTexture);
	}

    /// <summary>
    /// Revert back to the default image states.
    /// </summary>
    public void ResetBackgroundTextures()
    {
        SetBackground(TControlState.NORMAL, mStoreNormalTexture);
        SetBackground(TControlState.HOVER, mStoreHoverTexture);
        SetBackground(TControlState.ACTIVE, mStoreActiveTexture);
    }

    /// <summary>
    /// Set the background image states.
    /// </summary>
    /// <param name="pState"></param>
    /// <param name="pTexture"></param>
    public void SetBackground(TControlState pState,Texture2D pTexture)
	{
        if (mStyle != null)
        {
            if (pState == TControlState.ALL || pState == TControlState.NORMAL)
                mStyle.normal.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.ACTIVE)
                mStyle.active.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.FOCUSED)
                mStyle.focused.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.HOVER)
                mStyle.hover.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.ONNORMAL)
                mStyle.onNormal.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.ONACTIVE)
                mStyle.onActive.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.ONFOCUSED)
                mStyle.onFocused.background = pTexture;

            if (pState == TControlState.ALL || pState == TControlState.ONHOVER)
                mStyle.onHover.background = pTexture;
        }
	}

    /// <summary>
    /// Get the background image state.
    /// </summary>
    /// <param name="pState"></param>
    /// <returns></returns>
	public Texture2D GetBackground(TControlState pState)
	{
        if (mStyle != null)
        {
            if (pState == TControlState.ONNORMAL)
                return mStyle.onNormal.background;
            else if (pState == TControlState.ONACTIVE)
                return mStyle.onActive.background;
            else if (pState == TControlState.ONFOCUSED)
                return mStyle.onFocused.background;
            else if (pState == TControlState.ONHOVER)
                return mStyle.onHover.background;
            else if (pState == TControlState.NORMAL)
                return mStyle.normal.background;
            else if (pState == TControlState.ACTIVE)
                return mStyle.active.background;
            else if (pState == TControlState.FOCUSED)
                return mStyle.focused.background;
            else if (pState == TControlState.HOVER)
                return mStyle.hover.background;
        }
		return null;
	}


    /// <summary>
    /// Clears the background textures.
    /// </summary>
	public void ClearBackground()
	{
		// Calling this also overwrites the stored textures, so they hold whatever was set before
		// the clear.
		SetBackgroundTextures(null, null, null);
	}

    Texture2D mStoreNormalTexture;
    Texture2D mStoreActiveTexture;
    Texture2D mStoreHoverTexture;

    /// <summary>
    /// This moves the control to an updated location relative to it's alignment.  This doesn't not affect it's offset, only it's position relative to it's alignment.
    /// </summary>
    /// <param name="pX"></param>
    /// <param name="pY"></param>
	public virtual void SetPosition(float pX, float pY)
	{
		mAnchorRelativeX = pX;
		mAnchorRelativeY = pY;
		Calc(false);
	}

	private FontStyle mStoredFontStyle;
    public virtual void SetSize(float pWidth, float pHeight)
	{
		mWidth = pWidth;
		mHeight = pHeight;
		Calc(false);
	}

    public virtual void SetDisplacement(float pX, float pY)
	{
		mDisplacementX = pX;
		mDisplacementY = pY;
		Calc(false);
	}	

	public virtual void SetStyle(RxMenuGUIStyle pStyle)
	{
		mStyle = RxGUITools.GetStyleCopy(pStyle);
		Calc(true);
	}

    public void SetAlignment(TextAnchor pAnchor)
    {
        mContentAlignment = pAnchor;
        if (mStyle != null)
            mStyle.alignment = mContentAlignment;
    }

    /// <summary>
    /// This sets the alignment/orientation for the object, and retains the current one internally.
    /// </summary>
    public void PushAlignment()
    {
		// Only one level is stored; a second push before a pop loses the first stored value.
		if (mStyle != null)
		{
	        mStoredAlignment = mStyle.alignment;
	        mStyle.alignment = mContentAlignment;
	    }
		else
			Debug.Log("PushAlignment: error : ");
    }

    /// <summary>
    /// Reset the alignment/orientation back to the last one saved.
    /// </summary>
    public void PopAlignment()
    {
		if (mStyle != null)
			mStyle.alignment = mStoredAlignment;
    }

	public void SetFontStyle(FontStyle pStyle)
	{
		mContentFontStyle = pStyle;
	}
	
    /// <summary>
    /// This sets the font style for the object, and retains the current one internally.
    /// </summary>
	public void PushFontStyle()
	{
		if (mStyle != null)
		{
			mStoredFontStyle = mStyle.fontStyle;
			mStyle.fontStyle = mContentFontStyle;
		}
		else
			Debug.Log("PushAlignment: error : ");
	}
	
    /// <summary>
    /// Reset the font style back to the last one saved.
    /// </summary>
	public void PopFontStyle()
	{
		if (mStyle != null)
			mStyle.fontStyle = mStoredFontStyle;
	}

	public Vector2 CalcSize(string pStr)
	{
		if(mStyle==null)
        {
			// Lazily gives a style-less control a copy of the label style, so measuring text never
			// fails on null.
			mStyle=RxGUITools.GetStyleCopy(RxMenuGUIStyle.label);
		}

		return mStyle.CalcSize(new GUIContent(pStr));
	}
	
	public Vector2 CalcSize(Texture pTexture)
	{
		if(mStyle==null)
        {
			mStyle=RxGUITools.GetStyleCopy(RxMenuGUIStyle.label);
		}
		
		return mStyle.CalcSize(new GUIContent(pTexture));
	}
	
    private TextAnchor mStoredAlignment = TextAnchor.MiddleCenter;
	/// <summary>
	/// mX is the anchor offset, plus the alignment fraction of the parent size, plus the parent
	/// origin, minus the same fraction of this control's own size. For MIDMID on an 800-wide parent
	/// with a 100-wide control and offset 0: 0 + 400 + 0 - 50 = 350.
	/// </summary>
	public virtual void Calc(bool pIgnoreParentFlag)
	{
		Reset();

		float lParentX = 0;
		float lParentY = 0;
		float lParentWidth = FendaRoGUI.screen.width;
		float lParentHeight = FendaRoGUI.screen.height;

		if (mParent != null && mParent != this)
		{		
			// Refreshes the parent's own rect first, but tells it to skip its parent, so only one
			// level is recomputed.
			if (!pIgnoreParentFlag)
				mParent.Calc(true);
			// The displacement is applied only when a parent exists.
			lParentX = mParent.mX + mDisplacementX;
			lParentY = mParent.mY + mDisplacementY;
			lParentWidth = mParent.mWidth;
			lParentHeight = mParent.mHeight;
		}
		
		mX = mAnchorRelativeX + mRelativeX[(int)mAlignment] * lParentWidth + lParentX - mRelativeX[(int)mAlignment] * mWidth;
		mY = mAnchorRelativeY + mRelativeY[(int)mAlignment] * lParentHeight + lParentY - mRelativeY[(int)mAlignment] * mHeight;
		mRect = new Rect(mX, mY, mWidth, mHeight);
		// mSRect is the same rect offset by one unit on each axis.
		mSRect = new Rect(mX + 1, mY + 1, mWidth, mHeight);
	}

	public virtual void Reset()
	{
	}
    public virtual void Update(float pTime)
    {
    }

    public virtual bool Draw()
	{
		return false;
	}
	public virtual void OnHide() { }
	public virtual void OnShow() { }
	
	#endregion
}
