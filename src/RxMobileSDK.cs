/*
 * Two dialogs, RxVideoDlg and RxUrlDlg, show a web page through the EtceteraAndroid web view over
 * a near full-screen panel. CreateDlg builds one, and DoCreate sizes it from screen scale, adds a
 * centred title and a close button in the top-right corner, and clears the class's static mClosed
 * flag. Draw runs every GUI frame: it paints the panel and base controls, then either asks the
 * plugin to show the URL when no view is open, or draws a translated offline notice. HandleCB
 * closes the web view, sets mClosed so later Draw calls return at once, and disposes the dialog.
 */
using System;
using UnityEngine;

public class RxVideoDlg : RxDialog
{

	/// <summary>
	/// Static, so one flag is shared by every RxVideoDlg; HandleCB sets it and DoCreate clears it,
	/// and while it is true Draw returns false without drawing.
	/// </summary>
	protected static Boolean mClosed = false;
	
	/// <summary>
	/// URL handed to the web view, taken from the constructor's message argument.
	/// </summary>
	protected String 	mUrlStr = String.Empty;	

	
	public RxVideoDlg(RxMenuPage pParentPage, String pTitleStr, String pMessageStr, 
		float pX, float pY, float pWidth, float pHeight, HandleCallBack pHCB) : 
	 base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
	{
		mUrlStr = pMessageStr;
	}		

	public static RxDialog CreateDlg(RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, HandleCallBack pHCB){
		return new RxVideoDlg(pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB);
	}
	
	/// <summary>
	/// Callback for any button: closes the inline web view, sets the shared flag so Draw stops
	/// before it can reopen the view, and disposes the dialog when one is passed.
	/// </summary>
	public static void HandleCB(RxDialog pDlg, bool pOk, TDialogButtonClick pButton)
	{
        EtceteraAndroid.inlineWebViewClose();

        mClosed = true;
        if (pDlg != null) pDlg.Dispose();
		Debug.Log("Close video from GUI : " + mClosed);
	}
	
	protected override void DoCreate(String pTitleStr, String pMessageStr, float pWidth, float pHeight)
	{
		mControls.Clear();
		Debug.Log(GetType() + ".DoCreate " + mRect);
		// Placement ignores the position and size given to the constructor: 17 scaled units in
		// from the top-left, width the screen minus 34 so both side margins are 17; a 1024-wide
		// screen at scale 1 gives x 17, width 990, height 654.
		float dlgX = 17 * FendaRoGUI.screenScale.x;
		float dlgY = 17 * FendaRoGUI.screenScale.y;		

		float dlgWidth = FendaRoGUI.screen.width - 34 * FendaRoGUI.screenScale.x;
		float dlgHeight = 654 * FendaRoGUI.screenScale.y;		

		mAnchorRelativeX = dlgX;
		mAnchorRelativeY = dlgY;
		mWidth = dlgWidth;
		mHeight = dlgHeight;

		// Runs before mRect is read below for the title and close-button layout.
		Calc(true);
		
		GUIStyle menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);	
		Rect bgRect	= new Rect(	menuPanelIS.padding.left, 0, 
								mRect.width - (menuPanelIS.padding.left + menuPanelIS.padding.right), 
								mRect.height - (menuPanelIS.padding.top + menuPanelIS.padding.bottom));	

