/*
 * Keeps the stack of dialogs shown over one menu page. The page asks IsModal on each GUI pass.
 * When any dialog is listed, the page calls Draw, which draws every dialog so its button callbacks
 * can fire, then disposes and drops those that report removal. CloseMessage on the page reaches
 * DisposeLast, which drops the newest dialog directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxDiaglogManager
{
    /// <summary>
    /// Dialogs in creation order; the last entry is the newest and is the one DisposeLast closes.
    /// </summary>
    private List<RxDialog> mList = new List<RxDialog>();
    private RxMenuPage mParentPage = null;

    /// <summary>
    /// Factory hook so callers can build a dialog subclass; it receives the same centred geometry
    /// that Add computes.
    /// </summary>
    public delegate RxDialog CreateDlgCallBack(RxMenuPage pParentPage, string pTitle, string pMsg,
        float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHandleCallBack);

    //----------------------------------------------------------------
    public RxDiaglogManager(RxMenuPage pParentPage)
    {
        mParentPage = pParentPage;
    }

    //--------------------------------------------------------------------------------------------------
    public RxDialog Add(string pTitleStr, string pMessageStr, RxDialog.HandleCallBack pHandleCallBack)
    {
        return Add(pTitleStr, pMessageStr, pHandleCallBack, null);
    }

    //--------------------------------------------------------------------------------------------------
    public RxDialog Add(string pTitleStr, string pMessageStr, RxDialog.HandleCallBack pHandleCallBack, CreateDlgCallBack pCreateCallback)
    {
        float w = 600;
        float h = 400;
        // Centres a fixed 600 by 400 box in the parent page rect, e.g. a 1024 by 768 page gives x
        // 212 and y 184.
        float x = (mParentPage.mRect.width - w) / 2.0f;
        float y = (mParentPage.mRect.height - h) / 2.0f;

        RxDialog dlg = pCreateCallback == null ?
            new RxDialog(mParentPage, pTitleStr, pMessageStr, x, y, w, h, pHandleCallBack)
            : pCreateCallback(mParentPage, pTitleStr, pMessageStr, x, y, w, h, pHandleCallBack);

        mList.Add(dlg);
        return dlg;
    }

    //--------------------------------------------------------------------------------------------------
    public void Remove()
    {
        // Walks backwards so removing an entry does not shift the entries still to be checked.
        for (int i = mList.Count - 1; i >= 0; --i)
        {
            RxDialog dlg = mList[i];
            if (dlg.IsRemoved())
            {
                dlg.Dispose();
                mList.Remove(dlg);
            }
        }
    }

    public void DisposeLast()
    {
        int index = mList.Count - 1;
        if (index >= 0)
        {
            RxDialog dlg = mList[index];
            dlg.Dispose();
            mList.Remove(dlg);
        }
    }
    //--------------------------------------------------------------------------------------------------
    public bool IsModal()
    {
        if (mList.Count > 0)
        {
            return true;
        }
        return false;
    }

    //--------------------------------------------------------------------------------------------------
    public bool Draw()
    {
        foreach (RxDialog dlg in mList)
        {
            dlg.Draw();
        }
        // Removal runs after drawing, so a dialog whose button was clicked in this pass has
        // already invoked its callback before it is disposed.
        Remove();

        return IsModal();
    }
};
