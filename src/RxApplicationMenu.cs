/*
 * Wraps one menu page manager. Init registers a viewer page and a menu page, selects the viewer
 * page by name and then initializes the manager. Update and OnGUI pass each frame's time to the
 * manager and return its result.
 */
using UnityEngine;


public class RxApplicationMenu
{
    public RxMenuPageManager mMenuPageManager=new RxMenuPageManager();
	public void Init()
	{
                
		// init list_item_pages
		mMenuPageManager.Add(new RxHandlerViewerPage());
        mMenuPageManager.Add(new RxHandlerMenuPage());
        // The viewer page is selected with Goto before mMenuPageManager.Init runs.
        mMenuPageManager.Goto("RxHandlerViewerPage");
								
        mMenuPageManager.Init();
	}
		
	public int Update(float pTime)
	{
        return mMenuPageManager.Update(pTime);

	}

	public int OnGUI(float pTime)
	{
        // GUI.enabled is forced back to true before the pages draw, so a disabled state left by
        // earlier GUI code does not grey them out.
        GUI.enabled = true;
        return mMenuPageManager.OnGUI(pTime);
	}

	public RxMenuPage Find(string pPageNameStr)
	{
		return mMenuPageManager!=null?mMenuPageManager.Find(pPageNameStr):null;
	}

	public RxMenuPage mActivePage
	{
		get
		{
			return mMenuPageManager!=null?mMenuPageManager.mActivePage:null;
		}
	}

    /// <summary>
    /// Deactivates the current page by setting the active page to null.
    /// </summary>
    public void Clear()
    {
		if(mMenuPageManager!=null)
			mMenuPageManager.SetActivePage(null);
    }    

}
