/*
 * Steps through a linked sequence of wizard items and shows only the selected one. Add links each
 * new item after the last one, hands it this wizard and its rect, and calls its OnAdd hook. Next
 * and Previous follow those links, stopping at the ends in SINGLE mode and wrapping in LOOP mode,
 * and keep the item left behind in mPreviousItem. In TRANSITION state OnGUI gives that item to the
 * selected item's drawing. When IDLE it gives null and lets the item's previous and next controls
 * move the selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuWizard
{
    public enum TState
    {
        IDLE,
        TRANSITION
    }

    public enum TMode
    {
        SINGLE,
        LOOP,
        COUNT
    }

    /// <summary>
    /// A TRANSITION state ends on the first Update after this many seconds, the items' own
    /// transition time.
    /// </summary>
    private float MAX_TRANSITION_DURATION = 0.3f;
    /// <summary>
    /// mState and mStateStartTime are set together by SetState; the start time is the Time.time the
    /// current state began.
    /// </summary>
    protected TState mState;
    protected float mStateStartTime;
    protected Rect mSize, mItemSize, mRect;
    public RxMenuWizardItem mSelectedItem;
    /// <summary>
    /// The item selected before the last Next or Previous move; drawn as the outgoing item during
    /// TRANSITION.
    /// </summary>
    public RxMenuWizardItem mPreviousItem;
    protected List<RxMenuWizardItem> mList = new List<RxMenuWizardItem>();
    public TMode WizardMode = TMode.SINGLE;

    public RxMenuWizard(Rect pRect)
    {
        this.mRect = pRect;
    }

    public float StateStartTime
    {
        get { return this.mStateStartTime; }
    }

    public TState State
    {
        get { return this.mState; }
    }

    public int Count
    {
        get { return (mList == null) ? 0 : mList.Count; }
    }

    public RxMenuWizardItem SelectedItem
    {
        get { return mSelectedItem; }
        // Setting goes through SelectItem, so null or an item not in the list leaves the selection
        // unchanged.
        set { SelectItem(value); }
    }

    public void SetState(TState pState)
    {
        mState = pState;
        // Restarts the state clock that Update uses to end a TRANSITION.
        mStateStartTime = Time.time;
    }

    public void Check()
    {
    }

    public void Clear()
    {
        if (mList == null)
            mList = new List<RxMenuWizardItem>();

        mList.Clear();
        this.mSelectedItem = null;
    }

    public void Add(RxMenuWizardItem pItem)
    {
        // OnAdd runs after Parent, rect and links are set and before the item joins the list.
        pItem.Parent = this;

        pItem.SetRect(this.mRect);

        if (mList.Count > 0)
        {
            RxMenuWizardItem last = mList[mList.Count - 1];
            // An item added to an empty list keeps whatever Previous and Next it already had.
            if (last != null)
            {
                last.Next = pItem;
                pItem.Previous = last;
                pItem.Next = null;
            }
        }

        pItem.OnAdd();

        mList.Add(pItem);
    }

    public RxMenuWizardItem SelectItem(RxMenuWizardItem pItem)
    {
        // Only an item already in the list is selected. The return value is the selection after
        // the call, and mPreviousItem is not touched.
        if (pItem != null && pItem != this.mSelectedItem)
        {
            foreach (RxMenuWizardItem r in this.mList)
            {
                if (r != null && r == pItem)
                {
                    this.mSelectedItem = pItem;
                    break;
                }
            }
        }
        return this.mSelectedItem;
    }

    public RxMenuWizardItem SelectItemByIndex(int pIndex)
    {
        // Out-of-range indexes fall back to the first item: index 5 in a 3-item list selects item
        // 0. An empty list returns null and keeps the selection.
        if (pIndex < 0 || pIndex >= mList.Count)
            pIndex = 0;

        if (pIndex >= mList.Count)
            return null;

        this.mSelectedItem = mList[pIndex];
        return this.mSelectedItem;
    }

    public void SetWizardIndex(int pIndex)
    {
        SelectItemByIndex(pIndex);
    }

    /// <summary>
    /// Linear search; returns -1 when nothing is selected or the selection is not in the list.
    /// </summary>
    public int GetWizardIndex()
    {
        for (int i = 0; i < mList.Count; i++)
            if (mSelectedItem == mList[i])
                return i;

        return -1;
    }

    public void Next()
    {

        // COUNT mode matches no case, so Next does nothing in it.
        switch (WizardMode)
        {
            case TMode.SINGLE:
                if (mSelectedItem != null && mSelectedItem.Next != null)
                {
                    mPreviousItem = mSelectedItem;
                    mSelectedItem = mSelectedItem.Next;
                }
                break;
            case TMode.LOOP:
                if (mSelectedItem != null && mSelectedItem.Next != null)
                {
                    mPreviousItem = mSelectedItem;
                    mSelectedItem = mSelectedItem.Next;
                }
                else if (mSelectedItem != null && mSelectedItem.Next == null)
                {
                    mPreviousItem = mSelectedItem;
                    // After the last item, LOOP mode wraps to the first.
                    mSelectedItem = SelectItemByIndex(0);
                }
                break;
        }
    }

    public void Previous()
    {
        switch (WizardMode)
        {
            case TMode.SINGLE:
                if (mSelectedItem != null && mSelectedItem.Previous != null)
                {
                    mPreviousItem = mSelectedItem;
                    mSelectedItem = mSelectedItem.Previous;
                }
                break;
            case TMode.LOOP:
                if (mSelectedItem != null && mSelectedItem.Previous != null)
                {
                    mPreviousItem = mSelectedItem;
                    mSelectedItem = mSelectedItem.Previous;
                }
                else if (mSelectedItem != null && mSelectedItem.Previous == null)
                {
                    mPreviousItem = mSelectedItem;
                    // Before the first item, LOOP mode wraps to the last, index Count - 1.
                    mSelectedItem = SelectItemByIndex(Count - 1);
                }
                break;
        }
        Check();
    }

    public void SetLooping(bool pValue)
    {
        WizardMode = (!pValue) ? TMode.SINGLE : TMode.LOOP;
    }

    /// <summary>
    /// Applies only to items already added; items added later keep their own callbacks.
    /// </summary>
    public void SetGUIDrawBody(RxMenuWizardItem.GUIDrawBodyCB pCB)
    {
        foreach (RxMenuWizardItem item in mList)
        {
            item.mDrawBodyCB = pCB;
        }
    }

    public void SetGUIDraw(RxMenuWizardItem.GUIDrawHeaderCB pHdrCB, RxMenuWizardItem.GUIDrawBodyCB pBodyCB)
    {
        foreach (RxMenuWizardItem item in mList)
        {
            item.mDrawHeaderCB = pHdrCB;
            item.mDrawBodyCB = pBodyCB;
        }
    }

    public void SetFixedHdrHeight(float pHeight)
    {
        foreach (RxMenuWizardItem item in mList)
        {
            item.FixedHdrHeight = pHeight;
        }
    }

    public void Update()
    {
        switch (mState)
        {
            case TState.TRANSITION:
                if (Time.time > mStateStartTime + MAX_TRANSITION_DURATION)
                {
                    SetState(TState.IDLE);
                }
                break;
            case TState.IDLE:
                break;
        }

        if (mSelectedItem != null)
        {
            mSelectedItem.Update();
        }
    }

    public void OnGUI()
    {
        if (mSelectedItem != null)
        {
            // Draws in the selected item's own ViewRect.
            OnGUI(mSelectedItem.ViewRect);
        }
    }

    public void OnGUI(Rect pRect)
    {
        if (mSelectedItem != null)
        {
            // The selected item is resized to the given rect each time before drawing.
            mSelectedItem.SetRect(pRect);

            switch (mState)
            {
                case TState.TRANSITION:
                    // During a transition the previous/next controls are not checked, so
                    // navigation input is ignored.
                    mSelectedItem.OnGUI(mPreviousItem);
                    break;
                case TState.IDLE:
                    mSelectedItem.OnGUI(null);
                    // Previous is tested before Next; if both report a press in one frame, both
                    // moves run.
                    if (mSelectedItem.OnGUIPrevious())
                    {
                        Previous();
                    }

                    if (mSelectedItem.OnGUINext())
                    {
                        Next();
                    }
                    break;
            }
        }
    }
}
