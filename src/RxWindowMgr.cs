/*
 * Keeps a static list of registered windows shared across the app and finds which one lies under a
 * screen point. HitTest scans in registration order, skipping hidden windows and those with hit
 * testing off, and returns the first whose rect contains the point, edges included, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxWindowMgr
{
    //-------------------------------------------
    // MEMBERS
	
    private static List<RxWindow>	mWindows = new List<RxWindow> ();

    //-------------------------------------------
    // METHODS

    public static void Register (RxWindow pWindow)
    {
        if (mWindows != null)
        {
            // Duplicates are not checked, so a window registered twice appears twice.
            mWindows.Add (pWindow);
        }
    }
	
    public static RxWindow isAnyActive ()
    {
        for (int i = 0; i < mWindows.Count; i++)
        {
            if (mWindows[i].mVisible)
            {
            }
        }

        return (null);
    }

    public static RxWindow HitTest (Vector2 pPoint)
    {
        for (int i = 0; i < mWindows.Count; i++)
        {
            if (mWindows[i].mVisible && mWindows[i].mHitTestEnabled)
            {
                if (pPoint.x >= mWindows[i].mRect.xMin && pPoint.x <= mWindows[i].mRect.xMax && pPoint.y >= mWindows[i].mRect.yMin && pPoint.y <= mWindows[i].mRect.yMax)
                {
                    return (mWindows[i]);
                }
            }
        }

        return (null);
    }
}
