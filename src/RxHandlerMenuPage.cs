using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main menu: the wizard pages of skill categories, levels and moves with their info dialogs,
/// and the shop for locked moves with the store's states. A category shows the levels that hold
/// its moves, a level the category's moves of that level, and a move opens the viewer.
/// </summary>
public class RxHandlerMenuPage : RxMenuPage
{
    public enum TIOSAppType
    {
        PLAYER
    }

    /// <summary>
    /// Set by the viewer when a download fails; the page tells the user and clears it.
    /// </summary>
    public static bool mShowInternetError = false;
    public static string appVersion { get { return RxApplication.mVersionStr; } }

    public RxShopItem mIOSRequestedShopItem = null;

    private RxMenuPageWizardCategory mCategoryPage = null;
    private RxMenuPageWizardLevels mLevelsPage = null;
    private RxMenuPageWizardMoves mMovesPage = null;
    private RxMenuPageWizard mActivePage = null;
    private RxMenuPageWizardCategoryButton mSelectedCategory = null;
    private Rect mWizardRect;

    //------------------------------------------------------------------------
    public RxHandlerMenuPage() : base("RxHandlerMenuPage")
    {
    }

    //------------------------------------------------------------------------
    protected override void OnInit(float pTime)
    {
        // Cancel in the shop calls Next, so "StateShopClosed" must follow "StateShop".
        mStates.Add("StateMenu", StateMenu, OnGUIStateMenu);
        mStates.Add("StateShop", StateWait, OnGUIStateMenu);
        mStates.Add("StateShopClosed", StateShopClosed, OnGUIStateMenu);
        mStates.Add("IOSStoreBuy", StateStoreBuy, OnGUIStateMenu);
        mStates.Add("IOSRestorePurchase", StateRestorePurchase, OnGUIStateMenu);
        mStates.Add("IOSStoreWait", StateStoreWait, OnGUIStateMenu);
        mStates.Goto("StateMenu");
    }

    /// <summary>
    /// The pages are built on the first update, once RxApplication has created the database.
    /// </summary>
    private void CreatePages()
    {
        mWizardRect = new Rect(0, 56, FendaRoGUI.screen.width, FendaRoGUI.screen.height - 96);
        mCategoryPage = new RxMenuPageWizardCategory(mWizardRect);
        mCategoryPage.Init();
        mCategoryPage.SetCallBacks(CategoryBtnHCB, CategoryInfoCB);
        mLevelsPage = new RxMenuPageWizardLevels(mWizardRect);
        mMovesPage = new RxMenuPageWizardMoves(mWizardRect);
        mMovesPage.SetCallBacks(MovesBtnHCB, MovesInfoCB);
        mActivePage = mCategoryPage;
        // The shop's unlock file, when this device wrote it, unlocks its moves again.
        if (RxApplication.mThis.mDatabase.GetUnlockCount() > 0)
        {
            RxApplication.mThis.mDatabase.SaveAvailable();
        }
    }

    //------------------------------------------------------------------------
    public void CategoryBtnHCB(RxMenuPageWizardButton pBtn)
    {
        mSelectedCategory = pBtn as RxMenuPageWizardCategoryButton;
        mLevelsPage.Clear();
        mLevelsPage.Init();
        // Only the levels that hold a move of the category stay, in level order.
        List<RxMenuPageWizardLevelButton> lLevels = new List<RxMenuPageWizardLevelButton>();
        foreach (RxMoveInfo lMove in mSelectedCategory.MoveList)
        {
            RxMenuPageWizardLevelButton lLevel = mLevelsPage.GetButtonContainingMove(lMove.Id);
            if (lLevel != null && !lLevels.Contains(lLevel))
            {
                lLevels.Add(lLevel);
            }
        }
        lLevels.Sort((l1, l2) => int.Parse(l1.mCategory.Group).CompareTo(int.Parse(l2.mCategory.Group)));
        mLevelsPage.Clear();
        foreach (RxMenuPageWizardLevelButton lLevel in lLevels)
        {
            mLevelsPage.Add(lLevel);
        }
        mLevelsPage.SetCallBacks(LevelBtnHCB, LevelInfoCB);
        ShowWizardPage(mLevelsPage);
    }

