/*
 * Lays out and draws a full-width bar at the top or bottom of the screen holding a list of items
 * (a title, image tabs and text tabs) plus an optional back button. Init fixes the bar rectangle,
 * the button height and the shared text size from the platform layout. Each Add method appends an
 * item and calls Recalc, which gives every item an equal slice of the bar width. OnGUI draws the
 * background, the back button and the items inside a group at the bar's position. SetActive marks
 * the active RxMenuBarButtonTab2, and GetButtonPressed reports a back-button press once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuBar {
  #region Public Members

  public TextAnchor   mAnchor;
  public GUIStyle     mStyle;
  public string       mTitleStr = string.Empty;
  public string       mSubTitleStr = string.Empty;

  public float        mHeight;
  public float        mWidth;

  public bool mBackButtonFlag;

  #endregion
  #region Protected Members
  #endregion

  #region Private Members

  private Rect                    mBackButtonRect;
  private GUIStyle                mBackButtonStyle;
  private string                  mBackButtonStr;
  private RxGUICtrlButton.HandleClickCallBack mBackButtonCB;

  private List<RxMenuBarItem>     mList = new List<RxMenuBarItem>();
  private bool                    mVisible = true;	
  private float                   mButtonHeight;

	private float 										mDx;
	private float 										mDy = 1.0f;
  /// <summary>
  /// A negative value makes OnGUI lay items out by their own widths; SetMaxItemsWidth switches to
  /// splitting a fixed total width evenly.
  /// </summary>
  private float                   mMaxItemWidth = -1;

  private Rect                    mRect;

	private RxMenuBarButtonTab2     mActiveTab;
	private bool                    mButtonPressed = false;

	/// <summary>
	/// Static, so the value Init picks for the current platform is shared by every bar until
	/// another Init changes it.
	/// </summary>
	private static float mTextSize = 18;

  #endregion

  #region Public Functions
  public RxMenuBar() {
  }

  public RxMenuBar(TextAnchor pAnchor, float pHeight, GUIStyle lStyle) {
    mStyle = lStyle;
    mMaxItemWidth = -1;
    Init(pAnchor, pHeight);
  }

  public RxMenuBar(TextAnchor pAnchor, float pHeight) 
    : this(pAnchor, pHeight, RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarTitle)) {
      // empty
  }

  #region Properties
  public Rect ViewRect {
    get { return mRect; }
  }
  #endregion

  /// <summary>
  /// The switch only resets the item gap; web player layouts keep the current gap.
  /// </summary>
  public void SetMaxItemsWidth(float pMaxItemWidth){
    mMaxItemWidth = pMaxItemWidth;
    switch (RxApplication.DeterminePlatformLayOut()) {
    case (TRxAppLayout.IPAD):
    case (TRxAppLayout.ANDROID_TABLET):
      mDx = 0;
      break;
    case (TRxAppLayout.IPHONE):
    case (TRxAppLayout.ANDROID_MOBILE):
      mDx = 0;
      break;
    case (TRxAppLayout.IPHONE3):
      mDx = 0;
      break;
    case (TRxAppLayout.WEBPLAYER):
      break;
		case (TRxAppLayout.WEBPLAYER_COMPARE):
			break;
    }    
  }

  public void Init(TextAnchor pAnchor, float pHeight) {
    mHeight = pHeight;

    switch (RxApplication.DeterminePlatformLayOut()) {
    case (TRxAppLayout.IPAD):
    case (TRxAppLayout.ANDROID_TABLET):
      mDx = 0;
      break;
    case (TRxAppLayout.IPHONE):
    case (TRxAppLayout.ANDROID_MOBILE):
      mTextSize = 20;
      mDx = 0;
      break;
    case (TRxAppLayout.IPHONE3):
      mTextSize = 14;
      mDx = 0;
      break;
    case (TRxAppLayout.WEBPLAYER):
      break;
		case (TRxAppLayout.WEBPLAYER_COMPARE):
			break;
    }    

		float lX = 0;
    float lY = 0;

    // Only lower and upper anchors are handled; a middle anchor leaves the bar at the top.
    switch(pAnchor) {
    case(TextAnchor.LowerRight):
    case(TextAnchor.LowerCenter):
    case(TextAnchor.LowerLeft):
      lX = 0;
      lY = FendaRoGUI.screen.height - pHeight;
      break;

    case(TextAnchor.UpperRight):
    case(TextAnchor.UpperCenter):
    case(TextAnchor.UpperLeft):
      lX = 0;
      lY = 0;
      break;
    }
    
    mRect = new Rect(lX, lY, FendaRoGUI.screen.width, pHeight);

		// Buttons leave room for the text size: a 60-pixel bar on a phone layout (text size 20)
		// gives 40-pixel buttons, and a bar shorter than the text size gives zero.
		mButtonHeight = Math.Max(0, mHeight-mTextSize);

    mAnchor = pAnchor;
  }

	public void AddTitle(string pName, string pTextStr, string pSubTextStr) {
		RxMenuBarTitle lMenuBarTitle = new RxMenuBarTitle(this, pName, 
      new Rect(0, 0, FendaRoGUI.screen.width, mHeight));
		lMenuBarTitle.SetText(pTextStr, pSubTextStr, mStyle, new GUIStyle());

    mList.Add(lMenuBarTitle);
    Recalc();
	}

	public void SetTitle(string pTextStr, string pSubTextStr) {
    // Only the first title found is updated; with none, a new one is appended, which also runs
    // Recalc.
    foreach (RxMenuBarItem lItem in mList) {
      RxMenuBarTitle lTitle = lItem as RxMenuBarTitle;
      if (lTitle != null) {
        lTitle.SetText(pTextStr, pSubTextStr, mStyle, new GUIStyle());
        return;
      }
    }

    AddTitle("title", pTextStr, pSubTextStr);
	}

  public void AddBackButton(Rect pRect, string pText, GUIStyle pStyle, 
    RxGUICtrlButton.HandleClickCallBack pCallback) 
  {
    mBackButtonFlag = true;
    mBackButtonRect = pRect;
    mBackButtonStyle = pStyle;
    mBackButtonStr = pText;
    mBackButtonCB = pCallback;
  }

  public void HideBackButton() {
    mBackButtonFlag = false;
  }

  public void ShowBackButton() {
    mBackButtonFlag = true;
  }

	public void Show(){
		mVisible=true;
	}
	
	public void Hide(){
		mVisible=false;
	}

	public void AddImg(string pName, Texture2D pTexture, Vector2 pScale, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    // Image size is relative to the bar height: a scale of (1, 0.5) on a 60-pixel bar gives a 60
    // by 30 image.
    float lHeight= mHeight * pScale.y;
    float lWidth = mHeight * pScale.x;

    RxMenuBarButtonTab lMenuBarButtonTab = 
		  new RxMenuBarButtonTab(this, pName, new Rect(0, 0.5f * (mHeight - lHeight), lWidth, lHeight));

    mList.Add(lMenuBarButtonTab);

    // Recalc runs after the item is in the list, so the constructor rectangle is replaced by an
    // equal slice of the bar, and Init supplies the drawn image size.
    Recalc();
    lMenuBarButtonTab.Init(this, string.Empty, pTexture, pTexture, lWidth, lHeight, pHCCB);
  }

	public void AddImg(string pName, string pTextureStr, Vector2 pScale) {
    AddImg(pName, pTextureStr, pScale, null);
	}

	public void AddImg(string pName, string pTextureStr, Vector2 pScale, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    AddImg(pName, RxAssetManager.GetTexture(pTextureStr, ".png") as Texture2D, pScale, pHCCB);
	}

	public void AddButtonTab(string pName, string pTextStr, Vector2 pScale, string pTextureStr, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    float lWidth = pScale.x * mButtonHeight;
    float lHeight = pScale.y * mButtonHeight;

    RxMenuBarButtonTab lMenuBarButtonTab = new RxMenuBarButtonTab(this, pName, new Rect(0, 0, lWidth, lHeight));
    mList.Add(lMenuBarButtonTab);

    // The pressed image is the same name with an "_active" suffix; each texture is looked up in
    // Resources first and, if missing, fetched as a .png through RxAssetManager.
    String lActivePng = pTextureStr + "_active";

		Texture2D lActiveTexture = Resources.Load(pTextureStr) as Texture2D;
		Texture2D lPressedTexture = Resources.Load(lActivePng) as Texture2D;
    if (lActiveTexture == null) {
      Debug.Log("No resource file: " + pTextureStr);
    }

    if (lPressedTexture == null) {
      Debug.Log("No resource file: " + lActivePng);
    }

    Recalc();
    lMenuBarButtonTab.Init(this, pTextStr, 
			lActiveTexture != null ? lActiveTexture : RxAssetManager.GetTexture(pTextureStr, ".png"),
			lPressedTexture != null ? lPressedTexture : RxAssetManager.GetTexture(lActivePng, ".png"),
			mButtonHeight, mButtonHeight, pHCCB);
  }

  public void AddButtonTab(string pName, string pTextStr, string pTextureStr, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    AddButtonTab(pName, pTextStr, Vector2.one, pTextureStr, pHCCB);
  }

	public RxMenuBarButtonTab2 AddButtonTabV2(string pName, string pTextStr, 
    Rect pRect, Texture2D pTexture, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    RxMenuBarButtonTab2 lMenuBarButtonTab = 
		  new RxMenuBarButtonTab2(this, pName);

    mList.Add(lMenuBarButtonTab);

    Recalc();
    // Only pRect's width and height are used, and the same texture serves as normal and active
    // image.
    lMenuBarButtonTab.Init(this, pTextStr, pTexture, pTexture, 
      pRect.width, pRect.height, pHCCB);

		return lMenuBarButtonTab;
	}
	
  public void AddButtonTabV2(string pName, string pTextStr, RxGUICtrlButton.HandleClickCallBack pHCCB) {
    AddButtonTabV2(pName, pTextStr, new Rect(0.0f, 0.0f, 0.0f, 0.0f), null, pHCCB);
	}

  public void SetTextButtonTabV2(string pName, string pTextStr) {
    foreach (RxMenuBarItem lItem in mList) {
      RxMenuBarButtonTab2 lTab2 = lItem as RxMenuBarButtonTab2;
      // Names compare case-insensitively, and only the first matching tab changes.
      if ((lTab2 != null) && (String.Compare(pName, lTab2.Name, true) == 0)) {
        lTab2.mTitleStr = pTextStr;
        break;
      }
    }
  }
  
	public void Recalc() {
		float lHeight = mRect.height;
		// Every item gets the bar width divided by the item count and the full bar height; a
		// 960-wide bar with three items gives slices at x 0, 320 and 640. An empty list yields 0
		// and the loop does not run.
		float lDw = mList.Count <= 0 ? 0 : mRect.width/mList.Count;
		float lX = 0;
		foreach (RxMenuBarItem lItem in mList) {
			lItem.SetRect(new Rect(lX, 0, lDw, lHeight));
			lX += lDw;
		}
	}
	
	public void RemoveButtonTab(string pName) {
    foreach (RxMenuBarItem lItem in mList) {
      if (String.Compare(lItem.Name, pName, true) == 0) {
        // The break leaves the foreach right after the removal, so the enumerator never moves on
        // over the changed list; only the first case-insensitive match goes.
        mList.Remove(lItem);
        break;
      }
    }

		Resources.UnloadUnusedAssets();
	}
	
	public void SetActive(RxMenuBarItem pActiveItem) {
    RxMenuBarButtonTab2 lActiveTab = pActiveItem as RxMenuBarButtonTab2;
    // Items that are not RxMenuBarButtonTab2, and the tab already active, change nothing;
    // otherwise all tabs are cleared before the new one is marked.
    if (lActiveTab != null && mActiveTab != lActiveTab) {
      foreach (RxMenuBarItem lItem in mList) {
        RxMenuBarButtonTab2 lTab = lItem as RxMenuBarButtonTab2;
        if (lTab != null) {
          lTab.mActive = false;
        }
      }

      mActiveTab = lActiveTab;
      mActiveTab.mActive = true;
    }
	}

  public void SetActive(string pName) {
    foreach (RxMenuBarItem lItem in mList) {
      RxMenuBarButtonTab2 lTab = lItem as RxMenuBarButtonTab2;
      if (lTab != null) {
        // Each tab's flag comes from the name match, so a name with no match clears every flag
        // while mActiveTab keeps its previous value.
        lTab.mActive = (String.Compare(lTab.Name, pName, true) == 0);
        if (lTab.mActive && lTab != mActiveTab) {
          mActiveTab = lTab;
        }
      }
    }
  }

	public void SetActiveIndex(int pIndex) {
		// An out-of-range index falls back to the first item; the next check then only stops the
		// empty-list case.
		if(pIndex<0 || pIndex>=mList.Count){
			pIndex=0;
		}

    if (pIndex >= mList.Count) {
      return;
    }

		SetActive(mList[pIndex]);
	}
	
	public bool GetButtonPressed() {
		// Reading resets the flag: the first call after a press returns true, and later calls
		// return false until the next press.
		if (mButtonPressed) {
			mButtonPressed = false;
			return true;
		} else
			return false;
	}

  public void OnGUI() {
		if (!mVisible) {
      return;
    }
    float lY = 0, lX = 0;
    float lDw = 10;
    float lDx = 10;

    mWidth = FendaRoGUI.screen.width;
    if (mAnchor==TextAnchor.LowerCenter||mAnchor==TextAnchor.LowerLeft||mAnchor==TextAnchor.LowerRight) {
			lY = FendaRoGUI.screen.height - mHeight;
		}

    // Item rectangles below are relative to this group, whose origin is the bar's top-left corner.
    GUI.BeginGroup(new Rect(lX, lY, mWidth, mHeight));

		if(mStyle==null) {
			mStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuBarTitle);
		}

		GUI.Label(new Rect(0, 0, mWidth, mHeight), string.Empty, mStyle);
    if (mBackButtonFlag) {
      // FendaRoGUI.enabled is checked first, so a disabled GUI skips the button call and cannot
      // report a press.
      bool lBackPressed = FendaRoGUI.enabled && GUI.Button(mBackButtonRect, string.Empty, mBackButtonStyle);

      // back button text
      GUIStyle lBackButtonTextStyle = new GUIStyle(mBackButtonStyle);
      // A copy of the button style without its background draws the label, so only text appears
      // over the button.
      lBackButtonTextStyle.normal.background=null;
      RxWindow.DrawShadedString(lBackButtonTextStyle.normal.textColor, 
        mBackButtonRect, mBackButtonStr, null, lBackButtonTextStyle);

      if (lBackPressed) {
        if (mBackButtonCB != null) {
          mBackButtonCB(null);
        }
        mButtonPressed = true;
      }
    }

    if (mList.Count > 0) {
			// Here each item keeps the size Recalc gave it and the row is placed by the anchor: a
			// 1000-wide bar with a 600-wide row starts at x 200 when centred and at 400 when
			// right-aligned.
			if (mMaxItemWidth < 0.0f) {
        lDx = 0;
        //compute total item width
        foreach (RxMenuBarItem lItem in mList) {
          lDx += lItem.Size.width + mDx;
        }

        lX = mDx;
        lY = mDy;
        if (mAnchor == TextAnchor.UpperCenter || mAnchor == TextAnchor.LowerCenter) {
          lX = (mWidth - lDx) / 2.0f;
        } else if (mAnchor == TextAnchor.UpperRight || mAnchor == TextAnchor.LowerRight) {
          lX = mWidth - lDx;
        }

        foreach (RxMenuBarItem lItem in mList) {
          lItem.OnGUI(new Rect(lX, lY, lItem.Size.width, lItem.Size.height));
          lX += lItem.Size.width + mDx;
        }
      } else {
        //always draw items along bar mMaxItemWidth
				lDx = mMaxItemWidth;
				// The fixed total is shared evenly, so 600 over three items gives 200 each, and
				// every item gets the full bar height.
				lDw = lDx/mList.Count;

        lX = mDx;
        lY = mDy;
        if (mAnchor == TextAnchor.UpperCenter || mAnchor == TextAnchor.LowerCenter) {
          lX = (mWidth - lDx) / 2.0f;
        } else if (mAnchor == TextAnchor.UpperRight || mAnchor == TextAnchor.LowerRight) {
          lX = mWidth - lDx;
        }

        foreach (RxMenuBarItem lItem in mList) {
          lItem.OnGUI(new Rect(lX, lY, lDw, mHeight));
          lX += lDw + mDx;
        }
      }
		}
    GUI.EndGroup();
	}
	#endregion

	#region Protected Functions
	#endregion	
	
	#region Private Functions
  #endregion
}