		GUIStyle titleIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabelXL);
		// Height of one line in the XL label style at the panel width; the title is inset 40 on
		// the left and is 80 narrower, so it sits centred over the panel.
		float scaledTitleHeight = titleIS.CalcHeight(new GUIContent("Xq"), bgRect.width);
		mTitle = new RxGUILabel(this, RxGUIControl.TAlignment.TOPLEFT, bgRect.xMin + 40, mRect.yMin, 
			bgRect.width - 80, scaledTitleHeight, pTitleStr);
		mTitle.SetAlignment(TextAnchor.UpperCenter);
		mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);


		Texture2D texture = Resources.Load("btn_quit") as Texture2D;
		Texture2D textureActive = Resources.Load("btn_quit_active") as Texture2D;
		// Without the btn_quit texture the button falls back to 80 by 80.
		dlgWidth = texture != null ? texture.width : 80;
		dlgHeight = texture != null ? texture.height : 80;		

		// Puts the button's right edge on the dialog's right edge, at the top.
		dlgX = mRect.width - dlgWidth ;
		dlgY = 0;
		mCancelButton = new RxGUIButton(RxMenuGUIStyle.button, this, 
			RxGUIControl.TAlignment.TOPLEFT, dlgX, dlgY, 
			dlgWidth, dlgHeight, string.Empty, String.Empty);

		mCancelButton.SetBackgroundTextures(texture, textureActive, textureActive);

		
		Calc(true);
		
		// Reset so a dialog created after an earlier one was closed is drawn again.
		mClosed = false;
	}
	
	public override Boolean Draw()
	{
		if(mClosed) return false;
		GUIStyle menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);	
		Rect bgRect	= mRect;		

		FendaRoGUI.Label(bgRect, string.Empty, menuPanelIS);
		
		// Base draws the title and close button; its result is what Draw returns.
		Boolean lOk = base.Draw();
		if(RxApplication.hasInternet) {
			
			// Draw runs every frame, so this guard keeps showWebView from being called while the
			// plugin reports a view open; if that view goes away while mClosed is still false, the
			// next frame opens it again.
			if(!EtceteraAndroid.viewOpened && !mClosed)
			{
				float tmpX  = 35	* FendaRoGUI.screenScale.x;
				float tmpY 	= 98	* FendaRoGUI.screenScale.y;
				float tmpW	= 940 	* FendaRoGUI.screenScale.x;
				float tmpH	= 560 	* FendaRoGUI.screenScale.y;
				
				// In hi-res mode the scaled rect is doubled, e.g. width 940 at scale 1 becomes
				// 1880.
				if(RxApplication.mSettings.IsHiRes) {
					tmpX 	*= 2;
					tmpY 	*= 2;
					tmpW 	*= 2;
					tmpH 	*= 2;			
				}
				

				bgRect = new Rect(tmpX, tmpY, tmpW, tmpH);

				// Change position and size to physic integer.
				bgRect 	= RxGUITools.RectToPoints(bgRect);
				tmpW 	= (int)bgRect.width;
				tmpH 	= (int)bgRect.height;
				tmpX 	= (int)bgRect.xMin;
				tmpY 	= (int)bgRect.yMin;

				
				EtceteraAndroid.showWebView(mUrlStr);				
			}
		}
		else
		{
			// Offline, a translated notice is drawn in the text-area style at 35,98, size 940 by
			// 560 design units, scaled.
			float tmpX  = 35	* FendaRoGUI.screenScale.x;
			float tmpY 	= 98	* FendaRoGUI.screenScale.y;
			float tmpW	= 940 	* FendaRoGUI.screenScale.x;
			float tmpH	= 560 	* FendaRoGUI.screenScale.y;
			
			
			bgRect = new Rect(tmpX, tmpY, tmpW, tmpH);
			
			menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.textarea);
						
			GUI.Label(bgRect, string.Empty + RxTranslations.Get("txt_no_video"), menuPanelIS);
		}
		
		return lOk;
	}
}
public class RxUrlDlg : RxDialog
{
	Rect mBodyRect;
	
	/// <summary>
	/// Public and static: one flag shared by all RxUrlDlg instances, separate from the RxVideoDlg
	/// flag.
	/// </summary>
	public static Boolean mClosed = false;
	
	protected String 	mUrlStr = String.Empty;	

	
	public RxUrlDlg(RxMenuPage pParentPage, String pTitleStr, String pMessageStr, 
		float pX, float pY, float pWidth, float pHeight, HandleCallBack pHCB) : 
	 base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
	{
		mUrlStr = pMessageStr;
		
		// Page area below the title; both branches build the same rect. With a design height of
		// 768, y is 76 times scale.y and height 670 times scale.y, while width uses screenScaleGUI
		// rather than screenScale.
		if(RxApplication.isMobile) {
			mBodyRect = new Rect(20 * FendaRoGUI.screenScale.x, 
			RxGUITools.mDesignScreenHeight * 76/768f * FendaRoGUI.screenScale.y, 
			980 * FendaRoGUI.screenScaleGUI.x, 
			RxGUITools.mDesignScreenHeight * 670/768f * FendaRoGUI.screenScale.y);						
		}
		else {
			mBodyRect = new Rect(20 * FendaRoGUI.screenScale.x, 
			RxGUITools.mDesignScreenHeight * 76/768f * FendaRoGUI.screenScale.y, 
			980 * FendaRoGUI.screenScaleGUI.x, 
			RxGUITools.mDesignScreenHeight * 670/768f * FendaRoGUI.screenScale.y);
		}
	}		

	public static RxDialog CreateDlg(RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, HandleCallBack pHCB){
		return new RxUrlDlg(pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB);
	}
	
	public static void HandleCB(RxDialog pDlg, bool pOk, TDialogButtonClick pButton)
	{
        // The flag is set before the web view is closed and the dialog disposed, so Draw returns
        // early from then on.
        mClosed = true;
        EtceteraAndroid.inlineWebViewClose();
        if (pDlg != null) pDlg.Dispose();
		Debug.Log("Close url from GUI : " + mClosed);
	}
	
