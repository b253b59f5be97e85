/*
 * Draws a modal store message each GUI frame with immediate-mode calls. DoCreate only stores the
 * title and message and loads the glare texture. Draw dims the screen, places a box by screen
 * fractions, overlays the glare, then prints the title, the wrapped body and, when enableOk is
 * set, an OK button whose click calls the callback and sets mRemoved. The private helpers work on
 * a new style built from the one passed, clear its background and switch to a bigger font on the
 * iPhone layout.
 */
using System;
using UnityEngine;

public class RxStoreMsg : RxDialog
{
	protected String mTitleStr;
	protected String mMessageStr;	
	
	/// <summary>
	/// Optional glare overlay; null when the resource is missing, and Draw then skips it.
	/// </summary>
	Texture2D mGlare = null;

	/// <summary>
	/// When true, Draw adds an OK button below the message.
	/// </summary>
	public Boolean enableOk = false;
	
	public RxStoreMsg(RxMenuPage pParentPage, String pTitleStr, String pMessageStr, 
		float pX, float pY, float pWidth, float pHeight, HandleCallBack pHCB) : base(pParentPage, pTitleStr, pMessageStr, 
																					 pX, pY, pWidth, pHeight, pHCB) {}
	public Boolean enableCancel {
		set {
		}
	}
	public Boolean enableYes { 
		set {
		}
	}
	public Boolean enableNo {
		set {
		}
	}

	public static RxDialog CreateDlg(RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, HandleCallBack pHCB){
		return new RxStoreMsg(pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB);
	}
	
	public static void HandleCB(RxDialog pDlg, bool pOk, TDialogButtonClick pButton){}
	
	protected override void DoCreate(string pTitleStr, String pMessageStr, float pWidth, float pHeight)
	{
		mControls.Clear();
		
		mTitleStr		= pTitleStr;
		mMessageStr 	= pMessageStr;
		mGlare = Resources.Load("RxDialogGlare") as Texture2D;
	}

