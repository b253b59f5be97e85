/*
 * One page of a wizard menu, chained to neighbouring pages through Previous and Next and driven by
 * its Parent wizard. Each frame, Update moves the parent's transition to IDLE once it has run long
 * enough, then calls the OnUpdate hook. OnGUI draws the header, the body and the two navigation
 * buttons, and stores any press in flags. OnGUIPrevious and OnGUINext then read each stored press
 * once and clear it. The empty virtual hooks are there for subclasses to fill in with their page
 * content.
 */
using UnityEngine;

public class RxMenuWizardItem {
  #region Public Members
  public delegate void OnSelectLockedCB(RxMoveInfo lInfo);
  public delegate void OnSelectCB(int pMoveId);

  public GUIDrawHeaderCB           mDrawHeaderCB;
  public GUIDrawBodyCB             mDrawBodyCB;
  public GUIDrawNavigateCB         mDrawPreviousCB;
  public GUIDrawNavigateCB         mDrawNextCB;

  public OnSelectLockedCB           mOnSelectLockedCB;
  public OnSelectCB                 mOnSelectCB;

  // linked list items
  public RxMenuWizard               Parent;
  public RxMenuWizardItem           Previous;
  public RxMenuWizardItem           Next;

  public float                      FixedHdrHeight = -1;

  #endregion

  #region Protected Members
  /// <summary>
  /// In seconds, because Update compares it with Time.time.
  /// </summary>
  protected float TRANSITION_DURATION = 0.3f;

  protected Rect                    mRect;
  protected Rect                    mHdrRect;
  protected Rect                    mHdrTxtRect;
  protected Rect                    mBodyRect;
  /// <summary>
  /// Anchor frames for the navigation buttons; the Customize methods place the button rects inside
  /// them. They stay all zero unless a subclass sets them.
  /// </summary>
  protected Rect                    mBtnPrevRect = new Rect(0, 0, 0, 0);
  protected Rect                    mBtnNextRect = new Rect(0, 0, 0, 0);
  protected Rect                    mBtnPrevViewRect;
  protected Rect                    mBtnNextViewRect;

  protected GUIStyle                mHdrStyle;
  protected GUIStyle                mBodyStyle;
  protected GUIStyle                mBtnPrevStyle;
  protected GUIStyle                mBtnNextStyle;

  protected RxGUICtrlButton         mGUIBtnPrev;
  protected RxGUICtrlButton         mGUIBtnNext;

  #endregion

  #region Private Members
  /// <summary>
  /// Stored button presses, kept across OnGUI calls until OnGUIPrevious or OnGUINext reads them.
  /// </summary>
  private bool                              mPreviousPressed;
  private bool                              mNextPressed;
  #endregion

  #region Public Functions
  public RxMenuWizardItem() {
    // mRect keeps its default all-zero value, so the first SetRect with a non-zero rect always
    // fires OnRectChanged.
    mHdrRect = mBodyRect = new Rect(0, 0, 1, 1);
    mHdrStyle = mBodyStyle = null;
    Previous = Next = null;
  }

  #region Properties
  public Rect ViewRect {
    get { return mRect; }
  }
  #endregion

  #region Delegates
  public delegate void GUIDrawHeaderCB(RxMenuWizardItem pThis, RxMenuWizardItem pPreviousItem);
  public delegate void GUIDrawBodyCB(RxMenuWizardItem pThis);
  public delegate bool GUIDrawNavigateCB(RxMenuWizardItem pThis);
  #endregion

  public virtual void OnUpdate() {
    // empty
  }

  public virtual void OnAdd() {
    // empty
  }

  protected virtual void OnRectChanged(Rect pRect) {
    // empty
  }

  protected virtual void GUIDrawHeader(RxMenuWizardItem pPrevious) {
    // empty
  }

  protected virtual void GUIDrawBody() {
    // empty
  }

  protected void HandlePrevious(RxGUICtrlButton pThis) {
  }

  protected void HandleNext(RxGUICtrlButton pThis) {
  }

