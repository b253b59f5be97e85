/*
 * Retained GUI controls built on RxGUIControl that wrap Unity's immediate-mode calls: an editable
 * field with a leading label, a text block, a label, an image and a button. Each keeps its content
 * and colors in public fields set at construction or through setters. Draw is called on every
 * OnGUI pass and returns false, except for the button, which reports a click. Fields and buttons
 * own a child RxGUILabel whose parent is the control itself; they forward Calc to it and draw it
 * as part of their own Draw. Text colors are changed on the control's style for one draw call and
 * then restored.
 */
using UnityEngine;


public class RxGUIField : RxGUIControl 
{
	/// <summary>
	/// Chooses how Draw treats input: PASSWORD masks it, INT and FLOAT reject edits that would not
	/// parse, and TEXT accepts anything.
	/// </summary>
	public enum TEditType
	{
		TEXT,
		PASSWORD,
		FLOAT,
		INT
	}

	TEditType				mEditType			= TEditType.TEXT;

	public RxGUILabel		mLabel				= null;	
	public string			mValueStr			= string.Empty;
	public Color			mFieldColor			= mStdFieldColor;	
	public float			mFieldWidth			= 100;

	/// <summary>
	/// Both return 0 when the text is empty or does not parse, so a result of 0 cannot be told
	/// apart from invalid input.
	/// </summary>
	public int AsIntValue { get { try { return int.Parse(mValueStr); } catch(System.Exception ex) { return 0; } } }
	public float AsFloatValue { get { try { return float.Parse(mValueStr); } catch(System.Exception ex) { return 0; } } }
	/// <summary>
	/// Setting false always selects TEXT, so it also turns an INT or FLOAT field into a plain text
	/// field.
	/// </summary>
	public bool mPasswordFieldType 
	{ 
		get { return mEditType == TEditType.PASSWORD; } 
		set { mEditType = (value)? TEditType.PASSWORD:TEditType.TEXT; } 
	}

	/// <summary>
	/// The label takes the left half of the width and leaves the right half for input; the height
	/// comes from the textfield style's fixed height.
	/// </summary>
	public RxGUIField(float pX, float pY, float pWidth) : base(RxMenuGUIStyle.textfield, TAlignment.NONE, pX, pY, pWidth, RxGUITools.GetStyle(RxMenuGUIStyle.textfield).fixedHeight)
	{
		mLabel = new RxGUILabel(this, TAlignment.TOPLEFT, 0, 0, pWidth / 2, string.Empty);
		mLabel.SetStyle(RxMenuGUIStyle.label);
		mLabel.SetAlignment(TextAnchor.MiddleLeft);
		mLabel.mLabelColor = RxGUIControl.mStdLabelColor;		
	}
	
	public RxGUIField(RxGUIControl	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : base(RxMenuGUIStyle.textfield, pParent, pAlignment, pX, pY, pWidth, RxGUITools.GetStyle(RxMenuGUIStyle.textfield).fixedHeight)
	{		
		mLabel = new RxGUILabel(this, TAlignment.TOPLEFT, 0, 0, pWidth / 2, pLabelStr);
		mLabel.SetStyle(RxMenuGUIStyle.label);
		mLabel.SetAlignment(TextAnchor.MiddleLeft);
		mLabel.mLabelColor = RxGUIControl.mStdLabelColor;		
	}
	
	public RxGUIField(RxMenuGUIStyle pStyle, RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr, float pLabelRatio, TEditType pEditType) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, RxGUITools.GetStyle(RxMenuGUIStyle.textfield).fixedHeight)
	{		
		// A ratio above 0 is clamped to at most 1 and sets the label's share of the width; 0 or
		// less gives the label the full width and leaves no room for input. Example: width 300 and
		// ratio 0.4 give a label 120 wide and an input 180 wide. The height still comes from the
		// textfield style, whatever pStyle is.
		mLabel = new RxGUILabel(this, TAlignment.TOPLEFT, 0, 0, pWidth * ((pLabelRatio > 0.0f)? Mathf.Clamp01(pLabelRatio):1.0f), pLabelStr);
		mLabel.SetStyle(RxMenuGUIStyle.label);
		mLabel.SetAlignment(TextAnchor.MiddleLeft);
		mLabel.mLabelColor = RxGUIControl.mStdLabelColor;

		mEditType = pEditType;
	}
	
