/*
 * A modal box with a title, a scrolling message and OK and Cancel buttons, built as a GUI control
 * container. The constructor stores the page and callback, then Create runs the virtual DoCreate,
 * which subclasses can override to lay out other content. Each Draw draws the child controls and
 * reports a click through the callback. The owning dialog manager then sees IsRemoved turn true
 * and calls Dispose, which flags the dialog and runs the virtual DoDispose hook.
 */
using UnityEngine;

public class RxDialog : RxGUIControlContainer
{
    public enum TDialogButtonClick
    {
        NONE,
        OK_BUTTON,
        CANCEL_BUTTON
    };

    /// <summary>
    /// Called once per click with the dialog, an OK flag and which button was hit.
    /// </summary>
    public delegate void HandleCallBack(RxDialog pDlg, bool pOk, TDialogButtonClick pButton);

    protected RxGUILabel mTitle;
    protected RxGUImage mImage;
    protected RxGUITextArea mMessageBox;
    protected RxGUIButton mOkButton;
    protected RxGUIButton mCancelButton;
    /// <summary>
    /// Public so a caller can replace or clear the handler after construction; when it is null,
    /// clicks are not reported but the dialog is still removed.
    /// </summary>
    public HandleCallBack mHCB;

    protected RxMenuPage mParentPage = null;
    /// <summary>
    /// Set by Dispose; IsRemoved also reports true while either button reads as clicked.
    /// </summary>
    protected bool mRemoved;

    public RxDialog(RxMenuPage pParentPage, string pTitleStr, string pMessageStr, 
        float pX, float pY, float pWidth, float pHeight, HandleCallBack pHCB)
        : base(RxMenuGUIStyle.box, pX, pY, pWidth, pHeight)
    {
        mParentPage = pParentPage;
        mHCB = pHCB;
        Create(pTitleStr, pMessageStr, pWidth, pHeight);
    }

    //--------------------------------------------------------------------------------------------------
    public void Create(string pTitleStr, string pMessageStr, float pWidth, float pHeight)
    {
        // Turns off the container's background drawing before DoCreate adds the child controls.
        mDrawBkgFlag = false;
        DoCreate(pTitleStr, pMessageStr, pWidth, pHeight);
    }

    //--------------------------------------------------------------------------------------------------
    public override bool Draw()
    {
        // Children draw before the click checks below; the result of each child's Draw is not
        // used.
        foreach (RxGUIControl control in mControls)
        {
            if (control.Draw())
            {
            }
        }

        if (mOkButton != null && mOkButton.IsClicked())
        {
            if (mHCB != null)
            {
                Debug.LogWarning("mOkButton.IsClicked: handle callback");
                mHCB(this, true, TDialogButtonClick.OK_BUTTON);
            }
        }
        if (mCancelButton != null && mCancelButton.IsClicked())
        {
            if (mHCB != null)
            {
                Debug.LogWarning("mCancelButton.IsClicked: handle callback");
                mHCB(this, true, TDialogButtonClick.CANCEL_BUTTON);
            }
        }
        // Returns false in every case; the manager decides modality from its own list, not from
        // this value.
        return false;
    }

    //--------------------------------------------------------------------------------------------------
    public bool IsRemoved()
    {
        // A click counts as removal, so the manager disposes the dialog in the same pass in which
        // its callback ran.
        return mRemoved || (mOkButton != null && mOkButton.IsClicked()
                    || mCancelButton != null && mCancelButton.IsClicked());
    }

    public bool IsOk()
    {
        return mOkButton != null ? mOkButton.IsClicked() : false;
    }

    public bool IsCancelled()
    {
        return mCancelButton != null ? mCancelButton.IsClicked() : false;
    }

    //--------------------------------------------------------------------------------------------------
    protected virtual void DoCreate(string pTitleStr, string pMessageStr, float pWidth, float pHeight)
    {
        float lAnchorRelativeX;
        float lAnchorRelativeY;
        float lWidth;
        float lHeight;

        if (RxApplication.isMobile)
        {
            lAnchorRelativeX = 17 * FendaRoGUI.screenScale.x;
            lAnchorRelativeY = 0.079f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
            lWidth = FendaRoGUI.screen.width - 36 * FendaRoGUI.screenScale.x;
            lHeight = 0.820f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
        }
        else
        {
            lAnchorRelativeX = 17 * FendaRoGUI.screenScale.x;
            lAnchorRelativeY = 0.079f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
            lWidth = FendaRoGUI.screen.width - 36 * FendaRoGUI.screenScale.x;
            lHeight = 0.82f * RxGUITools.mDesignScreenHeight * FendaRoGUI.screenScale.y;
        }

        // These replace the anchor and size given to the base constructor. The dialog sits 17
        // scaled pixels in from the left and 7.9 percent of the design height down, is the screen
        // width minus 36 scaled pixels wide and is 82 percent of the design height tall, and Calc
        // runs after they are set.
        mAnchorRelativeX = lAnchorRelativeX;
        mAnchorRelativeY = lAnchorRelativeY;
        mWidth = lWidth;
        mHeight = lHeight;
        Calc(true);

        mTitle = new RxGUILabel(this, RxGUIControl.TAlignment.TOPMID,
                    -pWidth / 2.0f, 10, pWidth, 40, pTitleStr);
        mTitle.SetAlignment(TextAnchor.UpperCenter);
        mTitle.SetStyle(RxMenuGUIStyle.RxLabelL);
        float lMessageBoxWidth = pWidth - 20;
        // The message area leaves 20 pixels of margin plus 120 for the title and buttons, e.g. the
        // manager's 600 by 400 dialog gives a 580 by 260 text area.
        float lMessageBoxHeight = pHeight - 20 - 60 - 60;
        mMessageBox = new RxGUITextArea(RxMenuGUIStyle.textarea, this, RxGUIControl.TAlignment.MIDMID,
                                    0, 0, lMessageBoxWidth, lMessageBoxHeight, pMessageStr);
        // Both buttons are anchored bottom-right with the same size; Cancel sits a button width
        // plus 10 pixels to the left of OK.
        mOkButton = new RxGUIButton(RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.BOTTOMRIGHT,
                    0, 0, 60, 20, "menu_btn1", "menu_btn1");
        mOkButton.SetLabel(Color.white, RxTranslations.Get("button_ok"));

        mCancelButton = new RxGUIButton(RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.BOTTOMRIGHT,
                    -70, 0, 60, 20, "menu_btn1", "menu_btn1");
        mCancelButton.SetLabel(Color.white, RxTranslations.Get("rxstore_cancel"));
    }

    protected virtual void DoDispose()
    {
    }

    //--------------------------------------------------------------------------------------------------
    public void Dispose()
    {
        mRemoved = true;
        DoDispose();
    }
}
