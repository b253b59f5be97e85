/*
 * A named menu screen that runs its own state list for per-frame logic and GUI and owns a dialog
 * manager for modal messages. OnGUI scales to the design resolution when high-res is set and clips
 * drawing to the page rect. While any dialog is open, it draws the page's state GUI disabled and
 * the dialogs on top. Lifecycle calls from the page manager (Init, Enter, Leave, Resize) forward
 * to protected virtual hooks that subclasses override.
 */
using UnityEngine;

public class RxMenuPage
{
    /// <summary>
    /// Set by the page manager when this page is added to it.
    /// </summary>
    public RxMenuPageManager mManager;
    public string mNameStr = string.Empty;
    public string mGUIRequestStateStr = string.Empty;
    public RxStateList mStates = new RxStateList("RxMenuPage:Base");
    public Rect mRect;
    private RxDiaglogManager mDialogManager = null;

    //------------------------------------------------------------------------
    public RxMenuPage(string pNameStr, float pX, float pY, float pWidth, float pHeight)
    {
        mNameStr = pNameStr;
        // The dialog manager centres new dialogs in this rect, so later SetRect calls move where
        // subsequent dialogs appear.
        mRect = new Rect(pX, pY, pWidth, pHeight);
        mDialogManager = new RxDiaglogManager(this);
    }

    //------------------------------------------------------------------------
    public RxMenuPage(string pNameStr) : this(pNameStr, 0, 0, FendaRoGUI.screen.width, FendaRoGUI.screen.height)
    {
    }

    //------------------------------------------------------------------------
    public void SetRect(float pX, float pY, float pWidth, float pHeight)
    {
        mRect = new Rect(pX, pY, pWidth, pHeight);
    }

    public void SetRect(Rect pRect)
    {
        mRect = pRect;
    }
    //------------------------------------------------------------------------
    public RxDialog ShowMessage(string pTitleStr, string pMessageStr, RxDialog.HandleCallBack pHandleCallBack)
    {
        return ShowMessage(pTitleStr, pMessageStr, pHandleCallBack, null);
    }

    //------------------------------------------------------------------------
    public RxDialog ShowMessage(string pTitleStr, string pMessageStr, RxDialog.HandleCallBack pHandleCallBack, RxDiaglogManager.CreateDlgCallBack pCreateDlg)
    {
        // The new dialog is modal at once: the next OnGUI disables the page's own controls until
        // the dialog is removed.
        return mDialogManager.Add(pTitleStr, pMessageStr, pHandleCallBack, pCreateDlg);
    }

    public void CloseMessage()
    {
        // Disposes the newest dialog only; older dialogs stay open.
        mDialogManager.DisposeLast();
    }
    //------------------------------------------------------------------------
    public int Init(float pTime)
    {
        OnInit(pTime);
        return 0;
    }

    //------------------------------------------------------------------------
    public int Update(float pTime)
    {
        return mStates.Update(pTime);
    }

    //------------------------------------------------------------------------
    public int OnGUI(float pTime)
    {
        // The matrix is saved here and restored at the end, so the scaling below does not carry
        // over into GUI drawn after this page.
        Matrix4x4 lMatrix = GUI.matrix;

        GUI.enabled = true;

        if (RxApplication.mSettings.IsHiRes)
        {
            // Scales around the top-left corner by screen size over design size, e.g. a 2048 by
            // 1536 screen against a 1024 by 768 design draws everything at twice the size.
            GUIUtility.ScaleAroundPivot(new Vector2(Screen.width / RxGUITools.mDesignScreenWidth, Screen.height / RxGUITools.mDesignScreenHeight), Vector2.zero);
        }
        GUI.BeginGroup(mRect);

        int r = 0;
        if (mDialogManager.IsModal())
        {
            // Disabling GUI while the state GUI draws keeps the page's controls visible but
            // unresponsive behind the dialogs, which are drawn afterward with input enabled.
            GUI.enabled = false;
            r = mStates.OnGUI(pTime);
            GUI.enabled = true;

            // render dialogs
            mDialogManager.Draw();
        }
        else
        {
            r = mStates.OnGUI(pTime);
        }
        GUI.EndGroup();

        // The hook runs outside the page group but still under the scaled matrix.
        OnAfterGUI(pTime);
        GUI.matrix = lMatrix;
        return r;
    }

    //------------------------------------------------------------------------
    public void Resize(float pTime)
    {
        OnResize(pTime);
    }

    //------------------------------------------------------------------------
    public void Enter(float pTime)
    {
        OnEnter(pTime);
    }

    //------------------------------------------------------------------------
    public void Leave(float pTime)
    {
        OnLeave(pTime);
    }

    //------------------------------------------------------------------------
    public void Goto(string pName)
    {
        mStates.Goto(pName);
    }

    public void Next()
    {
        mStates.Next();
    }

    //------------------------------------------------------------------------
    // Virtual
    //------------------------------------------------------------------------
    protected virtual void OnInit(float pTime)
    {
    }
    protected virtual void OnResize(float pTime)
    {
    }

    protected virtual void OnEnter(float pTime)
    {
    }
    protected virtual void OnLeave(float pTime)
    {
    }

    protected virtual void OnAfterGUI(float pTime)
    {
    }
};
