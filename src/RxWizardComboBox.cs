/*
 * A labelled selector that steps through a comma-separated list of strings with previous and next
 * buttons, drawn each frame through Unity's immediate-mode GUI. Fill splits the list and resets
 * the selection, and Set picks an entry by name. OnGUI draws the name above a body, centres the
 * current entry between the two buttons, wraps the index on a press, and returns the current
 * entry. Fill must come before Set, the Index setter or OnGUI, as they read mList without a null
 * check.
 */
using System;
using UnityEngine;

public class RxWizardComboBox : RxGUIObjectControl
{
	private string[] mList = null;
	private int mIndex = 0;
	private GUIStyle mBodyStyle;
	private GUIStyle mNameStyle;

	private RxGUICtrlButton mGUIBtnPrev = null;
	private RxGUICtrlButton mGUIBtnNext = null;

	public RxWizardComboBox (string pName)
	{
		mName = pName;
		mBodyStyle = RxGUITools.GetStyleCopy (RxMenuGUIStyle.RxMenuButton);
		mBodyStyle.normal.textColor = RxGUITools.GetStyleCopy (RxMenuGUIStyle.RxMenuWizardItem).normal.textColor;
		mBodyStyle.alignment = TextAnchor.MiddleCenter;
		mBodyStyle.font = RxAssetManager.mThis.GetAppFont (TAppFont.BOLD18);
		mNameStyle = RxGUITools.GetStyleCopy (RxMenuGUIStyle.RxLabelXL);
		mNameStyle.alignment = TextAnchor.UpperLeft;
		mNameStyle.font = RxAssetManager.mThis.GetAppFontBold (mNameStyle.font);
	}

	public string Value {
		get { return mList == null || mIndex < 0 || mIndex >= mList.Length ? string.Empty : mList [mIndex]; }
	}
	public int Index {
		get { return mList == null || mIndex < 0 || mIndex >= mList.Length ? -1 : mIndex; }
		// Any out-of-range value falls back to the first entry: with 3 entries, setting 5 gives 0.
		set { mIndex = value < 0 || value >= mList.Length ? 0 : value; }
	}

	public void Fill (string pStr)
	{
		// Split keeps empty pieces, so "a,,b" yields three entries, the middle one empty.
		mList = pStr.Split (new char[]{ ',' });
		mIndex = 0;
	}

	public void Set (string pStr)
	{
		// The match ignores case and the first match wins; if nothing matches, the index stays as
		// it was.
		for (int idx = 0; idx < mList.Length; idx++) {
			if (string.Compare (pStr, mList [idx], true) == 0) {
				mIndex = idx;
				break;
			}
		}
	}

	protected void HandleNOP (RxGUICtrlButton pThis)
	{
	}

	public string OnGUI (Rect pRect)
	{
		// draw name first
		RxWindow.DrawShadedString (mNameStyle.normal.textColor, pRect, mName, mNameStyle);

		// then body
		float ySpacing = mNameStyle.CalcHeight (new GUIContent (mName), pRect.width);
		Rect rcRect = new Rect (pRect.xMin, pRect.yMin + ySpacing, pRect.width, pRect.height - ySpacing);
		FendaRoGUI.Label (rcRect, string.Empty, mBodyStyle);
		GUIStyle textStyle = new GUIStyle (mBodyStyle);
		textStyle.normal.background = null;
		textStyle.wordWrap = true;

		// centered text
		float textAreaWidth = rcRect.width - (mBodyStyle.padding.left + mBodyStyle.padding.right);
		float textAreaHeight = rcRect.height - (mBodyStyle.padding.top + mBodyStyle.padding.bottom);
		rcRect = new Rect (rcRect.xMin + mBodyStyle.padding.left, rcRect.yMin + mBodyStyle.padding.top, textAreaWidth, textAreaHeight);
		// Mobile layouts shrink the button to 90% of the text-area height and make it 80% as wide.
		// For a height of 50 that gives 45 by 36, with a yMargin of 2.5. Other layouts use square
		// buttons at full height, with no margin.
		float btnHeight = 1.0f * textAreaHeight;
		float yMargin = (rcRect.height - btnHeight) * 0.5f;

		float btnWidth;
		switch (RxApplication.DeterminePlatformLayOut ()) {
		case TRxAppLayout.IPHONE:
		case TRxAppLayout.IPHONE3:
		case TRxAppLayout.ANDROID_MOBILE:
			btnHeight *= 0.9f;
			btnWidth = btnHeight * 0.8f;
			yMargin = (rcRect.height - btnHeight) * 0.5f;
			break;
		case TRxAppLayout.IPAD:
		default:
			btnWidth = btnHeight;
			yMargin = (rcRect.height - btnHeight) * 0.5f;
			break;
		}

		Rect prevRect = new Rect (rcRect.xMin, rcRect.yMin + yMargin, btnWidth, btnHeight);
		Rect nextRect = new Rect (rcRect.xMax - btnWidth, rcRect.yMin + yMargin, btnWidth, btnHeight);
		// The entry text fills the gap between the two buttons and is drawn before this frame's
		// press is applied.
		Rect textRect = new Rect (prevRect.xMax, rcRect.yMin, nextRect.xMin - prevRect.xMax, rcRect.height);
		RxWindow.DrawShadedString (textStyle.normal.textColor, textRect, mList [mIndex], textStyle);

		if (mList.Length > 0) {
			// Both buttons are created lazily on the first draw and reused on later frames.
			if (mGUIBtnPrev == null)
				mGUIBtnPrev = new RxGUICtrlButton (0, 0, prevRect, string.Empty, RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuWizardPrevious), RxGUICtrlButton.TButtonAnimation.SHRINK, this.HandleNOP);
			// With a single entry, Draw is never called, so no arrows appear. For previous, adding
			// Length keeps the value positive: with 3 entries, index 0 becomes (3+0-1)%3 = 2.
			if (mList.Length > 1 && mGUIBtnPrev.Draw ())
				mIndex = (mList.Length + mIndex - 1) % mList.Length;

			if (mGUIBtnNext == null)
				mGUIBtnNext = new RxGUICtrlButton (0, 0, nextRect, string.Empty, RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuWizardNext), RxGUICtrlButton.TButtonAnimation.SHRINK, this.HandleNOP);
			// Index 2 of 3 becomes 3 % 3 = 0.
			if (mList.Length > 1 && mGUIBtnNext.Draw ())
				mIndex = (++mIndex) % mList.Length;
			return mList [mIndex];
		}
		return string.Empty;
	}
}