	public override Boolean Draw()
	{
		
		// Full-screen translucent black boxes dim everything behind the dialog; each one layers
		// more darkening.
		GUI.Box(new Rect(0,0, FendaRoGUI.screen.width, FendaRoGUI.screen.height), String.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxBlackTrans));
		GUI.Box(new Rect(0,0, FendaRoGUI.screen.width, FendaRoGUI.screen.height), String.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxBlackTrans));
		
		
		float dlgWidth = 0;
		float dlgHeight = 0;
		float dlgX = 0;
		float dlgY = 0;		
		float glareMargin = 1;		

		// Mobile uses 80% by 50% of the screen, otherwise 60% by 30%. The box is centred
		// horizontally, and the 0.4 factor lifts it above vertical centre: on a 1024 by 768 mobile
		// screen it is 819.2 by 384 at 102.4, 153.6.
		if(RxApplication.mSettings.IsMobile) {
			dlgWidth 	= FendaRoGUI.screen.width * 0.8f;
			dlgHeight 	= FendaRoGUI.screen.height * 0.5f;
			dlgX 		= (FendaRoGUI.screen.width - dlgWidth) * 0.5f;
			dlgY 		= (FendaRoGUI.screen.height - dlgHeight) * 0.4f;
		}
		else {
			dlgWidth 	= FendaRoGUI.screen.width * 0.6f;
			dlgHeight 	= FendaRoGUI.screen.height * 0.3f;
			dlgX 		= (FendaRoGUI.screen.width - dlgWidth) * 0.5f;
			dlgY 		= (FendaRoGUI.screen.height - dlgHeight) * 0.4f;
		}

		
		Rect dlgRect = new Rect(dlgX, dlgY, dlgWidth, dlgHeight);
		GUIStyle dlgStyle = RxStoreKit.GetStyleCopy("RxStoreDialog");

		GUI.Box(dlgRect, String.Empty, dlgStyle);
		

		if(mGlare != null) {
			// Glare covers the top fifth of the box, inset by 1 on the left, top and right.
			Rect glareRect = new Rect(	dlgRect.xMin 	+ glareMargin,
										dlgRect.yMin 	+ glareMargin,
										dlgRect.width	- 2 * glareMargin,
										dlgRect.height	* 0.2f);
			GUI.DrawTexture(glareRect, mGlare);
		}
		
		Rect titleBgRect = dlgRect;

		// Cleared after the box is drawn, so the title and text drawn later with this style have
		// no background.
		dlgStyle.normal.background = null;
		
		float scaledTitleHeight = dlgStyle.CalcHeight(new GUIContent("Wp"), dlgRect.width);
        Rect btnRect = this.GetDialogButttonRect();

        Rect titleRect = new Rect(dlgRect.xMin, dlgRect.yMin, dlgRect.width, scaledTitleHeight * 1f);


        dlgStyle.alignment = TextAnchor.UpperCenter;
        this.PrintDialogTitle(titleRect, dlgStyle, mTitleStr);
		
        // Body sits under the title and leaves room for 1.2 button heights: a 384-high box with a
        // 30-high title and a 64-high button leaves 277.2.
        dlgRect = new Rect(dlgRect.xMin, titleRect.yMax, dlgRect.width, titleBgRect.height - (titleRect.height + btnRect.height * 1.2f)); //make dlg smaller without title and buttons
        this.PrintDialogText(dlgRect, dlgStyle, mMessageStr);
        // Button is centred horizontally at the body's bottom edge, sized from
        // GetDialogButttonRect.
        dlgRect = new Rect(dlgRect.xMin + (dlgRect.width - btnRect.width) * 0.5f, dlgRect.yMax, btnRect.width, btnRect.height); //make dlg smaller without title and buttons	
        
		if(enableOk) {
			if(PrintDialogOkBtn(dlgRect , RxTranslations.Get("rxstore_ok"))) {
				// The callback receives OK and mRemoved is then set; Draw itself always returns
				// false.
				mHCB(this, true, RxDialog.TDialogButtonClick.OK_BUTTON);
				mRemoved = true;				
			}
		}
		
		return false;
	}

    private void PrintDialogTitle(Rect pRect, GUIStyle pStyle, String pText)
    {
        // The GUIStyle copy constructor keeps the caller's style unchanged; the title is one line,
        // centred both ways.
        GUIStyle lStyle = new GUIStyle(pStyle);
        lStyle.normal.background = null;
        lStyle.alignment = TextAnchor.MiddleCenter;
        lStyle.wordWrap = false;

        // Only the iPhone layout swaps in the bigger app font; other layouts keep the style's
        // font.
        TRxAppLayout layout = RxApplication.DeterminePlatformLayOut();
        switch(layout) {
            case TRxAppLayout.IPHONE:
                lStyle.font = RxAssetManager.mThis.GetAppFontBigger(lStyle.font);
                break;
            default:
                break;
        }
        FendaRoGUI.Label(pRect, pText, lStyle);
    }


    private void PrintDialogText(Rect pRect, GUIStyle pStyle, String pText)
    {
        // Like the title, but top-aligned and word-wrapped so long messages span several lines.
        GUIStyle lStyle = new GUIStyle(pStyle);
        lStyle.normal.background = null;
        lStyle.alignment = TextAnchor.UpperCenter;
        lStyle.wordWrap = true;

        TRxAppLayout layout = RxApplication.DeterminePlatformLayOut();
        switch (layout)
        {
            case TRxAppLayout.IPHONE:
                lStyle.font = RxAssetManager.mThis.GetAppFontBigger(lStyle.font);
                break;
            default:
                break;
        }
        FendaRoGUI.Label(pRect, pText, lStyle);
    }

    private Boolean PrintDialogOkBtn(Rect pRect, String pText)
    {
        // Style is fetched again on each call, with the bigger font on iPhone; GUI.Button returns
        // true on the frame the button is clicked.
        GUIStyle btnStyle = RxStoreKit.GetStyleCopy("RxStoreDialogBtn");

        TRxAppLayout layout = RxApplication.DeterminePlatformLayOut();
        switch (layout)
        {
            case TRxAppLayout.IPHONE:
                btnStyle.font = RxAssetManager.mThis.GetAppFontBigger(btnStyle.font);
                break;
            default:
                break;
        }
        return GUI.Button(pRect, pText, btnStyle);
    }
	
	private Rect GetDialogButttonRect()
	{		
		// Height becomes 64 on mobile and 44 elsewhere, so the initial 32 is always replaced;
		// width is three heights, 192 or 132.
		float btnHeight = 32;

		if(RxApplication.mSettings.IsMobile) {
			btnHeight = 64;

		}
		else {
			btnHeight = 44;
		}

		float btnY = 32 * FendaRoGUI.screenScale.y;
		
		Rect rect = new Rect(0, btnY, 3 * btnHeight, btnHeight);

		return rect;	
	}
}
