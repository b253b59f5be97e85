/*
 * Draws a window holding a scrolling text area, a close button, optional arrow buttons and an
 * optional centred OK button, and tracks its visibility together with a camera mask rectangle. The
 * window calls HandleDraw back while OnGUI finds the dialog visible. Show and Hide add and remove
 * the mask rectangle, and HandleDraw keeps that rectangle matched to the window's current rect.
 * The OK callback fires on a click with a null button, or when the camera mirror flag turns off
 * with the close button as its argument, so callers can tell the two apart.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxAudioDialog2 
{
	private RxGUICtrlButton.HandleClickCallBack	mHOkCB;
	/// <summary>
	/// Last seen value of the camera mirror flag; HandleDraw compares it each frame to detect a
	/// change.
	/// </summary>
	private	bool								mOnOff;
	private	RxGUICtrlButton.HandleClickCallBack	mCloseCB;
	public	RxWindow							mWindow;
			/// <summary>
			/// Set only when the camera accepted the mask rectangle (id zero or more), so
			/// DisableMaskRect removes only a rectangle that was actually added.
			/// </summary>
			bool								mMaskedRectEnabled=false;
	public	RxGUICtrlTextArea					mTextArea=new RxGUICtrlTextArea();
	private	string								mTextStr=string.Empty;
	private	List<RxGUICtrlButton>				mButtonList=new List<RxGUICtrlButton>();
	private	string								mOkButtonStr=string.Empty;
	/// <summary>
	/// OK button size; the constructor resets both values per platform, and AddOkButton or
	/// SetOkButton then override the width.
	/// </summary>
	private	int									mButtonWidth=100;
	private	int									mButtonHeight=52;
	/// <summary>
	/// Starts true, so the first Show adds no mask rectangle; one is added only after a Hide
	/// followed by a Show.
	/// </summary>
	private	bool								mVisible=true;
	/// <summary>
	/// Stays -1 until EnableMaskRect obtains an id from the camera.
	/// </summary>
	private	int									mMaskRectId=-1;
	private	bool								mOkVisible=true;
	
	public	bool			Visible { get { return mVisible; } }
	public	Rect			ViewRect { get { return mWindow==null ? new Rect(0,0,0,0) : mWindow.mRect; } }
	
	public RxAudioDialog2(int pX,int pY,int pWidth,int pHeight,string pTitleStr,string pTextStr,RxGUICtrlButton.HandleClickCallBack pCloseCB)
	{	mWindow=new RxWindow(pX,pY,pWidth,pHeight,pTitleStr,HandleDraw);
		// The close button is the first list entry, and HandleDraw passes mButtonList[0] to the OK
		// callback on a mirror change.
		mButtonList.Add( new		RxGUICtrlButton(mWindow,1.0f,0.0f,-42,8,32,32,"btn_close",".png",false,pCloseCB));

		mTextStr	=	pTextStr;
		if (RxApplication.mSettings.IsMobile)
		{
			mButtonWidth =100;
			mButtonHeight=60;
		}
		else
		{
			mButtonWidth 	= 50;
			mButtonHeight	= 56;
		}

	}

	////////////////////////////////////////////////
	// Property: CanDrag
	////////////////////////////////////////////////
	public	bool CanDrag 
	{ 
		get { return mWindow!=null ? mWindow.mDragFlag : false; } 
		set { if (mWindow!=null) mWindow.mDragFlag=value; }
	}
	
	public	void AddOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB,string pOkButtonStr)
	{
		mHOkCB=pOkCB;
		mOkButtonStr=pOkButtonStr;
		// Uses a fixed 100-pixel width, unlike SetOkButton, which measures the label.
		mButtonWidth =100;
	}
	
	public	void SetOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB,string pOkButtonStr)
	{
		GUIStyle style=RxGUITools.GetStyleCopy(RxMenuGUIStyle.button);
		Vector2 size=style.CalcSize(new GUIContent(pOkButtonStr));
		// Label width plus 40 of margin, with a floor of 100; a label 90 wide gives
		// max(100,130)=130, and one 50 wide gives 100.
		mButtonWidth = (int)Mathf.Max(100,size.x+40);
		mHOkCB=pOkCB;
		mOkButtonStr=pOkButtonStr;
	}
	
	public	void SetOkButton(RxGUICtrlButton.HandleClickCallBack pOkCB,string pOkButtonStr,int pWidth)
	{
		SetOkButton(pOkCB,pOkButtonStr);
	}

	public	void SetText(string pTextStr)
	{
		mTextStr=pTextStr;
	}
	
	public	void SetTitle(string pTitleStr)
	{
		if (mWindow!=null)
			mWindow.mTitleStr=pTitleStr;
	}

	
	public	void AddLeftRightButtons(RxGUICtrlButton.HandleClickCallBack pLeftCB,RxGUICtrlButton.HandleClickCallBack pRightCB)
	{
		mButtonList.Add( new		    RxGUICtrlButton(mWindow,1.0f,1.0f,-34,-38,   32,32,"Arrow_Right",".png",false,pRightCB));
		mButtonList.Add( new				RxGUICtrlButton(mWindow,0.0f,1.0f,2,-38,   32,32,"Arrow_Left",".png",false,pLeftCB));
	}
	
	public	void HandleCloseCallBack(RxGUICtrlButton pThis) 
	{ 
		if (mCloseCB!=null)
		{
			mCloseCB(pThis);
		}
		Hide();
	}
	
	public	void	ShowOk()
	{
		mOkVisible=true;
	}
	
	public	void	HideOk()
	{
		mOkVisible=false;
	}
	
	public	void EnableMaskRect()
	{
		if (!mMaskedRectEnabled)
		{
			// ViewRect is a zero rect when there is no window; HandleDraw later moves the
			// rectangle to the window's real position.
			mMaskRectId			=RxApplication.RxCamera.AddMaskRect(ViewRect);
			mMaskedRectEnabled	=mMaskRectId>=0;
		}
	}

	public	void DisableMaskRect()
	{
		if (mMaskedRectEnabled)
		{
			mMaskedRectEnabled=false;
			RxApplication.RxCamera.RemoveMaskRect(mMaskRectId);
		}
	}

	public virtual void Show()
	{
		// Adds the mask only on a hidden-to-visible change, so repeated Show calls don't stack
		// rectangles.
		if (!mVisible)
		{
			EnableMaskRect();
		}
		mVisible		=true;
	}

	public virtual void Hide()
	{
		mVisible					=false;
		if (!mVisible)
		{
			DisableMaskRect();
		}
	}

			
	////////////////////////////////////////////////////
	// Function: HandleDraw
	// Description: Is processed inside the window draw,
	// 				called by RxWindow.
	////////////////////////////////////////////////////
	public	void HandleDraw(RxWindow		pWindow,int windowID)
	{
		GUIStyle	 textareaStyle=RxGUITools.GetStyle(RxMenuGUIStyle.textarea);
		GUIStyle	 windowStyle=RxGUITools.GetStyle(RxMenuGUIStyle.window);
		GUIStyle	 paddingStyle=RxGUITools.GetStyle(RxMenuGUIStyle.button);
		
		// Client area in window-local coordinates: inside the window style's left and right
		// padding, from the top border down to the bottom padding.
		Rect		cliRect	 =new Rect(windowStyle.padding.left,windowStyle.border.top,pWindow.mWidth-(windowStyle.padding.left+windowStyle.padding.right),pWindow.mHeight-(windowStyle.border.top+windowStyle.padding.bottom));
		// Centres the OK button along the bottom of the client area; a client width of 400 with a
		// button width of 100 gives x=150.
		Rect		okRect	 =new Rect(0.5f*(cliRect.width-mButtonWidth),cliRect.yMax-mButtonHeight,mButtonWidth,mButtonHeight);
		// Text gets the client height minus 1.15 button heights, leaving a gap above the OK
		// button; a height of 300 with a button of 60 leaves 231.
		Rect		textrect =new Rect(cliRect.xMin,cliRect.yMin,cliRect.width,cliRect.height-mButtonHeight*1.15f);
		if (textareaStyle!=null)
		{
			mTextArea.OnGUI(textrect,mTextStr);
		}
		
		// Runs on every draw, so the mask follows the window when it is dragged.
		RxApplication.RxCamera.UpdateMaskRect(mMaskRectId,pWindow.mRect);
		
		foreach (RxGUICtrlButton button in mButtonList)
		{
			button.Draw();
		}

		if ((mOkVisible) && (mHOkCB!=null))
		{   
			// Also entered without a click, on the frame the camera mirror flag differs from the
			// last seen value.
			if (GUI.Button(okRect,mOkButtonStr,paddingStyle) || mOnOff!=RxApplication.RxCamera.mMirror)
			{   
				// A mirror change takes priority over a click in the same frame; only the change
				// to off calls back, passing the close button, while the change to on is just
				// recorded.
				if (mOnOff!=RxApplication.RxCamera.mMirror)
				{
					mOnOff=RxApplication.RxCamera.mMirror;
					if (!mOnOff)
					{
						mHOkCB(mButtonList[0]);
					}
				}
				else
				{
					// A real click passes null to mark it as a button press.
					mHOkCB(null);
				}
			}
		}
	}
	
	public	void Update()
	{
		mTextArea.Update();
	}
	
	public	void OnGUI()
	{
		if (Visible)
		{
			// mWindow.Draw reaches HandleDraw through the callback given to RxWindow.
			mWindow.Draw();
		}
	}	
}