    public void LevelBtnHCB(RxMenuPageWizardButton pBtn)
    {
        RxMenuPageWizardLevelButton lLevel = pBtn as RxMenuPageWizardLevelButton;
        mMovesPage.SetGroupStr(lLevel.mCategory.Group);
        mMovesPage.SetMovesList(lLevel.MoveList.FindAll(lMove => mSelectedCategory.MoveList.Contains(lMove)));
        ShowWizardPage(mMovesPage);
    }

    /// <summary>
    /// A move above the user's level that the store has not unlocked opens the shop; any other
    /// is booked for its view time and shown in the viewer.
    /// </summary>
    public void MovesBtnHCB(RxMenuPageWizardButton pBtn)
    {
        RxMoveInfo lMove = (pBtn as RxMenuPageWizardMovesButton).move;
        RxMoveDatabase lDatabase = RxApplication.mThis.mDatabase;
        if (lMove.Locked && lDatabase.Islocked(lMove))
        {
            RxShopDlg lShop = ShowMessage(RxTranslations.Get("rxstore_buy"), lMove.Name, ShopDlgCB, RxShopDlg.CreateDlg) as RxShopDlg;
            lShop.mSelectedButton = mSelectedCategory;
            foreach (RxShopItem lItem in lDatabase.GetShopItems() ?? new List<RxShopItem>())
            {
                lShop.shopItems[lItem.maxLevel] = lItem;
            }
            mStates.Goto("StateShop");
            return;
        }
        lDatabase.mSelectedMoveId = lMove.Id;
        RxHandlerViewerPage.mThis.ShowMoveIdForced(lMove.Id);
        mManager.Goto("RxHandlerViewerPage");
    }

    private void CategoryInfoCB(RxMenuPageWizardButton pBtn)
    {
        RxMenuPageWizardCategoryButton lBtn = pBtn as RxMenuPageWizardCategoryButton;
        (ShowMessage(lBtn.name, lBtn.description, RxCategoryInfo.HandleCB, RxCategoryInfo.CreateDlg) as RxCategoryInfo).mSelectedButton = lBtn;
    }

    private void LevelInfoCB(RxMenuPageWizardButton pBtn)
    {
        RxMenuPageWizardLevelButton lBtn = pBtn as RxMenuPageWizardLevelButton;
        (ShowMessage(lBtn.name, lBtn.description, RxLevelInfo.HandleCB, RxLevelInfo.CreateDlg) as RxLevelInfo).mSelectedButton = lBtn;
    }

    private void MovesInfoCB(RxMenuPageWizardButton pBtn)
    {
        RxMenuPageWizardMovesButton lBtn = pBtn as RxMenuPageWizardMovesButton;
        (ShowMessage(lBtn.move.Name, lBtn.description, RxMoveMsgInfo.HandleCB, RxMoveMsgInfo.CreateDlg) as RxMoveMsgInfo).mSelectedButton = lBtn;
    }

