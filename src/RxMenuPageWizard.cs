/*
 * Lays out fixed-size buttons into horizontal pages that the user swipes between, with drag
 * momentum, snapping to a page boundary and clickable page indicator dots. Add and Remove re-run
 * RecalculateItems, which places each button in a grid cell of its page and sizes mContentRect to
 * span all pages. Update, called every frame, turns horizontal touch deltas into scrollPosition.x.
 * After release it lets the speed decay, then eases to a page start and clamps the position to the
 * content. OnGUI fires a button's callback only while no scroll is in progress, so a drag does not
 * also count as a press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizard : RxGUIControl
{
    /// <summary>
    /// Copied onto every button already in mList by SetCallBacks; buttons added afterwards keep
    /// their own callbacks.
    /// </summary>
    public RxMenuPageWizardButton.HandleCallBack mInfoCB;
    public RxMenuPageWizardButton.HandleCallBack mHCB;

    /// <summary>
    /// True once the current touch has moved or has lasted over 0.6 s; while true, button and
    /// indicator clicks are ignored.
    /// </summary>
    private bool mScrolling;
    /// <summary>
    /// Drag speed relative to the control height, clamped to 0..0.8 while touching and decayed
    /// after release.
    /// </summary>
    private float mScrollSpeed;
    /// <summary>
    /// Last horizontal drag delta: its sign picks the snap direction, and its size drives momentum
    /// after release.
    /// </summary>
    private float mLastDelta;

    public Rect mContentRect;
    protected int mPagesCount;
    /// <summary>
    /// Shared by all instances and loaded by the first constructor; index 0 is drawn for other
    /// pages and index 1 for the current page.
    /// </summary>
    protected static List<Texture2D> mPageTexture = new List<Texture2D>();

    public Vector2 scrollPosition = Vector2.zero;
    protected List<RxMenuPageWizardButton> mList = new List<RxMenuPageWizardButton>();

    protected int mCurrentPage;
    protected bool inputEnabled = true;
    /// <summary>
    /// -1 means no touch is in progress; otherwise this is the Time.time at which the current touch
    /// began.
    /// </summary>
    private float mStartTouchTime = -1;

    public RxMenuPageWizard(Rect pRect)
        : base(new GUIStyle(), TAlignment.TOPLEFT, pRect.xMin, pRect.yMin, pRect.width, pRect.height)
    {
        // Loaded only while the shared list is empty, so later wizards reuse the same textures.
        if (mPageTexture.Count <= 0)
        {
            mPageTexture.Add(Resources.Load("ipage1") as Texture2D);
            mPageTexture.Add(Resources.Load("ipage2") as Texture2D);
        }
        // Touch area is the whole control; its height is also the divisor for scroll speed in
        // Update.
        mTouchRect = mRect;
    }

    public virtual void RefreshData()
    {
    }

    public virtual void Init()
    {
    }

    public void Add(RxMenuPageWizardButton pButton)
    {
        this.mList.Add(pButton);
        this.RecalculateItems();
    }

    public void Remove(RxMenuPageWizardButton pButton)
    {
        this.mList.Remove(pButton);
        this.RecalculateItems();
    }

    /// <summary>
    /// Empties the list without re-running the layout, so mPagesCount and mContentRect keep their
    /// old values until the next Add, Remove or RecalculateItems.
    /// </summary>
    public void Clear()
    {
        this.mList.Clear();
    }

    /// <summary>
    /// Every cell takes the first button's size. Example: a 1100x600 area with 256x204.8 buttons
    /// gives 4 per row, 2 per column and 8 per page, so 10 buttons make (10-1)/8+1 = 2 pages.
    /// </summary>
    public void RecalculateItems()
    {
        if (this.mList != null && this.mList.Count > 0)
        {
            RxMenuPageWizardButton rBtn = this.mList[0];

            // A zero width would divide by zero in the per-row count, so the layout is skipped.
            if (rBtn != null && rBtn.width > 0)
            {
                // Extra vertical gap between rows: none on mobile, 20 scaled pixels elsewhere.
                float offset = (RxApplication.isMobile) ? 0.0f : 20.0f * FendaRoGUI.screenScale.y;
                int lPerRow = (int)(mRect.width / rBtn.width);
                int lPerCol = (int)(mRect.height / rBtn.height);
                int lCount = lPerRow * lPerCol;

                if (lCount > 0)
                {
                    // Leftover width is split evenly per column, and half of it (offsetY) is each
                    // page's left margin: 1100 wide with 4 columns of 256 gives offsetX 19 and a
                    // 9.5 margin.
                    float offsetX = (mRect.width - lPerRow*rBtn.width)/lPerRow;
                    float offsetY = offsetX*0.5f;
                    mPagesCount = (this.mList.Count <= 0) ? 1 : (this.mList.Count - 1) / lCount + 1;


                    for (int i = 0; i < this.mList.Count; i++)
                    {
                        // x1 is the index within its page: column x1 % lPerRow, row x1 / lPerRow,
                        // and each page shifts x by one control width. With 8 per page and 4 per
                        // row, button 9 lands on page 1, column 1, row 0.
                        float x1 = i % lCount;
                        float x = offsetY + x1 % lPerRow * (rBtn.width + offsetX) + (i / lCount) * mRect.width;
                        float y = (int)(x1 / lPerRow) * (rBtn.height + offset);

                        this.mList[i].SetPosition(x, y);
                    }
                    mContentRect = new Rect(0, 0, mPagesCount * mRect.width, mRect.height);
                    // Keeps the current page valid when the page count shrinks.
                    mCurrentPage = Mathf.Clamp(mCurrentPage, 0, mPagesCount - 1);
                }
            }
        }
    }

    public virtual void Update()
    {
        float menuHeight = FendaRoGUI.screen.height*0.36f;

        if (IsTouched())
        {
            Vector3 touchedDelta = GetTouchedDelta();
            // Only horizontal movement scrolls, and the delta is divided by the GUI scale.
            touchedDelta.y = touchedDelta.z = 0;
            touchedDelta.x = touchedDelta.x/RxGUITools.mScaleGUIVector.x;

            if (mStartTouchTime < 0)
            {
                mStartTouchTime = Time.time;
            }

            if (touchedDelta.magnitude > 0)
            {
                float lSpeedPrev = mScrollSpeed;
                // The scroll step uses a speed blended from the previous value toward the new one
                // by 0.6*deltaTime.
                mScrollSpeed = Mathf.Clamp(Mathf.Abs(touchedDelta.x/mTouchRect.height), 0.0f, 0.800f);
                mLastDelta = touchedDelta.x;
                scrollPosition.x -=
                    mLastDelta * Mathf.Lerp(lSpeedPrev, mScrollSpeed, (0.6f * Time.deltaTime));
                mScrolling = true;
            }
            // A touch held over 0.6 s counts as scrolling even without movement, which blocks
            // button presses.
            mScrolling = mScrolling || ((Time.time - mStartTouchTime) > 0.6f);
        }
        else
        {
            mStartTouchTime = -1;
            mScrolling = false;

            if (Mathf.Abs(mScrollSpeed) > 0)
            {
                // Momentum after release: speed eases toward zero, and each frame the list moves
                // by the last delta times the speed until the speed drops below 0.5.
                float sp = RxTools.ScaleToRange(mScrollSpeed, 1, 10, 0.8f, 0.1f);
                mScrollSpeed = Mathf.Lerp(mScrollSpeed, 0, sp*Time.deltaTime);
                if (Mathf.Abs(mScrollSpeed) < 0.5f)
                {
                    mScrollSpeed = 0;
                }
                else
                {
                    scrollPosition.x -= (mLastDelta*mScrollSpeed);
                }
            }
            else
            {
                // p is how far the position lies past its page start. A leftward drag past 5% of a
                // page, or a rightward one past 95%, picks the next page. Example: width 1000, x
                // 1060, mLastDelta -3 gives p 60 > 50, so page 2.
                float p = Mathf.Abs(scrollPosition.x - ((int) (scrollPosition.x/mRect.width)*mRect.width));
                if ((p > (mRect.width*0.05f) && mLastDelta < 0) || (p > (mRect.width*0.95f) && mLastDelta > 0))
                {
                    mCurrentPage = (int) (scrollPosition.x/mRect.width) + 1;
                }
                else
                {
                    mCurrentPage = (int) (scrollPosition.x/mRect.width);
                }
                // Eases toward the chosen page start by 6*deltaTime each frame.
                scrollPosition.x = Mathf.Lerp(scrollPosition.x, (float) (mCurrentPage*mRect.width), 6f*Time.deltaTime);
                // Within 2 px the scroll snaps to the page start and the drag direction is reset.
                if ( Mathf.Abs(scrollPosition.x - (float) (mCurrentPage*mRect.width)) < 2f )
                {
                    mLastDelta = 0;
                    scrollPosition.x = mCurrentPage*mRect.width;
                }
            }
        }

        inputEnabled = !mScrolling;
        // Keeps the view between the first page start and the last page start.
        scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, mContentRect.width - mRect.width);

        foreach (RxMenuPageWizardButton lBtn in this.mList)
        {
            lBtn.Update();
        }

        foreach (RxMenuPageWizardButton lBtn in this.mList)
        {
            lBtn.Update();
        }
    }

    public void SetPage(int pPage)
    {
        // Jumps at once without easing; Update's snapping then keeps the position, because p is 0
        // there.
        int pg = Mathf.Clamp(pPage, 0, mPagesCount);
        mCurrentPage = pg;
        scrollPosition.x = pg*mRect.width;
    }

    public void SetCallBacks(RxMenuPageWizardButton.HandleCallBack pHCB, RxMenuPageWizardButton.HandleCallBack pInfoCB)
    {
        this.mHCB = pHCB;
        this.mInfoCB = pInfoCB;

        foreach (RxMenuPageWizardButton lBtn in this.mList)
        {
            lBtn.mHCB = pHCB;
            lBtn.mInfoCB = pInfoCB;
        }
    }

    public virtual void OnGUI(Rect pRect)
    {
        foreach (RxMenuPageWizardButton lBtn in this.mList)
        {
            // Buttons draw at the positions set by RecalculateItems; pRect is not used.
            if (lBtn.OnGUI(lBtn.mRect))
            {
                if (inputEnabled)
                    lBtn.HandleCallback(lBtn);
            }
        }
    }

    //
    // Custom drawer
    //
    public virtual void OnGUIPageIndicators(Rect pRect)
    {
        // Falls back to 20x20 when no indicator textures are loaded.
        float w = (mPageTexture.Count <= 0) ? 20 : mPageTexture[0].width;
        float h = (mPageTexture.Count <= 0) ? 20 : mPageTexture[0].height;
        // Dots are w wide with w gaps, so n pages span w*(2n-1): three 16-pixel dots span 80 and
        // are centred under the control.
        float lStartX = w*(mPagesCount*2 - 1);
        float x = (mRect.width - (lStartX))*0.5f;
        float y = mRect.height;

        // Position at the top right for mobiles
        if (RxApplication.mSettings.IsMobile)
        {
            // On mobile the row starts 1.5 spans left of the screen's right edge and is centred
            // vertically in a 56-pixel band.
            x = FendaRoGUI.screen.width - (1.5f*lStartX);
            y = (56 - h)*0.5f;
        }


        for (int i = 0; i < mPagesCount; i++)
        {
            int lType = (i == mCurrentPage) ? 1 : 0;

            if (mPageTexture[lType] != null)
            {
                Rect lBtnRect = new Rect(x, y, w, h);
                GUI.DrawTexture(lBtnRect, mPageTexture[lType]);

                // Each dot is also an invisible button that jumps to its page, disabled while
                // scrolling.
                if (inputEnabled && GUI.Button(lBtnRect, string.Empty, new GUIStyle()))
                {
                    SetPage(i);
                }
                x += 2.0f*w;
            }
        }
    }
}