	/// <summary>
	/// Half-and-half split with plain text entry.
	/// </summary>
	public RxGUIField(RxMenuGUIStyle pStyle, RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : this(pStyle, pParent, pAlignment, pX, pY, pWidth, pLabelStr, 0.5f, TEditType.TEXT)
	{		
	}

	public RxGUIField(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : this(RxMenuGUIStyle.textfield, pParent, pAlignment, pX, pY, pWidth, pLabelStr)
	{		
	}

	/// <summary>
	/// Keeps at most one decimal: 3.14 becomes "3.1" and 2.0 becomes "2".
	/// </summary>
	public void SetValue(float pValue) { mValueStr = string.Format("{0:0.#}", pValue); }
	public void SetValue(int pValue) { mValueStr = string.Format("{0}", pValue); }
	public void SetValue(string pValue) { mValueStr = pValue; }
	public void SetLabel(Color pColor, string pStr) { mLabel.SetLabel(pColor, pStr); }

	public override void Calc(bool pFlag)
	{
		// The flag passed in is ignored: both this control and its label are always recalculated
		// with true.
		base.Calc(true);
		if(mLabel != null) mLabel.Calc(true);
	}

	public override bool Draw()
	{
		if(!mVisible)
			return false;

		mLabel.Draw();
		
		// The input rect starts where the label ends: a 300-wide control with a 120-wide label
		// gets its input at x+120, 180 wide.
		Rect trueRect = mRect;
		trueRect.x = mRect.x + mLabel.GetWidth();	
		trueRect.width = mRect.width - mLabel.GetWidth();	
		
		PushAlignment();
		
		// Names the next control so focus can later be moved to it by that name.
		if(mFocusName.Length > 0) GUI.SetNextControlName(mFocusName);

		string		tmpStr;		
		switch(mEditType)
		{
			case TEditType.PASSWORD:			
				// The text color is swapped to mFieldColor only for this call and then restored,
				// so the style keeps its own color afterwards.
				Color tmpColor = mStyle.normal.textColor;
				SetTextColor(TControlState.NORMAL, this.mFieldColor);
				mValueStr = GUI.PasswordField(trueRect, mValueStr, "*"[0], mStyle);
				SetTextColor(TControlState.NORMAL, tmpColor);
				break;	
			case TEditType.INT:
				tmpStr = GUI.TextField(trueRect, mValueStr, mStyle);
				// An edit is kept only if the whole text parses as an int or is empty, so the
				// field can be cleared; otherwise the previous value stays and the keystroke is
				// lost. Example: typing "a" after "12" gives "12a", which fails to parse, so "12"
				// remains. Text beyond the int range also fails.
				try { int.Parse(tmpStr); mValueStr = tmpStr; } catch(System.Exception ex) { if(tmpStr.Length <= 0) mValueStr = tmpStr; }
				break;					
			case TEditType.FLOAT:				
				// The TextField call sits inside the try. An empty string fails float.Parse, so
				// unlike INT this field cannot be emptied.
				try 
				{
					tmpStr = GUI.TextField(trueRect, mValueStr, mStyle);
					float.Parse(tmpStr);
					mValueStr = tmpStr;
				} 
				catch(System.Exception) 
				{
				}
				break;					
			case TEditType.TEXT:
			default:
				mValueStr = GUI.TextField(trueRect, mValueStr, mStyle);
				break;
		}
		// Always false; callers read mValueStr to get the input.
		return false;
	}
}

/// <summary>
/// Draws a block of text, optionally over a shadow copy.
/// </summary>
public class RxGUITextArea : RxGUIControl 
{
	public static float mLabelHeight = 20;

	public bool				mShadowFlag			= false;	
	public string			mLabelStr			= string.Empty;
	public Color			mLabelColor			= Color.white;
	public Color			mLabelShadowColor	= new Color(0.1f, 0.1f, 0.1f);  

	public float GetTextWidth(string pStr) { return CalcSize(pStr).x; }	

	public RxGUITextArea(GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mLabelStr = pLabelStr;
	}

	/// <summary>
	/// Builds the control with the style returned by GetStyleCopy, whereas RxGUILabel uses
	/// GetStyle.
	/// </summary>
	public RxGUITextArea(RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{
	}

	public RxGUITextArea(RxMenuGUIStyle pStyle, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(pStyle, null, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{
	}
	
	/// <summary>
	/// Defaults to the design-screen width and the current class row height, with no text.
	/// </summary>
	public RxGUITextArea(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY) : this(RxMenuGUIStyle.textarea, pParent, pAlignment, pX, pY, FendaRoGUI.screen.width, mLabelHeight, string.Empty)
	{			
	}
	
	public RxGUITextArea(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(RxMenuGUIStyle.textarea, pParent, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{			
	}

	public RxGUITextArea(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : this(RxMenuGUIStyle.textarea, pParent, pAlignment, pX, pY, pWidth, mLabelHeight, pLabelStr)
	{			
	}


	public void SetLabel(Color pColor, string pStr) { mLabelColor = pColor;	mLabelStr = pStr; }

	public override bool Draw()
	{
		if(!mVisible)
			return false;

		PushAlignment();
		PushFontStyle();
		
		Color tmpColor = mStyle.normal.textColor;
		// The style's normal text color is saved first and restored in both branches. With a
		// shadow, the text is drawn first at mSRect in the shadow color and then at mRect on top.
		if(mShadowFlag)
		{
			SetTextColor(TControlState.NORMAL, mLabelShadowColor);
			GUI.Label(mSRect, mLabelStr, mStyle);
			SetTextColor(TControlState.NORMAL, mLabelColor);
			GUI.Label(mRect, mLabelStr, mStyle);
			SetTextColor(TControlState.NORMAL, tmpColor);
		}
		else
		{
			SetTextColor(TControlState.NORMAL, mLabelColor);
			GUI.Label(mRect, mLabelStr, mStyle);
			SetTextColor(TControlState.NORMAL, tmpColor);
		}
			
		return false;
	}
}

public class RxGUILabel : RxGUIControl 
{
	public static float mLabelHeight = 20;

	public bool				mShadowFlag			= false;	
	public string			mLabelStr			= string.Empty;
	public Color			mLabelColor			= Color.white;
	public Color			mLabelShadowColor	= new Color(0.1f, 0.1f, 0.1f);  

	public RxGUILabel(GUIStyle pStyle, RxGUIControl	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mLabelStr = pLabelStr;
	}

	/// <summary>
	/// Differs from the previous constructor only in the parent's type: a container instead of a
	/// control.
	/// </summary>
	public RxGUILabel(GUIStyle pStyle, RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mLabelStr = pLabelStr;
	}

	/// <summary>
	/// The null parent is cast so the call picks the RxGUIControl overload, because an uncast null
	/// would match both overloads and not compile. The height here is a fixed 20, not mLabelHeight.
	/// </summary>
	public RxGUILabel(float pX, float pY, float pWidth) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), (RxGUIControl)null, TAlignment.NONE, pX, pY, pWidth, 20, string.Empty)
	{			
	}
	
	public RxGUILabel(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, FendaRoGUI.screen.width, mLabelHeight, string.Empty)
	{			
	}
	
	public RxGUILabel(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{			
	}
	
	public RxGUILabel(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, pWidth, mLabelHeight, pLabelStr)
	{			
	}

	public RxGUILabel(RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(RxGUITools.GetStyle(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{
	}
	
	public RxGUILabel(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pLabelStr) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, pWidth, pHeight, pLabelStr)
	{			
	}
	
	public RxGUILabel(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY, float pWidth, string pLabelStr) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, pWidth, mLabelHeight, pLabelStr)
	{			
	}
	
	public RxGUILabel(RxGUIControlContainer	pParent, TAlignment pAlignment, float pX, float pY) : this(RxGUITools.GetStyle(RxMenuGUIStyle.label), pParent, pAlignment, pX, pY, FendaRoGUI.screen.width, mLabelHeight, string.Empty)
	{			
	}


	public float GetTextWidth(string pStr) { return CalcSize(pStr).x; }

	public void SetLabel(GUIStyle pStyle, Color pColor, string pStr, TextAnchor pAnchor, bool pShadowFlag) 
	{ 
		// Replaces mStyle with a new GUIStyle copied from pStyle, or from the application skin's
		// "label" style when pStyle is null, so later alignment and color changes touch only this
		// label's copy.
		mStyle = new GUIStyle(((pStyle != null)? pStyle:RxApplication.mThis.mGUISkin.GetStyle("label"))); 
		mLabelColor = pColor;
		mLabelStr = pStr; 
		SetAlignment(pAnchor);
		mShadowFlag = pShadowFlag;
	}

	public void SetLabel(GUIStyle pStyle, string pStr, TextAnchor pAnchor, bool pShadowFlag) 
	{ 
		// When a style is given, its normal text color becomes the label color; without one, the
		// current label color is kept.
		if(pStyle != null) SetLabel(pStyle, pStyle.normal.textColor, pStr, pAnchor, pShadowFlag);
		else SetLabel(null, mLabelColor, pStr, pAnchor, pShadowFlag);
	}

	/// <summary>
	/// These overloads pass the current style back in, so each call makes a fresh copy of it and
	/// keeps the alignment and shadow unless new ones are given.
	/// </summary>
	public void SetLabel(Color pColor, string pStr, TextAnchor pAnchor, bool pShadowFlag) { SetLabel(mStyle == null? null:mStyle, pColor, pStr, pAnchor, pShadowFlag); }
	public void SetLabel(Color pColor, string pStr) { SetLabel(mStyle == null? null:mStyle, pColor, pStr, mContentAlignment, mShadowFlag); }
	public void SetLabel(string pStr) { SetLabel(mStyle == null? null:mStyle, mLabelColor, pStr, mContentAlignment, mShadowFlag); }

	public override bool Draw()
	{
		if(!mVisible)
			return false;
		
		if(mStyle == null)
		{
			// A label built with a null style falls back to the skin's label style at its first
			// draw; unlike SetLabel, this uses that style object itself, not a copy.
			mStyle = RxApplication.mThis.mGUISkin.GetStyle("label");
		}

		Color tmpColor = mStyle.normal.textColor;
		// Unlike RxGUITextArea, the main text is drawn in both cases; the shadow only adds a pass
		// at mSRect underneath it.
		if(mShadowFlag)
		{
			SetTextColor(TControlState.NORMAL, mLabelShadowColor);
			GUI.Label(mSRect, mLabelStr, mStyle);
		}

		SetTextColor(TControlState.NORMAL, mLabelColor);
		GUI.Label(mRect, mLabelStr, mStyle);
		SetTextColor(TControlState.NORMAL, tmpColor);

		return false;
	}	
}

public class RxGUImage : RxGUIControl 
{
	public Texture			mTexture			= null;
	public Rect				mImagePortion		= new Rect();
	public bool				mImageClipFlag		= false;

	public string 			mFolderStr			= string.Empty;
	public string 			mTextureNameStr		= string.Empty;
	public string 			mExtensionStr 		= string.Empty;
	public Color			mColor				= Color.white;
	
	public RxGUImage(string pNameStr, string pExtensionStr, float pX, float pY, float pWidth, float pHeight) : base(RxMenuGUIStyle.box, TAlignment.NONE, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
	}

	/// <summary>
	/// Constructors without a size pass 0x0, so Draw adopts the texture's own pixel size once it
	/// loads.
	/// </summary>
	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, 0, 0)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
	}

	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, string pNameStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, 0, 0)
	{		
		mTextureNameStr = pNameStr;
	}
	
	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
	}

	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
	}

	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pFolderStr, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
		mFolderStr = pFolderStr;
	}

	public RxGUImage(RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, 0, 0)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
	}

	public RxGUImage(RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
	}

	public RxGUImage(RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pFolderStr, string pNameStr, string pExtensionStr) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTextureNameStr = pNameStr;
		mExtensionStr = pExtensionStr;
		mFolderStr = pFolderStr;
	}

	
	public RxGUImage(RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, Texture pTexture) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTexture = pTexture;
	}

	public RxGUImage(RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, Texture pTexture) : base(RxMenuGUIStyle.box, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{		
		mTexture = pTexture;
	}
	
	
	public override bool Draw()
	{
		if(!mVisible)
			return false;

		if(mTexture == null)
		{
			// Loading is lazy and is retried on every Draw while no texture has been found. A
			// non-empty extension goes through RxAssetManager with the folder, name and extension;
			// otherwise RxAssets is asked by name alone.
			if(mExtensionStr.Length > 0)
			{
				mTexture = RxAssetManager.GetTexture(mFolderStr, mTextureNameStr, mExtensionStr);
			}
			else
			{
				mTexture = RxAssets.GetTexture(mTextureNameStr);
			}

			// The texture's own size is taken only when both dimensions are 0; a control with
			// either one set keeps its size.
			if(mTexture != null && mWidth == 0 && mHeight == 0)
			{
				mWidth = mTexture.width;
				mHeight = mTexture.height;
			}
		}

		if(mTexture != null)
		{
			Color	standardColor = GUI.color;
			// mColor replaces the tint's RGB, while its alpha is multiplied by the current GUI
			// alpha so an enclosing fade still applies: mColor alpha 0.5 under a GUI alpha of 0.4
			// draws at 0.2.
			GUI.color = new Color(mColor.r, mColor.g, mColor.b, mColor.a * standardColor.a);
			// Clip mode draws only mImagePortion, in texture pixels, scaled to mRect through
			// DrawTextureClipped, and it needs mTexture to be a Texture2D for the cast.
			if(!mImageClipFlag)
				GUI.DrawTexture(mRect, mTexture, ScaleMode.StretchToFill, true, 0);
			else
				FendaRoGUI.DrawTextureClipped((Texture2D)mTexture, mRect, mImagePortion);
			
			GUI.color = standardColor;
		}
		
		return false;
	}

	public void SetTexture(Texture2D pTexture) 
	{ 
		// A null texture is ignored. Otherwise clip mode is cleared, so the whole texture shows.
		if(pTexture != null)
		{
			mImageClipFlag = false;
			mTexture = pTexture;
		}
	}

	public void SetSubTexture(Texture2D pTexture, Rect pImageRect) 
	{ 
		// Switches to clip mode. pImageRect is in the texture's pixel space, and a zero width or
		// height gives an infinite scale in DrawTextureClipped.
		if(pTexture != null)
		{
			mTexture = pTexture;
			mImagePortion = pImageRect;
			mImageClipFlag = true;
		}
	}
}

