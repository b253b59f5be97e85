/*
 * Lays out a tabbed screen: a form holding a row or column of radio-style tab toggles, an optional
 * title banner and a private page manager whose pages fill the tab area. Adding a page registers
 * it with that manager, creates its toggle and links the toggle to a RxTabPageInfo record, both
 * through a table and through the toggle's user data. The toggle callback then uses that record to
 * switch the active page and the banner title. Update and OnGUI run a two-state list, first a
 * setup state and then a state that updates and draws the active page, and report any exception
 * through the application's fatal handler.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Per-tab record pairing a page with its toggle and the title shown in the banner, either as text
/// with a style or as a texture with a size.
/// </summary>
public class RxTabPageInfo
{
    public RxMenuPage mPage = null;
    public RxGUIToggle mButton = null;

    public string mButtonTitleStr = string.Empty;
    public bool mButtonTitleShadowFlag = false;
    public RxMenuGUIStyle mButtonTitleStyleTag = RxMenuGUIStyle.RxLabel;
    public string mButtonTextureStr = string.Empty;
    public int mButtonTextureWidth = 0;
    public int mButtonTextureHeight = 0;

    public string mPageTitleStr = string.Empty;
    public bool mPageTitleShadowFlag = false;
    public RxMenuGUIStyle mPageTitleStyleTag = RxMenuGUIStyle.RxLabelL;
    public string mPageTextureStr = string.Empty;
    /// <summary>
    /// SetPage shows the texture only when this height is above zero; otherwise it shows the text
    /// title.
    /// </summary>
    public int mPageTextureWidth = 0;
    public int mPageTextureHeight = 0;
    protected RxGUIControl.TAlignment mPageTitleAlignment = RxGUIControl.TAlignment.MIDMID;

    public RxTabPageInfo(RxMenuPage pPage, RxGUIToggle pButton, string pPageTitleStr)
    {
        mPage = pPage;
        mButton = pButton;
        mPageTitleStr = pPageTitleStr;
    }

    public RxTabPageInfo(RxMenuPage pPage, RxGUIToggle pButton, RxMenuGUIStyle pPageTitleStyle, string pPageTitleStr)
    {
        mPage = pPage;
        mButton = pButton;
        mPageTitleStr = pPageTitleStr;
        mPageTitleStyleTag = pPageTitleStyle;
    }

    public RxTabPageInfo(RxMenuPage pPage, RxGUIToggle pButton, RxMenuGUIStyle pPageTitleStyle, bool pPageTitleShadowFlag, Color pPageTitleColor, string pPageTitleStr)
    {
        mPage = pPage;
        mButton = pButton;
        mPageTitleStr = pPageTitleStr;
        mPageTitleStyleTag = pPageTitleStyle;
    }

    public RxTabPageInfo(RxMenuPage pPage, RxGUIToggle pButton, string pPageTextureStr, int pPageTextureWidth, int pPageTextureHeight)
    {
        mPage = pPage;
        mButton = pButton;
        mPageTextureStr = pPageTextureStr;
        mPageTextureWidth = pPageTextureWidth;
        mPageTextureHeight = pPageTextureHeight;
    }
};

public class RxTabPage
{
    /// <summary>
    /// Maps each tab toggle to its RxTabPageInfo; HandleCallback ignores toggles not found here.
    /// </summary>
    private System.Collections.Hashtable mPageInfoTable = new System.Collections.Hashtable();
    public RxMenuPageManager mManager = null;
    public string mNameStr = string.Empty;
    public string mGUIRequestStateStr = string.Empty;
    public RxGUIForm mPage = null;
    public RxGUIRadioButtonList mTabButtons;
    public RxGUIBanner mTitleBanner = null;
    public Rect mRect;
    public Rect mTabRect;
    public Rect mButtonRect;
    public Rect mTitleRect;                                 // empty for not used

    /// <summary>
    /// Replaced in InitStates, which the constructors call before Create.
    /// </summary>
    public RxStateList mStates = new RxStateList("RxTabPage");

    public float mStdTitleHeight = 80;
    /// <summary>
    /// Tab toggles use this height in a vertical list and mStdButtonWidth in a horizontal one.
    /// </summary>
    public float mStdButtonHeight = 80;
    public float mStdButtonWidth = 80;
    public RxMenuGUIStyle mStdButtonStyle = RxMenuGUIStyle.RxLabelL;
    /// <summary>
    /// Background texture for the banner that Create builds when the title rect has a height.
    /// </summary>
    public string mStdTitleBkgTexture = "fullsize-menubar-bg";
    public RxMenuGUIStyle mStdTitleStyle = RxMenuGUIStyle.RxLabelL;

    //------------------------------------------------------------------------
    public RxTabPage(string pNameStr, Rect pPagePosition, Rect pTabPosition, Rect pButtonsPosition, RxGUIControl.TOrientation pButtonOrientation, Rect pTitlePosition)
    {
        InitStates();
        Create(pNameStr, pPagePosition, pTabPosition, pButtonsPosition, pButtonOrientation, pTitlePosition);
    }

    public RxTabPage(string pNameStr, Rect pPagePosition, Rect pTabPosition, Rect pButtonsPosition, RxGUIControl.TOrientation pButtonOrientation)
    {
        InitStates();
        // A zero title rect means Create builds no banner, and SetPage then leaves titles alone.
        Create(pNameStr, pPagePosition, pTabPosition, pButtonsPosition, pButtonOrientation, new Rect(0, 0, 0, 0));
    }

    //------------------------------------------------------------------------
    public void HandleCallback(RxGUIToggle pControl)
    {
        if (mPageInfoTable.ContainsKey(pControl))
        {
            // The record is read from the toggle's user data, which Add sets to the same object
            // stored in the table.
            RxTabPageInfo lInfo = (RxTabPageInfo)pControl.mUserData;
            SetPage(lInfo);
        }
    }

    //------------------------------------------------------------------------
    public void Clear()
    {
        mManager.Clear();
        mTabButtons.Clear();
    }

    //------------------------------------------------------------------------
    public void SetPage(RxTabPageInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }

        // Highlights the tab before activating its page, whose Leave and Enter hooks run through
        // the page manager.
        mTabButtons.SetButtonActive(pInfo.mButton);
        mManager.SetActivePage(pInfo.mPage);

        if (mTitleBanner != null)
        {
            if (pInfo.mPageTextureHeight > 0)
            {
                mTitleBanner.SetTitleImage(RxGUIControl.TAlignment.MIDMID, pInfo.mPageTextureWidth, pInfo.mPageTextureHeight, pInfo.mPageTextureStr);
            }
            else
            {
                // The text branch clears the banner's mTitle and sets the label, styled with
                // mStdTitleStyle rather than the record's mPageTitleStyleTag.
                mTitleBanner.mTitle = null;
                mTitleBanner.mLabel.SetLabel(Color.white, pInfo.mPageTitleStr);
                mTitleBanner.mLabel.SetStyle(mStdTitleStyle);
            }
        }
    }

    //------------------------------------------------------------------------
    public void Create(string pNameStr, Rect pPagePosition, Rect pTabPosition, Rect pButtonsPosition, RxGUIControl.TOrientation pButtonOrientation, Rect pTitlePosition)
    {
        mNameStr = pNameStr;
        mRect = pPagePosition;
        mTabRect = pTabPosition;
        mButtonRect = pButtonsPosition;
        mTitleRect = pTitlePosition;

        // The form is positioned at the page rect, and the tab list and banner are placed relative
        // to its top-left corner.
        mPage = new RxGUIForm(mRect.x, mRect.y, mRect.width, mRect.height);
        mPage.ShowBkg(false);
        mTabButtons = new RxGUIRadioButtonList(mPage, RxGUIControl.TAlignment.TOPLEFT,
            pButtonOrientation, mButtonRect.x, mButtonRect.y, mButtonRect.width, mButtonRect.height, HandleCallback);

        if (mTitleRect.height > 0)
        {
            mTitleBanner = new RxGUIBanner(mPage, RxGUIControl.TAlignment.TOPLEFT,
                mTitleRect.x, mTitleRect.y, mTitleRect.width, mTitleRect.height, mStdTitleBkgTexture);
        }
        // The page manager is created last and starts empty; the first page added becomes its
        // active page.
        mManager = new RxMenuPageManager();
    }

    //------------------------------------------------------------------------
    // default state
    //------------------------------------------------------------------------
    public int StateInitPage(RxState pState, float pTime)
    {
        // Advances the state list on its first update; the matching GUI handler only lays out and
        // draws the form.
        pState.Next();
        return 0;
    }

    //------------------------------------------
    public int StateInitPageGUI(RxState pState, float pTime)
    {
        mPage.Calc(true);
        mPage.Draw();
        return 0;
    }
    //------------------------------

    //------------------------------------------
    public int StateHandlePage(RxState pState, float pTime)
    {
        // Only the active tab page updates; the other pages in the manager stay idle.
        mManager.Update(pTime);
        return 0;
    }

    //------------------------------------------
    public int StateHandlePageGUI(RxState pState, float pTime)
    {
        mPage.Calc(true);
        mPage.Draw();
        // The active page draws after the form, so it appears on top of the tab buttons and
        // banner.
        mManager.OnGUI(pTime);
        return 0;
    }
    //------------------------------

    /*****************************************************************************
     * MENU PAGE STATES
     ****************************************************************************/
    public void InitStates()
    {
        // The handlers use mPage and mManager, which Create assigns after this runs, so no Update
        // or OnGUI may run before construction finishes.
        mStates = new RxStateList("RxTabPage");
        //------------------------------------------
        mStates.Add(0, "StateInitPage"
            , new RxState.UpdateFunc(this.StateInitPage)
            , new RxState.OnGUIFunc(this.StateInitPageGUI)
            );
        mStates.Add(0, "StateHandlePage"
            , new RxState.UpdateFunc(this.StateHandlePage)
            , new RxState.OnGUIFunc(this.StateHandlePageGUI)
            );
        //------------------------------------------
        mStates.Goto("StateInitPage");
    }

    //------------------------------------------------------------------------
    public RxMenuPage Find(string pPageNameStr)
    {
        return mManager.Find(pPageNameStr);
    }

    //------------------------------------------------------------------------
    public void Add(RxMenuPage pPage, string pButtonTitleStr, int pTitleWidth, int pTitleHeight, string pTitleTextureStr)
    {
        mManager.Add(pPage);
        // Every tab page is given the tab rect, so pages share one content area and their dialogs
        // centre in it.
        pPage.SetRect(mTabRect);

        if (mTabButtons != null)
        {
            RxGUIToggle lBtn = null;
            // The toggle's length along the list follows the orientation: width for horizontal,
            // height for vertical.
            if (mTabButtons.mOrientation == RxGUIControl.TOrientation.HORIZONTAL)
            {
                lBtn = mTabButtons.Add(pButtonTitleStr, mStdButtonWidth);
            }
            else
            {
                lBtn = mTabButtons.Add(pButtonTitleStr, mStdButtonHeight);
            }
            lBtn.mLabel.SetStyle(mStdButtonStyle);

            RxTabPageInfo lCommand = new RxTabPageInfo(pPage, lBtn, pTitleTextureStr, pTitleWidth, pTitleHeight);
            // The same record is stored in the table and on the toggle; HandleCallback needs both.
            mPageInfoTable[lBtn] = lCommand;
            lBtn.mUserData = lCommand;

            // Re-spaces all toggles after each addition so the list stays evenly laid out.
            mTabButtons.EvenlySpaceButtons();
        }
    }

    //------------------------------------------------------------------------
    public void Add(RxMenuPage pPage, string pButtonTitleStr, string pTitleStr)
    {
        // Same registration as the texture overload, with a text title in the record instead.
        mManager.Add(pPage);
        pPage.SetRect(mTabRect);

        RxGUIToggle lBtn = null;
        if (mTabButtons.mOrientation == RxGUIControl.TOrientation.HORIZONTAL)
        {
            lBtn = mTabButtons.Add(pButtonTitleStr, mStdButtonWidth);
        }
        else
        {
            lBtn = mTabButtons.Add(pButtonTitleStr, mStdButtonHeight);
        }
        lBtn.mLabel.SetStyle(mStdButtonStyle);

        RxTabPageInfo lCommand = new RxTabPageInfo(pPage, lBtn, pTitleStr);
        mPageInfoTable[lBtn] = lCommand;
        lBtn.mUserData = lCommand;

        mTabButtons.EvenlySpaceButtons();
    }

    //------------------------------------------------------------------------
    public int Update(float pTime)
    {
        int breturn = 0;
        try
        {
            breturn = mStates.Update(pTime);
        }
        catch (System.Exception e)
        {
            // Exceptions from any state are reported with the active page's name, and Update then
            // returns 0.
            RxApplication.FatalException("RxTabPage : exception in Update state:(" + (mManager.mActivePage == null ? null : mManager.mActivePage.mNameStr) + ")", e.ToString());
        }
        return breturn;
    }

    //------------------------------------------------------------------------
    public int OnGUI(float pTime)
    {
        int breturn = 0;
        try
        {
            // Applies the application skin before any drawing in this pass.
            GUI.skin = RxApplication.mThis.mGUISkin;

            GUI.BeginGroup(mRect);

            // Prints the current state name inside the group, 100 pixels down.
            FendaRoGUI.PrintAt(0, 100, "Tabpage:" + mStates.GetCurrentState());
            breturn = mStates.OnGUI(pTime);
            GUI.EndGroup();
        }
        catch (System.Exception e)
        {
            RxApplication.FatalException("exception in OnGUI state:" + (mManager.mActivePage == null ? null : mManager.mActivePage.mNameStr), e.ToString());
        }
        return breturn;
    }
};
