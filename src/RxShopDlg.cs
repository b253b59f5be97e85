using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Class which can create a RxGUI version of a Dialog
/// </summary>
public class RxShopDlg : RxDialog
{
    public RxMenuPageWizardCategoryButton mSelectedButton;
    private Texture2D mLevelOk;
    private Texture2D mLevelFail;

    /// <summary>
    /// The level shop items.
    /// </summary>
    public Dictionary<int, RxShopItem> shopItems = new Dictionary<int, RxShopItem>();
    private List<RxGUImage> mLevelLines = new List<RxGUImage>();

    /// <summary>
    /// Initializes a new instance of the <see cref="RxShopDlg"/> class.
    /// </summary>
    /// <param name="pParentPage">The page this dialog is added to.</param>
    /// <param name="pTitleStr">The title string.</param>
    /// <param name="pMessageStr">The message string.</param>
    /// <param name="pX">Relative x position.</param>
    /// <param name="pY">Relative y position.</param>
    /// <param name="pWidth">Width of the dialog.</param>
    /// <param name="pHeight">Height of the dialog.</param>
    /// <param name="pHCB">Handler for dialog events</param>
    public RxShopDlg(
		RxMenuPage pParentPage,
		string pTitleStr,
		string pMessageStr,
		float pX,
		float pY,
		float pWidth,
		float pHeight,
		RxDialog.HandleCallBack pHCB) : 
        base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB)
    {}

    /// <summary>
    /// Static creator for the dialog
    /// </summary>
    /// <param name="pParentPage">The page this dialog is added to.</param>
    /// <param name="pTitle">The message box title.</param>
    /// <param name="pMsg">The message.</param>
    /// <param name="pX">Relatieve x location (0..1) of the top left corner of the message box</param>
    /// <param name="pY">Relatieve y location (0..1) of the top left corner of the message box</param>
    /// <param name="pW">Relatieve width (0..1) of the message box</param>
    /// <param name="pH">Relatieve height (0..1) of the message box</param>
    /// <param name="pHCB">Reference to the handle callback.</param>
    /// <returns></returns>
    public static RxDialog CreateDlg(
    	RxMenuPage pParentPage,
    	string pTitle, 
		string pMsg,
		float pX, float pY, 
		float pW, float pH,
        RxDialog.HandleCallBack pHCB)
    {
        return new RxShopDlg(pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB);        
    }

    /// <summary>
    /// Handle callback
    /// </summary>
    /// <param name="pDlg">Dialog.</param>
    /// <param name="pOk">If set to <c>true</c> p ok.</param>
    /// <param name="pButton">P button.</param>
    public new void HandleCB(RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
    {
        if (pOk && mParentPage != null)
        {
            if (pButton == RxDialog.TDialogButtonClick.CANCEL_BUTTON)
            {
                Debug.Log("RxDialog.TDialogButtonClick.CANCEL_BUTTON");
                mParentPage.mStates.Next();
            }
        }
    }
 
    /// <summary>
    /// Create the GUI
    /// </summary>
    /// <param name="pTitleStr">The message box title.</param>
    /// <param name="pMessageStr">The message.</param>
    /// <param name="pWidth">Pixel width of the message box</param>
    /// <param name="pHeight">Pixel height of the message box</param>
    protected override void DoCreate(string pTitleStr, string pMessageStr, float pWidth, float pHeight)
    {
        mControls.Clear();
        float lX, lY, lW, lH;

        if (RxApplication.isMobile) {
            lX = 17.0f * FendaRoGUI.screenScale.x;
            lY = 0.079f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
            lW = FendaRoGUI.screen.width - 36.0f * FendaRoGUI.screenScale.x;
            lH = 0.82f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
        } else {
            lX = 17 * FendaRoGUI.screenScale.x;
            lY = 0.079f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
            lW = FendaRoGUI.screen.width - 36 * FendaRoGUI.screenScale.x;
            lH = 0.82f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
        }
        
        TAlignment lAlignment = TAlignment.TOPLEFT;

        RxMenuGUIStyle lStyle = RxMenuGUIStyle.RxLabelL;

        mAnchorRelativeX = lX;
        mAnchorRelativeY = lY;
        mWidth = lW;
        mHeight = lH;
        Calc(true);

        GUIStyle lPanelStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);

        Rect lPozChad = new Rect(
            lPanelStyle.padding.left,
            lPanelStyle.padding.top,
            mRect.width - (lPanelStyle.padding.left + lPanelStyle.padding.right),
            mRect.height - (lPanelStyle.padding.top + lPanelStyle.padding.bottom)
		);

        lPanelStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabelXL);

        float lTitleHeight = lPanelStyle.CalcHeight(new GUIContent("Xq"), lPozChad.width);

        mTitle = new RxGUILabel(
            this,
            TAlignment.TOPLEFT,
            lPozChad.xMin + 40,
            lPozChad.yMin,
            lPozChad.width - 80,
            lTitleHeight,
            pTitleStr
        );
        mTitle.SetAlignment(TextAnchor.MiddleCenter);
        mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

        float lMessageWidth = lPozChad.width;

        float lMessageHeight = 92;

        lX = lPozChad.xMin + (lW - lMessageWidth) * 0.5f;

        lStyle = RxApplication.mSettings.IsMobile ? RxMenuGUIStyle.RxIOSPanelShopText : RxMenuGUIStyle.RxIOSPanelShopText;

        mMessageBox = new RxGUITextArea(
            lStyle,
            this,
            lAlignment,
            lX,
            (lPozChad.yMin + lTitleHeight),
            lMessageWidth,
            lMessageHeight,
            pMessageStr
        );

        Texture2D lCancelTexture = Resources.Load("btn_quit") as Texture2D;
        Texture2D lCancelPressedTexture = Resources.Load("btn_quit_active") as Texture2D;

        mLevelOk = Resources.Load("line_ok") as Texture2D;
        mLevelFail = Resources.Load("line_fail") as Texture2D;

        lW = lCancelTexture != null ? lCancelTexture.width : 80;
        lH = lCancelTexture != null ? lCancelTexture.height : 80;

        lX = mRect.width - lW;
        lY = 0;
        mCancelButton = new RxGUIButton(
            RxMenuGUIStyle.button,
            this,
            TAlignment.TOPLEFT,
            lX,
            lY,
            lW,
            lH,
            string.Empty,
            string.Empty
        );
        mCancelButton.SetBackgroundTextures(lCancelTexture, lCancelPressedTexture, lCancelPressedTexture);

        lCancelTexture = Resources.Load("line_panel") as Texture2D;

        mLevelLines.Clear();

        lX = lPozChad.xMin;

        lY = RxApplication.mSettings.IsMobile ? lPozChad.yMin + 2.0f * lTitleHeight + lMessageHeight : lPozChad.yMin + 2.0f * lTitleHeight + lMessageHeight;

        lW = lMessageWidth;
        lH = lCancelTexture.height * FendaRoGUI.screenScale.y;

        float lFactor = RxApplication.mSettings.IsMobile ? 1.2f : 1.4f;

        float lFirstOffset = 20.0f * FendaRoGUI.screenScale.x;

        GUIStyle lTextStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelXL);
        lTextStyle.alignment = TextAnchor.MiddleLeft;

        mLevelLines.Add(new RxGUImage(this, TAlignment.TOPLEFT, lX, lY, lW, lH, lCancelTexture));
        new RxGUILabel(lTextStyle, this, TAlignment.TOPLEFT, lX + lFirstOffset, lY, lW, lH, RxTranslations.Get("txt_amateur_level"));
        lY += lH * lFactor;
        mLevelLines.Add(new RxGUImage(this, TAlignment.TOPLEFT, lX, lY, lW, lH, lCancelTexture));
        new RxGUILabel(lTextStyle, this, TAlignment.TOPLEFT, lX + lFirstOffset, lY, lW, lH, RxTranslations.Get("txt_gevorderd_level"));
        lY += lH * lFactor;
        mLevelLines.Add(new RxGUImage(this, TAlignment.TOPLEFT, lX, lY, lW, lH, lCancelTexture));
        new RxGUILabel(lTextStyle, this, TAlignment.TOPLEFT, lX + lFirstOffset, lY, lW, lH, RxTranslations.Get("txt_prof_level"));
        lY += lH * lFactor;
        mLevelLines.Add(new RxGUImage(this, TAlignment.TOPLEFT, lX, lY, lW, lH, lCancelTexture));
        new RxGUILabel(lTextStyle, this, TAlignment.TOPLEFT, lX + lFirstOffset, lY, lW, lH, RxTranslations.Get("txt_Superster_level"));

        Calc(true);
    }

    /// <summary>
    /// Draw this dialog
    /// </summary>
    /// <returns><c>true</c>, if this dialog is visbile, false otherwise.</returns>
    public override bool Draw()
    {
        GUI.Box(new Rect(0, 0, FendaRoGUI.screen.width, FendaRoGUI.screen.height), string.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxBlackTrans));

        GUIStyle pa = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);

        Rect lArea = mRect;

        FendaRoGUI.Label(lArea, string.Empty, pa);

        RxHandlerMenuPage lShop = mParentPage as RxHandlerMenuPage;

        bool lVisible = base.Draw();

        float lDilationX = 9.0f * FendaRoGUI.screenScale.x;
        float lXOffset = 5.0f * FendaRoGUI.screenScale.x + lDilationX * 2.0f;
        float lDilationY = 10 * FendaRoGUI.screenScale.y;
        float lYOffset = 7.0f * FendaRoGUI.screenScale.x;
        float lHeightOffset = 19 * FendaRoGUI.screenScale.y;

        float Origin_X = 294 * FendaRoGUI.screenScale.x - lDilationX + (RxApplication.mSettings.IsiPhone5 ? 112 : 0);
        float Origin_Y = 218 * FendaRoGUI.screenScale.y - lDilationX;
        float width1 = 159 * FendaRoGUI.screenScale.x + lDilationX * 2.0f;
        float height = 413 * FendaRoGUI.screenScale.y + lDilationX * 2.0f;
        Rect position1 = new Rect(Origin_X, Origin_Y, width1, height);
        Origin_X += width1 - lXOffset;
        Origin_Y += -lDilationY;
        width1 += lYOffset;
        height += lHeightOffset;
        Rect position2 = new Rect(Origin_X, Origin_Y, width1, height);
        Origin_X += width1 - lXOffset - 1.0f;
        Origin_Y += -lDilationY;
        width1 += lYOffset;
        height += lHeightOffset;
        Rect position3 = new Rect(Origin_X, Origin_Y, width1, height);
        Origin_X += width1 - lXOffset - 2.0f;
        Origin_Y += -lDilationY;
        width1 += lYOffset;
        height += lHeightOffset;
        Rect position4 = new Rect(Origin_X, Origin_Y, width1, height);


        width1 = 0.75f * position1.width;
        height = 48 * FendaRoGUI.screenScale.y;
        float itemyOffset = height * 1.4f;
        Rect lPriceArea1 = new Rect(position1.xMin + (position1.width - width1) * 0.5f, position1.yMax - itemyOffset, width1, height);

        width1 = 0.75f * position2.width;
        Rect lPriceArea2 = new Rect(position2.xMin + (position2.width - width1) * 0.5f, position2.yMax - itemyOffset, width1, height);

        width1 = 0.75f * position3.width;
        Rect lPriceArea3 = new Rect(position3.xMin + (position3.width - width1) * 0.5f, position3.yMax - itemyOffset, width1, height);

        width1 = 0.75f * position4.width;
        Rect lPriceArea4 = new Rect(position4.xMin + (position4.width - width1) * 0.5f, position4.yMax - itemyOffset, width1, height);

        pa = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxShopWin);
        pa.alignment = TextAnchor.UpperCenter;

        GUIStyle pa2 = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxShopBtn);
        pa2.alignment = TextAnchor.MiddleCenter;

        // defaullt button's part's color alpha
        float lBtnAlpha = 0.2f;
        Color lActiveColor = GUI.color;
        bool lButtonActive0 = true;
        bool lButtonActive1 = true;
        bool lButtonActive2 = true;

        TUserLevel lLevel = (TUserLevel)RxMoveDatabase.mThis.userMaxLevelIndex;

        switch (lLevel) {
            case TUserLevel.GEVORDERD:
                lButtonActive0 = false;
                break;
            case TUserLevel.PROF:
                lButtonActive0 = false;
                lButtonActive1 = false;
                break;
            case TUserLevel.SUPERSTER:
                lButtonActive0 = false;
                lButtonActive1 = false;
                lButtonActive2 = false;
                break;
        }

        Color lBtnColor0 = new Color(lActiveColor.r, lActiveColor.g, lActiveColor.b, lActiveColor.a * lBtnAlpha);
        Color lBtnColor1 = new Color(lActiveColor.r, lActiveColor.g, lActiveColor.b, lActiveColor.a * (lButtonActive0 ? 0.7f : lBtnAlpha));
        Color lBtnColor2 = new Color(lActiveColor.r, lActiveColor.g, lActiveColor.b, lActiveColor.a * (lButtonActive1 ? 0.8f : lBtnAlpha));
        Color lBtnColor3 = new Color(lActiveColor.r, lActiveColor.g, lActiveColor.b, lActiveColor.a * (lButtonActive2 ? 1.0f : lBtnAlpha));

        string lTextGratis = RxTranslations.Get("txt_gratis");

        string lText1 = shopItems.ContainsKey(1) ? shopItems[1].priceStr : RxTranslations.Get("txt_unlocked");
        string lText2 = shopItems.ContainsKey(2) ? shopItems[2].priceStr : RxTranslations.Get("txt_unlocked");
        string lText3 = shopItems.ContainsKey(3) ? shopItems[3].priceStr : RxTranslations.Get("txt_unlocked");

        float lCheckWidth = (mLevelOk != null ? mLevelOk.width : 50) * FendaRoGUI.screenScale.x;
        float lCheckHeight = (mLevelOk != null ? mLevelOk.height : 50) * FendaRoGUI.screenScale.y;

        GUI.color = lBtnColor0; GUI.Label(position1, RxTranslations.Get("txt_amateur"), pa);
        GUI.Label(lPriceArea1, lTextGratis, pa2);
        for (int i = 0; i < 4; i++) {
            float lX1 = position1.xMin + (position1.width - lCheckWidth) * 0.5f;
            float lY1 = mLevelLines[i].mRect.yMin + (mLevelLines[i].mRect.height - lCheckHeight) * 0.5f;
            GUI.DrawTexture(new Rect(lX1, lY1, lCheckWidth, lCheckHeight), i > 0 ? mLevelFail : mLevelOk);
        }

        GUI.color = lBtnColor1; GUI.Label(position2, RxTranslations.Get("txt_gevorderd"), pa);
        GUI.Label(lPriceArea2, lText1, pa2);
        if (lButtonActive0)
            GUI.color = lActiveColor;

        for (int i = 0; i < 4; i++) {
            float lX2 = position2.xMin + (position2.width - lCheckWidth) * 0.5f;
            float lY2 = mLevelLines[i].mRect.yMin + (mLevelLines[i].mRect.height - lCheckHeight) * 0.5f;
            GUI.DrawTexture(new Rect(lX2, lY2, lCheckWidth, lCheckHeight), i > 1 ? mLevelFail : mLevelOk);
        }

        GUI.color = lBtnColor2; GUI.Label(position3, RxTranslations.Get("txt_prof"), pa);
        GUI.Label(lPriceArea3, lText2, pa2);
        if (lButtonActive1)
            GUI.color = lActiveColor;

        for (int i = 0; i < 4; i++) {
            float lX3 = position3.xMin + (position3.width - lCheckWidth) * 0.5f;
            float lY3 = mLevelLines[i].mRect.yMin + (mLevelLines[i].mRect.height - lCheckHeight) * 0.5f;
            GUI.DrawTexture(new Rect(lX3, lY3, lCheckWidth, lCheckHeight), i > 2 ? mLevelFail : mLevelOk);
        }

        GUI.color = lBtnColor3; GUI.Label(position4, RxTranslations.Get("txt_Superster"), pa);
        GUI.Label(lPriceArea4, lText3, pa2);
        for (int i = 0; i < 4; i++) {
            float lX4 = position4.xMin + (position4.width - lCheckWidth) * 0.5f;
            float lY4 = mLevelLines[i].mRect.yMin + (mLevelLines[i].mRect.height - lCheckHeight) * 0.5f;
            GUI.DrawTexture(new Rect(lX4, lY4, lCheckWidth, lCheckHeight), i > 3 ? mLevelFail : mLevelOk);
        }

        GUI.color = lActiveColor;

        GUIStyle lEmptyStyle = new GUIStyle();

        if (GUI.Button(position2, string.Empty, lEmptyStyle) && lButtonActive0) {
            if (lShop != null) {
                if (shopItems.ContainsKey(1)) {
                    mRemoved = true;
                    lShop.mIOSRequestedShopItem = shopItems[1];
                    lShop.mStates.Goto("IOSStoreBuy");
                }
            }
        } else {
            if (GUI.Button(position3, string.Empty, lEmptyStyle) && lButtonActive1) {
                if (lShop != null && shopItems.ContainsKey(2)) {
                    mRemoved = true;
                    lShop.mIOSRequestedShopItem = shopItems[2];
                    lShop.mStates.Goto("IOSStoreBuy");
                }
            } else {

                if (GUI.Button(position4, string.Empty, lEmptyStyle) && lButtonActive2) {
                    if (lButtonActive2 && lShop != null) {
                        if (shopItems.ContainsKey(3)) {
                            mRemoved = true;
                            lShop.mIOSRequestedShopItem = shopItems[3];
                            lShop.mStates.Goto("IOSStoreBuy");
                        }
                    }
                }
            }
        }

        // RxIOSPanelBtn
        Origin_X = 40 * FendaRoGUI.screenScale.x;
        Origin_Y = 586 * FendaRoGUI.screenScale.y;
        width1 = 195 * FendaRoGUI.screenScale.x;
        height = 56 * FendaRoGUI.screenScale.y;
        lArea = new Rect(Origin_X, Origin_Y, width1, height);
        pa = RxGUITools.GetStyle(RxMenuGUIStyle.RxIOSPanelBtn);
        if (GUI.Button(lArea, RxTranslations.Get("rxstore_restore_purchases"), pa)) {
            mRemoved = true;
            lShop.mStates.Goto("IOSRestorePurchase");
        }

        return lVisible;

    }
}
