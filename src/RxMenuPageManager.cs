/*
 * Holds a list of menu pages and tracks which one is active, forwarding per-frame Update and OnGUI
 * calls only to that page. Pages are looked up by name without regard to case. Adding a page runs
 * its Init and, if no page is active yet, makes it active. Switching pages calls Leave on the old
 * page before Enter on the new one and remembers the old page's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class RxMenuPageManager
{
    public List<RxMenuPage> mMenuPages = new List<RxMenuPage>();
    protected System.Collections.Hashtable mPageTable = new System.Collections.Hashtable();
    private RxMenuPage mCurrentPage = null;
    private string mPreviousPageName = string.Empty;

    //------------------------------------------------------------------------
    public RxMenuPage mActivePage
    {
        get
        {
            return mCurrentPage;
        }
    }

    //------------------------------------------------------------------------
    public void Init()
    {
    }

    //------------------------------------------------------------------------
    public void Clear()
    {
        if (mMenuPages != null)
        {
            mMenuPages.Clear();
        }
        else
        {
            mMenuPages = new List<RxMenuPage>();
        }
        SetActivePage(null);
    }

    //------------------------------------------------------------------------
    public RxMenuPage Find(string pPageNameStr)
    {
        foreach (RxMenuPage page in mMenuPages)
        {
            // Both names are lowered before comparing, so "Main" and "main" match; the first match
            // in list order wins.
            if (page.mNameStr.ToLower() == pPageNameStr.ToLower())
                return page;
        }
        return null;
    }

    //------------------------------------------------------------------------
    public RxMenuPage GetFirstPage()
    {
        foreach (RxMenuPage page in mMenuPages)
        {
            return page;
        }
        return null;
    }

    //------------------------------------------------------------------------
    public RxMenuPage Add(RxMenuPage pPage)
    {
        if (pPage == null)
            return null;

        // A page whose name is already listed is not added; the existing page is returned and the
        // passed object gets no manager, no Init and no activation.
        RxMenuPage page = Find(pPage.mNameStr);
        if (page != null)
        {
            return page;
        }

        page = pPage;
        page.mManager = this;
        mMenuPages.Add(page);
        // Init runs only for newly listed pages, using the current game time.
        page.Init(Time.time);

        // The first page added to an empty manager becomes active and receives Enter.
        if (mActivePage == null)
        {
            SetActivePage(page);
        }

        return page;
    }

    //------------------------------------------------------------------------
    public RxMenuPage Add(string pPageNameStr)
    {
        return Add(new RxMenuPage(pPageNameStr));
    }

    public string PreviousPageName
    {
        get
        {
            return mPreviousPageName;
        }
    }

    //------------------------------------------------------------------------
    public bool SetActivePage(RxMenuPage pPage)
    {
        // current page
        float lTime = Time.time;
        // Leave and Enter receive the same timestamp; passing null leaves the current page, clears
        // the active page and returns false.
        if (mCurrentPage != null)
        {
            mPreviousPageName = mCurrentPage.mNameStr;
            mCurrentPage.Leave(lTime);
        }

        // new page
        mCurrentPage = pPage;
        if (mCurrentPage != null)
        {
            mCurrentPage.Enter(lTime);
            return true;
        }
        return false;
    }

    //------------------------------------------------------------------------
    public bool Goto(string pPageNameStr)
    {
        // An unknown name still leaves the current page, so no page is active afterward and OnGUI
        // draws a black screen.
        return SetActivePage(Find(pPageNameStr));
    }

    //------------------------------------------------------------------------
    public int Update(float pTime)
    {
        if (mActivePage != null)
        {
            return mActivePage.Update(pTime);
        }
        return 0;
    }

    //------------------------------------------------------------------------
    public int OnGUI(float pTime)
    {
        if (mActivePage != null)
        {
            return mActivePage.OnGUI(pTime);
        }
        FendaRoGUI.DrawBlackScreen(1);
        return 0;
    }

    //------------------------------------------------------------------------
    public int OnResize(float pTime)
    {
        // Resize reaches every listed page, not only the active one.
        foreach (RxMenuPage page in mMenuPages)
        {
            if (page != null)
            {
                page.Resize(pTime);
            }
        }
        return 0;
    }
};
