/*
 * Draws a titled, scrollable list of items of any type whose header, column labels and rows are
 * all painted by caller-supplied callbacks, and keeps the last selection and scroll position. Draw
 * first lets the window callback return the area left for content. It then measures the label row
 * and the row heights by calling the callbacks with aDoDraw false, and paints labels and rows,
 * with an invisible button over each row for selection. Selection and scroll are passed by ref so
 * the caller owns them; Draw copies the final values into the fields that SelectedIndex and
 * ScrollPosition report.
 */
using System.Collections.Generic;
using UnityEngine;

public class RxCustomListBox<T>
{
    private Vector2				mScrollPosition;
    /// <summary>
    /// Column headers, drawn left to right in list order, each as wide as its mWidth.
    /// </summary>
    public List<RxListLabel>	mLabels = new List<RxListLabel>();
    public int					mSelectedItemIndex = -1;

    public delegate Rect HandleDrawCB( Rect aRect, string aName, bool aDoDraw );
    public delegate Rect HandleDrawItemCB( Rect aRect, T aItem, bool aSelected, bool aDoDraw);
    public delegate Rect HandleDrawLabelCB( Rect aRect, string aLabel, bool aDoDraw);
	
    public RxCustomListBox()
    {
        mScrollPosition = Vector2.zero;
    }

    public int SelectedIndex
    {
        get { return (mSelectedItemIndex); }
    }

    public Vector2 ScrollPosition
    {
        get { return (mScrollPosition); }
    }

    /// <summary>
    /// Resets selection to none and scroll to the top; column headers are kept unless pLabelClear
    /// is true.
    /// </summary>
    public void Clear (bool pLabelClear)
    {
        mSelectedItemIndex = -1;
        mScrollPosition = Vector2.zero;

        if (pLabelClear)
        {
            mLabels.Clear ();
        }
    }

    public void Draw( List<T> a_list, ref int a_selected, ref Vector2 a_scroll_position, string a_title, Rect a_draw_win_rect, HandleDrawCB a_draw_win, HandleDrawLabelCB a_draw_label, HandleDrawItemCB a_draw_item, GUIStyle a_SelectStyle)
    {
        int		i;

        Rect 	draw_win_rect = a_draw_win_rect;

        float	itemHeight;
        float	lastItemHeight;
        float	contentHeight;
        Rect	scrollViewRect;
        GUIStyle scrollBoxStyle;

        Rect 	itemRect;
        Rect	itemTxtRect;

        // Nothing is drawn, and the stored selection and scroll stay as they were because this
        // return skips the copy at the end.
        if (a_list == null || a_list.Count <= 0)
        {
            //-------------------------------------------
            // invalid list size
            return;
        }

        // An out-of-range selection, including the -1 that means none, is forced to the first
        // item, and because a_selected is by ref the caller sees the change.
        if ( a_selected < 0 || a_selected >= a_list.Count )
        {
            a_selected = 0;
        }

        //-------------------------------------------
        // DRAW HEADER
        
        if (a_draw_win != null)
        {
            draw_win_rect = a_draw_win(a_draw_win_rect, a_title, true);
        }
        
        //-------------------------------------------
        // DRAW LABELS
        
        if (a_draw_label != null)
        {
            Rect	labelRect = a_draw_label( draw_win_rect, string.Empty, false);

            // Items start below the label row, while the headers are placed side by side from the
            // measured rect's top-left corner.
            draw_win_rect.y += labelRect.height;

            foreach (RxListLabel nextRxListLabel in mLabels)
            {
                Rect newDrawRect = new Rect(labelRect.xMin, labelRect.yMin, nextRxListLabel.mWidth, labelRect.height);
                a_draw_label( newDrawRect, nextRxListLabel.mLabelStr, true);

                labelRect.x += nextRxListLabel.mWidth;
            }
        }

        //-------------------------------------------
        // DRAW ITEMS

        if (a_draw_item != null)
        {

            itemRect		= a_draw_item( draw_win_rect, a_list[0], false, false);
        
            itemHeight		= itemRect.height;		
        
            itemRect		= a_draw_item (draw_win_rect, a_list[0], true, false);
        
            lastItemHeight	= itemRect.height;
        
            // Only one row is selected at a time, so the content is n-1 unselected rows plus one
            // selected row: 5 items at 20 high with a 30-high selected row give 4 * 20 + 30 = 110.
            contentHeight	= ( (a_list.Count - 1) * itemHeight) + lastItemHeight;

            scrollBoxStyle = RxGUITools.GetStyle(RxMenuGUIStyle.verticalscrollbar);

            // Content width leaves room for the vertical scrollbar's fixed width plus one pixel.
            scrollViewRect	= new Rect(draw_win_rect.xMin, draw_win_rect.yMin, draw_win_rect.width - scrollBoxStyle.fixedWidth - 1, draw_win_rect.height);
        	
            if (contentHeight < draw_win_rect.height)
            {
                contentHeight = draw_win_rect.height;
            }
            
            itemTxtRect	= new Rect (0, 0, scrollViewRect.width, contentHeight);
            
            // The scroll content is at least 300 high, so 110 of rows in a 200-high window still
            // gives a 300-high content area.
            if (contentHeight >= 300)
            {
                itemTxtRect.height = contentHeight;
            }
            else
            {
                itemTxtRect.height = 300;
            }
            
            a_scroll_position = GUI.BeginScrollView( draw_win_rect, a_scroll_position, itemTxtRect);
            
            //-------------------------------------------
            // DRAW CONTENT
            //-------------------------------------------
            for (i = 0; i < a_list.Count; i++)
            {
                // The callback gets the running rect and returns the row's actual area; the button
                // covers that area and the next row starts directly below it.
                itemTxtRect = a_draw_item (itemTxtRect, a_list[i], (i == a_selected), true);				            

                if (GUI.Button( itemTxtRect, string.Empty, a_SelectStyle ))
                {
                    // Rows drawn after the click compare against the new index, while the clicked
                    // row itself was already drawn unselected in this pass.
                    a_selected = i;
                }
                itemTxtRect.y += itemTxtRect.height;
            }

            GUI.EndScrollView();
        }

        //-------------------------------------------
        // RESOLVE VARS

        mSelectedItemIndex	= a_selected;
        mScrollPosition		= a_scroll_position;
    }

    public void AddLabel (int pWidth, string pLabelStr)
    {
        RxListLabel newLabel = new RxListLabel (pWidth, pLabelStr);

        mLabels.Add (newLabel);
    }

    public void RemoveLabel (string pLabelStr)
    {
        // Only the first case-insensitive match is removed, and the loop stops right after it
        // because continuing to enumerate a List after Remove throws.
        foreach (RxListLabel label in mLabels)
        {
            if (string.Compare (label.mLabelStr, pLabelStr, true) == 0)
            {
                mLabels.Remove (label);
                break;
            }
        }
    }
}