public class RxGUIButton : RxGUIControl 
{
	/// <summary>
	/// Click handler; receives the button that was clicked.
	/// </summary>
	public delegate void HandleCallBack(RxGUIControl pThis); 
	/// <summary>
	/// Called from Draw in the same pass that reports a click, after mIsClickedFlag is set.
	/// </summary>
	public RxGUIButton.HandleCallBack	mHCCB				= null;

	public Texture		mTexture					= null;

	public RxGUILabel	mLabel					= null;
	public bool			mRepeatButtonType		= false;
	public bool			mIsClickedFlag			= false;

	public string		mTextureNameStr		= string.Empty;
	public string		mPressedTextureNameStr	= string.Empty;
	public string		mSelectedTextureNameStr = string.Empty;
	public string 		mExtensionStr = string.Empty;
	public Color		mColor				= Color.white;

	public RxGUIButton(GUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNormalStr, string pSelectedStr) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mTextureNameStr = pNormalStr;
		mSelectedTextureNameStr = pSelectedStr;
		// The pressed state reuses the normal texture name.
		mPressedTextureNameStr = pNormalStr;
		Create(pWidth, pHeight);
	}

	public RxGUIButton(GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNormalStr, string pSelectedStr) : base(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight)
	{
		mTextureNameStr = pNormalStr;
		mSelectedTextureNameStr = pSelectedStr;
		mPressedTextureNameStr = pNormalStr;
		Create(pWidth, pHeight);
	}

	public RxGUIButton(RxMenuGUIStyle pStyle, RxGUIControl pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNormalStr, string pSelectedStr) : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight, pNormalStr, pSelectedStr)
	{ }

	public RxGUIButton(RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight, string pNormalStr, string pSelectedStr) : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight, pNormalStr, pSelectedStr)
	{ }

	public RxGUIButton(GUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight) : this(pStyle, pParent, pAlignment, pX, pY, pWidth, pHeight, string.Empty, string.Empty) 
	{ }

	public RxGUIButton(RxMenuGUIStyle pStyle, RxGUIControlContainer pParent, TAlignment pAlignment, float pX, float pY, float pWidth, float pHeight) : this(RxGUITools.GetStyleCopy(pStyle), pParent, pAlignment, pX, pY, pWidth, pHeight, string.Empty, string.Empty) 
	{ }

	private void Create(float pWidth, float pHeight)
	{
		// Backgrounds are set, then Calc lays out this button while mLabel is still null; the null
		// check in Calc keeps that call working.
		SetTextureInfo();	
		Calc(true);

		Rect trueRect;
		// The label box is the button minus the style padding, relative to the button: width 120
		// and height 40 with padding left 10, right 10, top 5 and bottom 5 give a label at (10,5)
		// sized 100x30.
		if(mStyle == null) trueRect = new Rect(0, 0, pWidth, pHeight);
		else trueRect = new Rect(mStyle.padding.left, mStyle.padding.top, pWidth - (mStyle.padding.left + mStyle.padding.right), pHeight - (mStyle.padding.top + mStyle.padding.bottom));

	    mLabel = new RxGUILabel(this, TAlignment.TOPLEFT, trueRect.xMin, trueRect.yMin, trueRect.width, trueRect.height, string.Empty);
		mLabel.mShadowFlag = true;
		// The label starts empty, in the standard button text color, centered and with a shadow.
		SetLabel(RxGUIControl.mStdButtonTextColor, string.Empty, TextAnchor.MiddleCenter);	
	}

	public void SetLabel(Color pColor, string pStr, TextAnchor pAnchor, float pX, float pY, bool pShadowFlag) 
	{
		// Shadow, displacement and alignment are applied to the child label before its color and
		// text.
		mLabel.mShadowFlag = pShadowFlag;
		mLabel.SetDisplacement(pX, pY);
		mLabel.SetAlignment(pAnchor);
		mLabel.SetLabel(pColor, pStr);
	}
	
	/// <summary>
	/// The shorter overloads keep the label's current alignment, displacement and shadow unless new
	/// ones are given.
	/// </summary>
	public void SetLabel(Color pColor, string pStr) { SetLabel(pColor, pStr, mLabel.mContentAlignment, mLabel.mDisplacementX, mLabel.mDisplacementY, mLabel.mShadowFlag); }
	public void SetLabel(Color pColor, string pStr, bool pShadowFlag) { SetLabel(pColor, pStr, mLabel.mContentAlignment, mLabel.mDisplacementX, mLabel.mDisplacementY, pShadowFlag); }
	public void SetLabel(Color pColor, string pStr, TextAnchor pAnchor) { SetLabel(pColor, pStr, pAnchor, mLabel.mDisplacementX, mLabel.mDisplacementY, mLabel.mShadowFlag); }
	
	public void SetLabelPosition(Rect pRect, TextAnchor pAnchor, TAlignment pAligment)
	{		
		// Writes the label's layout fields directly, with pRect relative to the button, then
		// recalculates the label at once so its rect matches before the next draw.
		mLabel.mAlignment = pAligment;	
		mLabel.mAnchorRelativeX = pRect.xMin;
		mLabel.mAnchorRelativeY = pRect.yMin;
		mLabel.mWidth = pRect.width;
		mLabel.mHeight = pRect.height;	

		mLabel.SetAlignment(pAnchor);
		mLabel.Calc(true);
	}
	
	public bool IsClicked() { return mIsClickedFlag; }
	/// <summary>
	/// Only clears the flag; Draw overwrites it on every pass anyway.
	/// </summary>
	public override void Reset() { mIsClickedFlag = false; }

	public override void Calc(bool pIgnoreParentFlag)
	{
		// The flag is ignored, as in RxGUIField; the label, once built, is recalculated after the
		// button.
		base.Calc(true);
		if(mLabel != null) mLabel.Calc(true);
	}
	
	public void ResetTextureInfo()
	{
		ResetBackgroundTextures();		
	}

	public void SetTextureInfo()
	{
		// Each state gets the texture named for it, loaded through RxAssets and cast to Texture2D,
		// or keeps its current background when the name is empty. Normal, hover and active use the
		// normal, selected and pressed names.
		SetBackgroundTextures(mTextureNameStr.Length <= 0? GetBackground(TControlState.NORMAL):(Texture2D)RxAssets.GetTexture(mTextureNameStr), 
							  mSelectedTextureNameStr.Length <= 0? GetBackground(TControlState.HOVER):(Texture2D)RxAssets.GetTexture(mSelectedTextureNameStr), 
							  mPressedTextureNameStr.Length <= 0? GetBackground(TControlState.ACTIVE):(Texture2D)RxAssets.GetTexture(mPressedTextureNameStr));		
	}

	public void SetTexture(string pNormalStr, string pSelectedStr)
	{
		mTextureNameStr = pNormalStr;
		mSelectedTextureNameStr = pSelectedStr;
		mPressedTextureNameStr = pNormalStr;
		SetTextureInfo();
	}

	public void SetTexture(string pNormalStr)
	{
		// One texture is used for all three states.
		mTextureNameStr = pNormalStr;
		mSelectedTextureNameStr = pNormalStr;
		mPressedTextureNameStr = pNormalStr;
		SetTextureInfo();
	}

	public override bool Draw()
	{
		if(!mVisible)
			return false;

		bool		returnFlag = false;

		// RepeatButton reports true on every pass while the button is held, and Button only on the
		// pass where a click completes. Both are drawn with empty content, so the text comes from
		// the child label drawn over the button.
		if(mRepeatButtonType)
		{
			returnFlag = GUI.RepeatButton(mRect, string.Empty, mStyle);
		}
		else
		{
			returnFlag = GUI.Button(mRect, string.Empty, mStyle);
		}
		mLabel.Draw();
	
		// The flag reflects this pass only and returns to false on the next pass without a click.
		mIsClickedFlag = returnFlag;
		if(returnFlag && mHCCB != null) mHCCB(this);		

		return returnFlag;
	}
}
