/*
 * Draws a boxed list of text rows, each split on ':' into columns, with optional column headers
 * and one selected row, from inside a window draw callback. Every constructor calls Create, which
 * clears items, headers and selection, builds mRect and installs StandardDraw as the callback,
 * then stores the message text. Draw runs the installed callback when visible. StandardDraw draws
 * the box, the header row via DrawLabels, and a scroll view holding one DrawItem row per item,
 * where an invisible button per row changes mSelectedItemIndex. Bounds live both in the int fields
 * and in mRect, and UpdateBounds rebuilds mRect from the fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxListBox
{
    public int				mX = 0;
    public int				mY = 0;
    /// <summary>
    /// Offset of the rows area inside the box: the box style's left padding, and a top that
    /// StandardDraw replaces with the height taken by the header row.
    /// </summary>
    public int				mItemListBoxX = 0;
    public int				mItemListBoxY = 0;

    public int				mWidth  = 100;
    public int				mHeight = 100;

    public int				mItemListBoxWidth  = 100;
    public int				mItemListBoxHeight = 100;

    public List<string>		mItems = new List<string>();
    public List<RxListLabel>	mLabels = new List<RxListLabel>();

    public int				mSelectedItemIndex = -1;

    public string			mTitleStr = string.Empty;
    public string			mWindowTextStr = string.Empty;

    public delegate void			HandleDrawCB				(RxWindow pWindow, int pWindowId);
    private HandleDrawCB	mHDCB = null;
	
    public Rect				mRect;

    private Vector2			mScrollPosition = Vector2.zero;

    public bool				mVisible = true;
	
    /// <summary>
    /// Row height; the row at index i starts at i times this within the scroll content.
    /// </summary>
    public int				mItemHeight = 20;
    public int				mLabelHeight = 40;

    public RxListBox (string pTitleStr, string pMessageStr)
    {
        // Field initializers have already run, so this uses position 0,0 and size 100 by 100.
        Create (mX, mY, mWidth, mHeight, pTitleStr, StandardDraw);
        Print (pMessageStr);
    }

    public RxListBox (int pWidth, int pHeight, string pTitleStr, string pMessageStr)
    {
        Create (mX, mY, pWidth, pHeight, pTitleStr, StandardDraw);
        Print (pMessageStr);
    }

    public RxListBox (int pX, int pY, int pWidth, int pHeight, string pTitleStr, string pMessageStr)
    {
        Create (pX, pY, pWidth, pHeight, pTitleStr, StandardDraw);
        Print (pMessageStr);
    }

    public int Count
    {
        get { return (mItems != null) ? mItems.Count : 0; }
    }

    /// <summary>
    /// When pResetVars is false, the old selection index survives an emptied list;
    /// GetSelectedItemStr then returns an empty string until items are added.
    /// </summary>
    public void Clear (bool pLabelClear, bool pResetVars)
    {
        if (pResetVars)
        {
            mSelectedItemIndex = -1;
        }

        mItems.Clear ();

        if (pLabelClear)
        {
            mLabels.Clear ();
        }
    }

    public void AddLabel (int pWidth, string pLabelStr)
    {
        RxListLabel newLabel = new RxListLabel (pWidth, pLabelStr);

        mLabels.Add (newLabel);
    }

    public void RemoveLabel (int pWidth, string pLabelStr)
    {
        RxListLabel newLabel = new RxListLabel (pWidth, pLabelStr);

        mLabels.Remove (newLabel);
    }

    public string GetSelectedItemStr ()
    {
        // An out-of-range selection wraps to the first item and is written back: with 3 items and
        // index 5, the index becomes 0 and item 0 is returned. No selection or no items gives an
        // empty string.
        if (mSelectedItemIndex > -1 && mItems.Count > 0)
        {
            if (mSelectedItemIndex >= mItems.Count)
            {
                mSelectedItemIndex = 0;
            }

            return (mItems[mSelectedItemIndex]);
        }
        else
        {
            return (string.Empty);
        }
    }

    public int SelectedIndex
    {
        get { return (mSelectedItemIndex); }
    }

    public int Find (string pItemStr)
    {
        int		i;

        for (i = 0; i < mItems.Count; i++)
        {
            // CompareTo uses the current culture's comparison, and the first match wins.
            if (mItems[i].CompareTo (pItemStr) == 0)
            {
                return (i);
            }
        }

        return (-1);
    }

    public void Add (string pItemStr)
    {
        // The first item added to an unselected list becomes the selection, so a non-empty list
        // starts with row 0 selected.
        if (mSelectedItemIndex == -1)
        {
            mSelectedItemIndex = 0;
        }

        mItems.Add (pItemStr);
    }

    public void Remove (string pItemStr)
    {
        // Only the first equal string is removed, and the selection index is not adjusted.
        mItems.Remove (pItemStr);
    }

    public bool Create (int pX, int pY, int pWidth, int pHeight, string pTitleStr, HandleDrawCB pHDCB)
    {
        Clear (true, true);

        mX				= pX;
        mY				= pY;
        mWidth			= pWidth;
        mHeight			= pHeight;
        mTitleStr		= pTitleStr;
        mRect			= new Rect (mX,mY,mWidth,mHeight);

        SetDrawCallBack (pHDCB);

        return (true);
    }
	
    public void UpdateBounds(int pX, int pY, int pWidth, int pHeight)
    {
        mX				= pX;
        mY				= pY;
        mWidth			= pWidth;
        mHeight			= pHeight;
        mRect 			= new Rect (mX,mY,mWidth,mHeight);   
    }
	
    public void UpdateBounds(int pWidth, int pHeight)
    {
        UpdateBounds(mX,mY,pWidth,pHeight);
    }
	
    /// <summary>
    /// Rebuilds mRect from the public fields, for use after they have been set directly.
    /// </summary>
    public void UpdateBounds()
    {
        UpdateBounds(mX,mY,mWidth,mHeight);
    }

    public void SetDrawCallBack (HandleDrawCB pHDCB)
    {
        mHDCB = pHDCB;
    }

    private void DrawItemString (int pX, int pY, int pWidth, int pHeight, string pLabelStr, bool pSelected)
    {
        Rect	labelRect;

        labelRect	= new Rect (pX, pY, pWidth, pHeight);
        
        // Selected and unselected rows differ only in shade color and background style; both use
        // the same text style.
        if (pSelected)
        {
            RxWindow.DrawShadedString(new Color(1, 0.8f, 0.9f, 1), labelRect, pLabelStr, 
            RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxSelectedItemBkg), // back
              RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxItemText)); // front
        }
        else
        {
            RxWindow.DrawShadedString(new Color(1, 0.5f, 0, 1), labelRect, pLabelStr, 
            RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxItemBkg), // back
              RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxItemText)); // front
        }
    }

    private bool DrawItem (int pIndex, string pLabelStr, bool pSelected)
    {
        bool			result = false;
        int				itemWidth		= 0;
        List<string>	labels;

        int				k;
        int				labelX;
        int				labelY;

        //Spread label string into different columns
        labels = RxConversion.ExtractStringListParam (pLabelStr, ':');

        // Columns without a header share the box width less 50 evenly: 250 wide with two columns
        // gives (250 - 50) / 2 = 100 each. With no columns, the loop below does nothing.
        if (labels.Count > 0)
        {
            itemWidth = (mWidth-50) / labels.Count;
        }

        labelX = 0;
        // Coordinates are relative to the scroll view content, so only the row index sets the
        // height: row 3 at 20 high starts at 60.
        labelY = (pIndex * mItemHeight);

		if (pSelected)
        {
            // The empty button is drawn before the column text so the text paints over it; its
            // click result is what this method returns.
            result = GUI.Button (new Rect (0  ,labelY,mItemListBoxWidth-20,mItemHeight), string.Empty, RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxItemText));
        }
        else
        {
            result = GUI.Button (new Rect (0  ,labelY,mItemListBoxWidth-20,mItemHeight), string.Empty, RxGUITools.GetStyle( RxMenuGUIStyle.label));
        }

        for (k = 0; k < labels.Count; k++)
        {
            if (k < mLabels.Count)
            {
                DrawItemString (labelX , labelY, mLabels[k].mWidth, mItemHeight, labels[k], pSelected);
            }
            else
            {
                DrawItemString (labelX , labelY, itemWidth, mItemHeight, labels[k], pSelected);
            }
            // A column with a header takes that header's width and the others take the shared
            // width, which keeps cells aligned under their headers.
            labelX += (k < mLabels.Count) ? mLabels[k].mWidth : itemWidth;
        }
        return (result);
    }

    public int DrawLabels ()
    {
        int				i;
        int				labelX;
        int				labelY;		
        Rect			labelRect;

        // With no headers the return is 0, so StandardDraw places rows at the very top of the box
        // instead of below its top padding.
        if (mLabels.Count == 0)
        {
            return (0);
        }

        // Headers are drawn outside the scroll view, so they use absolute positions from the box
        // origin.
        labelX = mX + mItemListBoxX;
        labelY = mY + mItemListBoxY;

        for (i = 0; i < mLabels.Count; i++)
        {
            labelRect	= new Rect (labelX, labelY, mLabels[i].mWidth, mLabelHeight);
            RxWindow.DrawShadedString(new Color(1, 0.8f, 0, 1), labelRect, mLabels[i].mLabelStr, 
            RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxLabelBkg), // back
            RxGUITools.GetStyle( RxMenuGUIStyle.RxListboxLabelText)); // front
            labelX += mLabels[i].mWidth;
        }

        // Returns where the rows start within the box: a top padding of 4 and a header height of
        // 40 give 44.
        return (mItemListBoxY+mLabelHeight);
    }

    public int DrawLabels(RxWindow pWindow, int pWindowId)
    {
        return (DrawLabels());
    }

    public void Draw(RxWindow pWindow, int pWindowId)
    {
        // A hidden list box, or one without a callback, draws nothing.
        if (!mVisible)
        {
            return;
        }

        if (mHDCB != null)
        {
            mHDCB(pWindow, pWindowId);
        }
    }

    public void StandardDraw(RxWindow pWindow, int pWindowId)
    {
        StandardDraw(mRect);
    }

    public void StandardDraw(Rect a_rect)
    {
        int				i;
        GUIStyle		boxStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);

        /*-------------------------------------------
        | DRAW MENU
        '-------------------------------------------*/

        mRect = a_rect;

        // The passed rect replaces the stored bounds, truncated to whole pixels, so later
        // UpdateBounds calls keep it.
        mX			= (int)mRect.xMin;
        mY			= (int)mRect.yMin;
        mWidth		= (int)mRect.width;
        mHeight		= (int)mRect.height;

        GUI.Box (mRect, string.Empty, boxStyle);

        // These must be set before DrawLabels, which reads them to position the headers; the top
        // value is then overwritten by its return.
        mItemListBoxX = boxStyle.padding.left;
        mItemListBoxY = boxStyle.padding.top;
		
        mItemListBoxY = DrawLabels();
        // Width subtracts the left padding on both sides.
        mItemListBoxWidth  = mWidth - (mItemListBoxX * 2);
        // Rows get what is left below the headers, while the scroll content is item count times
        // row height, e.g. 30 items at 20 give 600, so rows scroll once that exceeds this height.
        mItemListBoxHeight = mHeight -	mItemListBoxY;

        // Calculate the scrollbox viewrect to accommodate the entire listbox

        mScrollPosition = GUI.BeginScrollView (new Rect (mX + mItemListBoxX,mY + mItemListBoxY,mItemListBoxWidth,mItemListBoxHeight), mScrollPosition, 
            new Rect(0,0,mItemListBoxWidth,mItems.Count * mItemHeight));

        // Individual list items
        for (i = 0; i < mItems.Count; i++)
        {
            // A click makes that row the selection; later rows in this pass compare against the
            // new index.
            if (DrawItem (i, mItems[i], (mSelectedItemIndex == i)))
            {
                mSelectedItemIndex = i;
            }
        }

        GUI.EndScrollView();
    }

    public void Print(string pMessageStr)
    {
        mWindowTextStr = pMessageStr;
    }
}