    private void ShopDlgCB(RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
    {
        (pDlg as RxShopDlg).HandleCB(pDlg, pOk, pButton);
    }

    private void StoreAnswerCB(RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
    {
        mStates.Goto("StateMenu");
    }

    private void ShowWizardPage(RxMenuPageWizard pPage)
    {
        pPage.RefreshData();
        pPage.SetPage(0);
        mActivePage = pPage;
    }

    //------------------------------------------------------------------------
    int StateMenu(RxState pState, float pTime)
    {
        if (mCategoryPage == null)
        {
            CreatePages();
        }
        else if (pState.mFirstFrame)
        {
            mActivePage.RefreshData();
        }
        if (mShowInternetError)
        {
            mShowInternetError = false;
            ShowMessage(RxTranslations.Get("txt_downloading"), RxTranslations.Get("txt_url_internet"), null);
        }
        mActivePage.Update();
        return 0;
    }

    int StateWait(RxState pState, float pTime)
    {
        return 0;
    }

    int StateShopClosed(RxState pState, float pTime)
    {
        pState.Goto("StateMenu");
        return 0;
    }

    int StateStoreBuy(RxState pState, float pTime)
    {
        ShowStoreMessage(RxTranslations.Get("rxstore_buy"), RxTranslations.Get("rxstore_download") + "\n" + RxTranslations.Get("rxstore_waiting"));
        RxStoreKit.mThis.Buy(mIOSRequestedShopItem.bundleId);
        pState.Goto("IOSStoreWait");
        return 0;
    }

    int StateRestorePurchase(RxState pState, float pTime)
    {
        ShowStoreMessage(RxTranslations.Get("rxstore_restore_purchases"), RxTranslations.Get("rxstore_waiting"));
        RxStoreKit.mThis.Restore();
        pState.Goto("IOSStoreWait");
        return 0;
    }

    /// <summary>
    /// A paid shop item unlocks the way the database does it; the answer waits for its OK.
    /// </summary>
    int StateStoreWait(RxState pState, float pTime)
    {
        if (!RxStoreKit.mThis.mAnswered)
        {
            return 0;
        }
        RxMoveDatabase lDatabase = RxApplication.mThis.mDatabase;
        bool lPaid = false;
        foreach (RxShopItem lItem in RxMoveDatabase.appShopItemList)
        {
            if (RxStoreKit.mThis.mPaidProducts.Contains(lItem.bundleId))
            {
                lDatabase.SetUserMaxLevelIndex(lItem.maxLevel);
                lPaid = true;
            }
        }
        if (lPaid)
        {
            lDatabase.SaveAvailable();
        }
        CloseMessage();
        RxStoreMsg lAnswer = ShowStoreMessage(RxTranslations.Get("rxstore_buy"), RxTranslations.Get(lPaid ? "txt_unlocked" : "rxstore_cancel"));
        lAnswer.mHCB = StoreAnswerCB;
        lAnswer.enableOk = true;
        pState.Goto("StateShop");
        return 0;
    }

    private RxStoreMsg ShowStoreMessage(string pTitleStr, string pMessageStr)
    {
        return ShowMessage(pTitleStr, pMessageStr, RxStoreMsg.HandleCB, RxStoreMsg.CreateDlg) as RxStoreMsg;
    }

    //------------------------------------------------------------------------
    int OnGUIStateMenu(RxState pState, float pTime)
    {
        if (mActivePage == null)
        {
            return 0;
        }
        // The outer group reaches the screen's bottom, so the page dots below the pages show.
        GUI.BeginGroup(new Rect(mWizardRect.x, mWizardRect.y, mWizardRect.width, FendaRoGUI.screen.height - mWizardRect.y));
        GUI.BeginGroup(new Rect(-mActivePage.scrollPosition.x, 0, mActivePage.mContentRect.width, mWizardRect.height));
        mActivePage.OnGUI(mWizardRect);
        GUI.EndGroup();
        if (!RxApplication.mSettings.IsMobile)
        {
            mActivePage.OnGUIPageIndicators(mWizardRect);
        }
        GUI.EndGroup();
        if (RxApplication.mSettings.IsMobile)
        {
            mActivePage.OnGUIPageIndicators(mWizardRect);
        }
        // The way back: moves to levels, levels to categories.
        if (mActivePage != mCategoryPage && GUI.Button(new Rect(8, 8, 120, 40), string.Empty, RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarBackBtn)))
        {
            mActivePage = (mActivePage == mMovesPage) ? (RxMenuPageWizard)mLevelsPage : mCategoryPage;
        }
        return 0;
    }
}