	protected override void DoCreate(String pTitleStr, String pMessageStr, float pWidth, float pHeight)
	{
		mControls.Clear();
		Debug.Log(GetType() + ".DoCreate " + mRect);
		// Nearly full screen: an 8-unit margin on each side and a height of 752 scaled; a
		// 1024-wide screen at scale 1 gives width 1008.
		float dlgX = 8 * FendaRoGUI.screenScale.x;
		float dlgY = 8 * FendaRoGUI.screenScale.y;		

		float dlgWidth = FendaRoGUI.screen.width - 16 * FendaRoGUI.screenScale.x;
		float dlgHeight = 752 * FendaRoGUI.screenScale.y;		

		mAnchorRelativeX = dlgX;
		mAnchorRelativeY = dlgY;
		mWidth = dlgWidth;
		mHeight = dlgHeight;

		Calc(true);
		
		GUIStyle menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);	
		Rect bgRect	= new Rect(	menuPanelIS.padding.left, 0, 
								mRect.width - (menuPanelIS.padding.left + menuPanelIS.padding.right), 
								mRect.height - (menuPanelIS.padding.top + menuPanelIS.padding.bottom));	

		GUIStyle titleIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabelXL);
		float scaledTitleHeight = titleIS.CalcHeight(new GUIContent("Xq"), bgRect.width);
		mTitle = new RxGUILabel(this, RxGUIControl.TAlignment.TOPLEFT, bgRect.xMin + 40, mRect.yMin, 
			bgRect.width - 80, scaledTitleHeight, pTitleStr);
		mTitle.SetAlignment(TextAnchor.UpperCenter);
		mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);


		Texture2D texture = Resources.Load("btn_quit") as Texture2D;
		Texture2D textureActive = Resources.Load("btn_quit_active") as Texture2D;
		dlgWidth = texture != null ? texture.width : 80;
		dlgHeight = texture != null ? texture.height : 80;		

		dlgX = mRect.width - dlgWidth ;
		dlgY = 0;
		mCancelButton = new RxGUIButton(RxMenuGUIStyle.button, this, 
			RxGUIControl.TAlignment.TOPLEFT, dlgX, dlgY, 
			dlgWidth, dlgHeight, string.Empty, String.Empty);

		mCancelButton.SetBackgroundTextures(texture, textureActive, textureActive);

		
		Calc(true);
		
		mClosed = false;
	}
	
	public override Boolean Draw()
	{
		if(mClosed) return false;
		GUIStyle menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);	
		Rect bgRect	= mRect;		

		FendaRoGUI.Label(bgRect, string.Empty, menuPanelIS);
		
		Boolean lOk = base.Draw();
		// In the editor the body area is drawn as a translucent black box, marking where the page
		// goes.
		if(Application.isEditor)
		{
			GUI.Box(mBodyRect, string.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxBlackTrans));
		}
		if(RxApplication.hasInternet) {

			// Same reopen guard as RxVideoDlg, but the area comes from mBodyRect, doubled in
			// hi-res mode.
			if (!EtceteraAndroid.viewOpened && !mClosed) {
				float tmpX  = mBodyRect.xMin;
				float tmpY 	= mBodyRect.yMin;
				float tmpW	= mBodyRect.width;
				float tmpH	= mBodyRect.height;
				
				if(RxApplication.mSettings.IsHiRes) {
					tmpX 	*= 2;
					tmpY 	*= 2;
					tmpW 	*= 2;
					tmpH 	*= 2;			
				}
				

				bgRect = new Rect(tmpX, tmpY, tmpW, tmpH);

				// Change position and size to physic integer.
				bgRect 	= RxGUITools.RectToPoints(bgRect);
				tmpW 	= (int)bgRect.width;
				tmpH 	= (int)bgRect.height;
				tmpX 	= (int)bgRect.xMin;
				tmpY 	= (int)bgRect.yMin;

				
				EtceteraAndroid.showWebView(mUrlStr);
			}
		}
		else
		{
			// Offline, the body area shows the translated text keyed txt_url_internet.
			float tmpX  = mBodyRect.xMin;
			float tmpY 	= mBodyRect.yMin;
			float tmpW	= mBodyRect.width;
			float tmpH	= mBodyRect.height;
			
			
			bgRect = new Rect(tmpX, tmpY, tmpW, tmpH);
			
			menuPanelIS = RxGUITools.GetStyle(RxMenuGUIStyle.textarea);
						
			GUI.Label(bgRect, string.Empty + RxTranslations.Get("txt_url_internet"), menuPanelIS);
		}
		
		return lOk;
	}
}