  /// <summary>
  /// Drawn only once a style has been set through CustomizePrevViewRect. In SINGLE mode the first
  /// page has no previous button; LOOP always shows it.
  /// </summary>
  protected virtual bool GUIDrawPrevious() {
    // Parent.WizardMode is read without a null check, so Parent must be assigned once a style has
    // been set.
    if (mBtnPrevStyle != null) {
      if ((Parent.WizardMode == RxMenuWizard.TMode.SINGLE && Previous != null)
        || Parent.WizardMode == RxMenuWizard.TMode.LOOP) {
        // The button is built on first draw. Rect is a struct and is passed by value, so later
        // CustomizePrevViewRect calls don't move a button that already exists.
        if (mGUIBtnPrev == null) {
          mGUIBtnPrev = new RxGUICtrlButton(0, 0, mBtnPrevViewRect, string.Empty,
            RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuWizardPrevious),
            RxGUICtrlButton.TButtonAnimation.SHRINK,
            HandlePrevious);
        }
        // OnGUI takes this return value as a press and stores it in mPreviousPressed.
        return mGUIBtnPrev.Draw();
      }
    }
    return false;
  }

  /// <summary>
  /// Same rules as the previous button: needs a style, and in SINGLE mode the last page shows no
  /// next button.
  /// </summary>
  protected virtual bool GUIDrawNext() {
    if (mBtnNextStyle != null) {
      if ((Parent.WizardMode == RxMenuWizard.TMode.SINGLE && Next != null)
        || Parent.WizardMode == RxMenuWizard.TMode.LOOP) {
        if (mGUIBtnNext == null) {
          mGUIBtnNext = new RxGUICtrlButton(0, 0, mBtnNextViewRect, string.Empty,
            RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuWizardNext),
            RxGUICtrlButton.TButtonAnimation.SHRINK,
            HandleNext);
        }
        return mGUIBtnNext.Draw();
      }
    }
    return false;
  }

  public void SetRect(Rect pRect) {
    // Each field is compared, so setting an equal rect does nothing.
    if (mRect.xMin != pRect.xMin || mRect.yMin != pRect.yMin
      || mRect.width != pRect.width || mRect.height != pRect.height)
    {
      // The hook runs before mRect is assigned, so an override can still read the old rect through
      // mRect or ViewRect.
      OnRectChanged(pRect);
      mRect= pRect;
    }
  }

  /// <summary>
  /// Places the previous button inside mBtnPrevRect by anchor, then shifts it by pLocalRect's own
  /// offset. Example: frame (100,200,80,60), pLocalRect (5,0,40,30), MiddleCenter gives x =
  /// 100+(80-40)*0.5+5 = 125 and y = 200+(60-30)*0.5+0 = 215, so the result is (125,215,40,30).
  /// </summary>
  public void CustomizePrevViewRect(Rect pLocalRect, TextAnchor pAnchor, GUIStyle pStyle){
    Vector2 lPrevPoint = Vector2.zero;
    switch (pAnchor) {
    case (TextAnchor.LowerLeft):
    case (TextAnchor.MiddleLeft):
    case (TextAnchor.UpperLeft):
      lPrevPoint.x = mBtnPrevRect.xMin;
      break;
    case (TextAnchor.LowerCenter):
    case (TextAnchor.MiddleCenter):
    case (TextAnchor.UpperCenter):
      lPrevPoint.x =  mBtnPrevRect.xMin + (mBtnPrevRect.width - pLocalRect.width) * 0.5f;
      break;
    case (TextAnchor.LowerRight):
    case (TextAnchor.MiddleRight):
    case (TextAnchor.UpperRight):
      lPrevPoint.x = mBtnPrevRect.xMax - pLocalRect.width;
      break;
    }

    switch (pAnchor) {
    case (TextAnchor.UpperLeft):
    case (TextAnchor.UpperCenter):
    case (TextAnchor.UpperRight):
      lPrevPoint.y = mBtnPrevRect.yMin;
      break;
    case (TextAnchor.MiddleLeft):
    case (TextAnchor.MiddleCenter):
    case (TextAnchor.MiddleRight):
      lPrevPoint.y = mBtnPrevRect.yMin + (mBtnPrevRect.height - pLocalRect.height) * 0.5f;
      break;
    case (TextAnchor.LowerLeft):
    case (TextAnchor.LowerCenter):
    case (TextAnchor.LowerRight):
      lPrevPoint.y = mBtnPrevRect.yMax - pLocalRect.height;
      break;
    }

    lPrevPoint.x = lPrevPoint.x + pLocalRect.xMin;
    lPrevPoint.y = lPrevPoint.y + pLocalRect.yMin;
    mBtnPrevViewRect = new Rect(lPrevPoint.x, lPrevPoint.y, pLocalRect.width, pLocalRect.height);

    // A null style keeps the earlier one, so a call can move the button without changing how it
    // looks.
    if (pStyle != null) {
      mBtnPrevStyle = pStyle;
    }
  }

  /// <summary>
  /// Same placement as CustomizePrevViewRect, measured against mBtnNextRect. Passing a style here
  /// turns on the next button.
  /// </summary>
  public void CustomizeNextViewRect(Rect pLocalRect, TextAnchor pAnchor, GUIStyle pStyle){
    Vector2 lNextPoint = Vector2.zero;
    switch (pAnchor) {
    case (TextAnchor.LowerLeft):
    case (TextAnchor.MiddleLeft):
    case (TextAnchor.UpperLeft):
      lNextPoint.x = mBtnNextRect.xMin;
      break;
    case (TextAnchor.LowerCenter):
    case (TextAnchor.MiddleCenter):
    case (TextAnchor.UpperCenter):
      lNextPoint.x = mBtnNextRect.xMin + (mBtnNextRect.width - pLocalRect.width) * 0.5f;
      break;
    case (TextAnchor.LowerRight):
    case (TextAnchor.MiddleRight):
    case (TextAnchor.UpperRight):
      lNextPoint.x = mBtnNextRect.xMax - pLocalRect.width;
      break;
    }

    switch (pAnchor) {
    case (TextAnchor.UpperLeft):
    case (TextAnchor.UpperCenter):
    case (TextAnchor.UpperRight):
      lNextPoint.y = mBtnNextRect.yMin;
      break;
    case (TextAnchor.MiddleLeft):
    case (TextAnchor.MiddleCenter):
    case (TextAnchor.MiddleRight):
      lNextPoint.y = mBtnNextRect.yMin + (mBtnNextRect.height - pLocalRect.height) * 0.5f;
      break;
    case (TextAnchor.LowerLeft):
    case (TextAnchor.LowerCenter):
    case (TextAnchor.LowerRight):
      lNextPoint.y = mBtnNextRect.yMax - pLocalRect.height;
      break;
    }

    lNextPoint.x = lNextPoint.x + pLocalRect.xMin;
    lNextPoint.y = lNextPoint.y + pLocalRect.yMin;
    mBtnNextViewRect = new Rect(lNextPoint.x, lNextPoint.y, pLocalRect.width, pLocalRect.height);

    if (pStyle != null) {
      mBtnNextStyle = pStyle;
    }
  }

  public virtual void Update() {
    if (Parent != null) {
      switch (Parent.State) {
      case RxMenuWizard.TState.TRANSITION: {
  	    // Ends the transition once TRANSITION_DURATION has passed. Example: a state that started
  	    // at 10.0 switches to IDLE on the first Update after Time.time passes 10.3.
  	    if (Parent.StateStartTime + TRANSITION_DURATION < Time.time) {
	        Parent.SetState(RxMenuWizard.TState.IDLE);
        } 
        }
        break;
      case RxMenuWizard.TState.IDLE: {
        }
        break;
      }
    }

    // This runs even when Parent is null.
    OnUpdate();
  }

  public void OnGUI(RxMenuWizardItem pPrevious) {
    GUIDrawHeader(pPrevious);
    GUIDrawBody();
    // |= keeps a press stored when OnGUI runs more than once before it is read, which Unity IMGUI
    // does once per GUI event.
    mPreviousPressed |= GUIDrawPrevious();
    mNextPressed |= GUIDrawNext();
  }

  public bool OnGUIPrevious() {
    // Reading clears the flag, so each press gives true exactly once.
    if (mPreviousPressed) {
      mPreviousPressed = false;
      return true;
    }
    return false;
  }

  public bool OnGUINext() {
    // Same read-and-clear rule as OnGUIPrevious.
    if (mNextPressed) {
      mNextPressed = false;
      return true;
    }
    return false;
  }
  #endregion
}
