/*
 * Draws wizard menu cards for training moves and training-schedule slots with Unity's
 * immediate-mode GUI, and converts between translated display strings and category, opponent and
 * player-count values. The layout sizes are properties that are recomputed on every read from the
 * platform layout and the current FendaRoGUI screen width, so they follow resolution changes. The
 * drawing methods call GUI.Button and GUI.Box, so they must run inside an OnGUI pass.
 * GUIButtonTrainingSchema hands its two exercise slots to GUIButtonTraining. GUIButtonMoveInfo and
 * GUIButtonTraining share one locked-item overlay: a darkened box, a lock icon at the right and a
 * buy or download caption. The IPHONE and IPHONE3 layouts draw only a title plus that overlay,
 * while other layouts add a detail panel under the title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers only: the instance constructor does nothing and no member keeps state between
/// calls.
/// </summary>
internal class RxMenuWizardUtils
{
	public RxMenuWizardUtils()
	{
	}

	/// <summary>
	/// Fixed pixel sizes per layout: 72 for IPHONE, 36 for IPHONE3 and 64 for every other layout.
	/// WIZARD_NEXT_PAGE_WIDTH is derived from this value.
	/// </summary>
	public static float WIZARD_HEADER_SIZE
	{
		get
        {
            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE: return 72f;
                case TRxAppLayout.IPHONE3: return 36f;
                default: return 64f;
            }
        }
	}

	/// <summary>
	/// Spacing scales with screen width. On a 1000 px wide screen this gives 5 px on both phone
	/// layouts and 7 px on any other layout.
	/// </summary>
	public static float WIZARD_STD_SPACING
	{
		get
		{
            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE: return 0.005f * FendaRoGUI.screen.width;
                case TRxAppLayout.IPHONE3: return 0.005f * FendaRoGUI.screen.width;
                default: return 0.007f * FendaRoGUI.screen.width;
            }
		}
	}

	/// <summary>
	/// Derived from WIZARD_HEADER_SIZE, so it changes with the layout. For example, a header of 64
	/// gives 38.4 and a header of 36 gives 21.6.
	/// </summary>
	public static float WIZARD_NEXT_PAGE_WIDTH
	{
		get
		{
			return WIZARD_HEADER_SIZE * 0.6f;
		}
	}

	/// <summary>
	/// 5% of screen width, so a 1280 px screen gives 64. The value depends only on width, not on
	/// the layout.
	/// </summary>
	public static float WIZARD_TITLE_HEIGHT
	{
		get
		{
			return FendaRoGUI.screen.width * 0.05f;
		}
	}

	/// <summary>
	/// Same formula as WIZARD_TITLE_HEIGHT but kept as its own property. WIZARD_TAB_WIDTH reads it.
	/// </summary>
	public static float WIZARD_TAB_HEIGHT
	{
		get
		{
			return FendaRoGUI.screen.width * 0.05f;
		}
	}

	/// <summary>
	/// Tabs are wider relative to their height on phones. With a 1280 px screen the tab height is
	/// 64, so the width is 128 on IPHONE and IPHONE3 and 96 on other layouts.
	/// </summary>
	public static float WIZARD_TAB_WIDTH
	{
		get
		{
            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE: return WIZARD_TAB_HEIGHT * 2f;
                case TRxAppLayout.IPHONE3: return WIZARD_TAB_HEIGHT * 2f;
                default: return WIZARD_TAB_HEIGHT * 1.5f;
            }
		}
	}

	//#########################################################################
	// Training
	//#########################################################################

	public static bool GUIButtonMoveInfo(Rect pRect, RxMoveInfo pInfo, GUIStyle pStyle)
	{
		// Returns true only when the button was clicked while FendaRoGUI is enabled. A null pInfo
		// still draws an empty button so the layout keeps its slot, but always returns false.
		bool brc = false;
		// Drawing the button with no content keeps the empty slot visible. Its click result is
		// discarded, so brc stays false.
		if (pInfo == null)
		{
			GUI.Button(pRect, string.Empty, pStyle);
		}
		else
		{
			// The && short-circuits: when FendaRoGUI is disabled, GUI.Button is never called, so
			// no button is drawn and no click is registered. The label drawn next still shows the
			// card's frame.
			brc = (FendaRoGUI.enabled && GUI.Button(pRect, string.Empty, pStyle));
			FendaRoGUI.Label(pRect, string.Empty, pStyle);

			// The label style is a copy, so clearing its background and changing its alignment do
			// not alter the caller's pStyle.
			GUIStyle lLabelStyle = new GUIStyle(pStyle);
			lLabelStyle.normal.background = null;
			lLabelStyle.alignment = TextAnchor.UpperLeft;
			// The content area is pRect shrunk by the style padding. For example, a 200×100 rect
			// with padding 10 left, 10 right, 8 top and 8 bottom becomes a 180×84 rect offset by
			// (10, 8).
			Rect lOrgRect = new Rect(pRect.xMin + lLabelStyle.padding.left, pRect.yMin + lLabelStyle.padding.top, pRect.width - (lLabelStyle.padding.left + lLabelStyle.padding.right), pRect.height - (lLabelStyle.padding.top + lLabelStyle.padding.bottom));
			RxWindow.DrawShadedString(pStyle.normal.textColor, lOrgRect, pInfo.Name
				, null, lLabelStyle);

            lLabelStyle.fixedWidth = lOrgRect.width;

            // Phone layouts show only the name, plus the lock overlay when it applies, and return
            // at once. Other layouts fall through to the detail panel drawn below the name.
            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE:
                case TRxAppLayout.IPHONE3:
                    {
                        // An item counts as locked only if its own Locked flag is set and the
                        // database also reports it locked. A null database means no overlay is
                        // drawn.
                        if (pInfo.Locked && RxApplication.mThis.mDatabase != null && RxApplication.mThis.mDatabase.Islocked(pInfo))
                        {
                            Color lFG = GUI.color;
                            // Tints the whole card dark and translucent. GUI.color is restored
                            // right away so that later icons and text are not tinted.
                            GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.6f);
                            GUI.Box(pRect, string.Empty, pStyle);
                            GUI.color = lFG;

                            float lH = pRect.height;
                            // The lock icon is a square as tall as the card, flush with its right
                            // edge. For a 300×60 card it sits at xMin+240 and measures 60×60.
                            Rect lIconRect = new Rect(pRect.xMin + (pRect.width - lH), pRect.yMin, lH, lH);
                            GUI.DrawTexture(lIconRect, RxAssetManager.GetTexture("locked", ".png"));
                            
                            // The caption area leaves room for the icon: a 300×60 card gives
                            // 234×54. Lower-right alignment puts the text just left of the icon.
                            lIconRect = new Rect(pRect.xMin, lIconRect.yMin, pRect.width -  lH * 1.1f, lH * 0.9f);
                            lLabelStyle = new GUIStyle(pStyle);
                            lLabelStyle.normal.background = null;
                            lLabelStyle.alignment = TextAnchor.LowerRight;
							// Picks the caption in this order. While downloading, it shows the
							// download text and the waiting text on a second line. If a download
							// was only requested, it shows the download text. Otherwise it shows
							// the buy text.
							string lLockStr = (!pInfo.mDownloading) ? ((!pInfo.mDownloadRequest) ? RxTranslations.Get("rxstore_buy") 
							                           : RxTranslations.Get("rxstore_download")) : RxTranslations.Get("rxstore_download") + "\n" + RxTranslations.Get("rxstore_waiting") ;
							RxWindow.DrawBoldString(pStyle.normal.textColor, lIconRect, lLockStr, null, lLabelStyle);
                        }
                        return brc;
                    }
                default:
                    {
            // Rect
            float lHeight = lLabelStyle.CalcHeight(new GUIContent(pInfo.Name), lOrgRect.width);
            // The detail panel starts below the measured height of the name. For example, an 84 px
            // content area with a 20 px name leaves a 64 px panel starting 20 px lower.
            Rect lZidRect = new Rect(lOrgRect.xMin, lOrgRect.yMin + lHeight, lOrgRect.width, lOrgRect.height - (lHeight));

            GUIStyle lZidStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);

            float lSpacing = 2f;

            // Same lock test as the phone branch. When it passes, the detail panel is replaced by
            // the overlay.
            if (pInfo.Locked && RxApplication.mThis.mDatabase != null && RxApplication.mThis.mDatabase.Islocked(pInfo))
            {
                if (string.Compare(pInfo.SubType, "MOVE", true) == 0)
                {
                }
                else if (string.Compare(pInfo.SubType, "OEFENVORM", true) == 0)
                {
                    lZidStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);
                }
				Color lFG = GUI.color;
				GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.6f);
				GUI.Box(pRect, string.Empty, pStyle);
				GUI.color = lFG;
                
                // lHeight is reused as the full card height, so the icon and caption are sized
                // from the card and not from the name line.
                lHeight = pRect.height;

                Rect lIconRect = new Rect(pRect.xMin + (pRect.width - lHeight), pRect.yMin, lHeight, lHeight);
                GUI.DrawTexture(lIconRect, RxAssetManager.GetTexture("locked", ".png"));
                
                lIconRect = new Rect(pRect.xMin, lIconRect.yMin, pRect.width -  lHeight * 1.1f, lHeight * 0.9f);
                lLabelStyle = new GUIStyle(pStyle);
                lLabelStyle.normal.background = null;
                lLabelStyle.alignment = TextAnchor.LowerRight;
				string lLockStr = (!pInfo.mDownloading) ? ((!pInfo.mDownloadRequest) ? RxTranslations.Get("rxstore_buy") 
				                    : RxTranslations.Get("rxstore_download")) : RxTranslations.Get("rxstore_download") + "\n" + RxTranslations.Get("rxstore_waiting") ;
				RxWindow.DrawBoldString(pStyle.normal.textColor, lIconRect, lLockStr , null, lLabelStyle);
            
            }
            else
            {
                // Cards with the "MOVE" subtype get two boxes side by side: the level on the left
                // and the variation icons on the right.
                if (string.Compare(pInfo.SubType, "MOVE", true) == 0)
                {
                    float lBoxSpacing = 4f;
                    // Each box takes half the panel minus 4 px. A 180 px panel gives two 86 px
                    // boxes, one at the left edge and one at the right edge, with an 8 px gap
                    // between them.
                    float lInfoLeft = lZidRect.width * 0.5f - lBoxSpacing;
                    Rect lLeftInfoRect = new Rect(lZidRect.xMin, lZidRect.yMin, lInfoLeft, lZidRect.height);
                    Rect lRightInfoRect = new Rect(lZidRect.xMax - lInfoLeft, lZidRect.yMin, lInfoLeft, lZidRect.height);
                    GUI.Box(lLeftInfoRect, string.Empty, lZidStyle);
                    GUI.Box(lRightInfoRect, string.Empty, lZidStyle);
                    {
                        // Both boxes are shrunk by horizontal padding and by total vertical
                        // padding, but their top edge is not moved down.
                        lLeftInfoRect = new Rect(lLeftInfoRect.xMin + lZidStyle.padding.left, lLeftInfoRect.yMin, lLeftInfoRect.width - (lZidStyle.padding.left + lZidStyle.padding.right), lLeftInfoRect.height - (lZidStyle.padding.top + lZidStyle.padding.bottom));
                        lRightInfoRect = new Rect(lRightInfoRect.xMin + lZidStyle.padding.left, lRightInfoRect.yMin, lRightInfoRect.width - (lZidStyle.padding.left + lZidStyle.padding.right), lRightInfoRect.height - (lZidStyle.padding.top + lZidStyle.padding.bottom));

                        // set the correct Styling
                        lLabelStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
                        // Both labels use the same rect: the level value is right-aligned and the
                        // caption is left-aligned in the active text colour, so they share one row
                        // at opposite ends.
                        lLabelStyle.alignment = TextAnchor.UpperRight;
                        FendaRoGUI.Label(lLeftInfoRect
                            , pInfo.Level.ToString()
                            , lLabelStyle);
                        lLabelStyle.normal.textColor = lLabelStyle.active.textColor;
                        lLabelStyle.alignment = TextAnchor.UpperLeft;
                        FendaRoGUI.Label(lLeftInfoRect
                            , RxTranslations.Get("menu_training_level") + @": "
                            , lLabelStyle);

						// Variation icons are squares at 60% of the right box height, starting in
						// its bottom-right corner.
						Vector2 lRightMoveSize = new Vector2(lRightInfoRect.height * 0.6f, lRightInfoRect.height * 0.6f);
						Vector2 lRightMovePos = new Vector2(lRightInfoRect.xMax - lRightMoveSize.x, lRightInfoRect.yMax - lRightMoveSize.y);
						lLabelStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelS);
						lLabelStyle.alignment = TextAnchor.UpperLeft;
						FendaRoGUI.Label(lRightInfoRect
							, RxTranslations.Get("menu_variations") + @": "
							, lLabelStyle);

						// Each non-zero id draws one icon, then moves the next position left by
						// the icon size plus 2 px. With a 50 px box, the icons are 30 px and each
						// one sits 32 px left of the one before. The right-flank icon comes first,
						// at the right edge.
						if (pInfo.mRightFlankMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_rf", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mRightMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_r", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mFrontMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_f", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mLeftMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_l", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mLeftFlankMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_lf", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mOpponentMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_opp", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mFriendlyMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_frnd", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
						if (pInfo.mParentMoveId > 0)
						{
							GUI.DrawTexture(new Rect(lRightMovePos.x, lRightMovePos.y, lRightMoveSize.x, lRightMoveSize.y), RxAssetManager.GetTexture("lm_prim", "png"), ScaleMode.ScaleToFit);
							lRightMovePos.x = lRightMovePos.x - (lRightMoveSize.x + lSpacing);
						}
                    }
                }
                else if (string.Compare(pInfo.SubType, "OEFENVORM", true) == 0)
                {
                    // The "OEFENVORM" subtype gets one box across the full panel width, because
                    // lInfoLeft is 0 and lInfoRight therefore equals the panel width.
                    lZidStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);
                    float lInfoLeft, lInfoRight;
                    lInfoLeft = 0;
                    lInfoRight = lZidRect.width - (2 * lInfoLeft);
                    Rect lInfoRect;
                    lInfoRect = new Rect(lZidRect.xMin + lInfoLeft, lZidRect.yMin, lInfoRight, lZidRect.height);
                    GUI.Box(lInfoRect, string.Empty, lZidStyle);

                    lInfoRect = new Rect(lInfoRect.xMin + lZidStyle.padding.left, lInfoRect.yMin + lZidStyle.padding.top, lInfoRect.width - (lZidStyle.padding.left + lZidStyle.padding.right), lInfoRect.height - (lZidStyle.padding.top + lZidStyle.padding.bottom));

                    lLabelStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
                    lLabelStyle.alignment = TextAnchor.UpperRight;
                    // The values are three right-aligned lines, and the captions drawn next are
                    // three left-aligned lines, so each value lines up with its caption row.
                    string lHasOpponent = (!pInfo.HasOpponent) ? RxTranslations.Get("menu_no_opp") : RxTranslations.Get("menu_with_opp");
                    FendaRoGUI.Label(lInfoRect
                        , pInfo.CategoryTypeStr + "\n" + lHasOpponent + "\n" + pInfo.PlayerCount.ToString()
                        , lLabelStyle);
                    lLabelStyle.normal.textColor = lLabelStyle.active.textColor;
                    lLabelStyle.alignment = TextAnchor.UpperLeft;
                    FendaRoGUI.Label(lInfoRect
                        , RxTranslations.Get("menu_category") + ":\n" + RxTranslations.Get("menu_variations") + ":\n" + RxTranslations.Get("menu_no_of_players") + ":\n"
                        , lLabelStyle);
                }
            }
                    // Ends the non-phone case. The click result collected earlier is returned
                    // below.
                    break;
                    }
            }
		}

		return brc;
	}

	/// <summary>
	/// Draws one training-schedule slot chosen by pType. The two exercise slots are clickable cards
	/// drawn by GUIButtonTraining, and their click result is returned. The warming-up and play-form
	/// slots are header panels that always return false.
	/// </summary>
	public static bool GUIButtonTrainingSchema(Rect pRect, TTrainingSchedule pType, RxTraining pInfo, GUIStyle pStyle)
	{
		// With no training, an empty button fills the slot. Its result is ignored, so the method
		// returns false.
		if (pInfo == null)
		{
			GUI.Button(pRect, string.Empty, pStyle);
		}
		else
		{
			Color lFG = GUI.color;
            GUIStyle lLabelTxtStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
            // Body text uses the bold variant of the label font.
            lLabelTxtStyle.font = RxAssetManager.mThis.GetAppFontBold(lLabelTxtStyle.font);

			GUIStyle lBoxTxtStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.box);
			
			// pStyle is replaced by a copy, so the alignment and background changes below stay
			// local to this call.
			pStyle = new GUIStyle(pStyle);
			pStyle.alignment = TextAnchor.UpperLeft;

			Color lHeaderColor = new Color(1f, 1f, 1f, 1f);

			switch(pType)
			{
				case TTrainingSchedule.WARMING_UP:
					{
						GUI.color = lHeaderColor;
						// The slot is drawn with the style's focused-state background as its
						// normal one, under a white GUI.color that is restored right after.
						pStyle.normal.background = pStyle.focused.background;
						FendaRoGUI.Label(pRect, string.Empty, pStyle);
						GUI.color = lFG;

						// pRect is a struct parameter, so shrinking it by the padding affects only
						// this call and not the caller's rect.
						pRect.xMin += pStyle.padding.left;
						pRect.yMin += pStyle.padding.top;
						pRect.width -= (pStyle.padding.left + pStyle.padding.right);
						pRect.height -= (pStyle.padding.top + pStyle.padding.bottom);
						string lHeadingStr = RxTranslations.Get("txt", "heading_warmingup");
						pStyle.alignment = TextAnchor.UpperLeft;
						pStyle.normal.background = null;
						RxWindow.DrawShadedString(pStyle.normal.textColor, pRect, lHeadingStr, null, pStyle);

                        // Phone layouts stop after the heading and return false. Other layouts add
                        // a box with the warming-up text under the heading.
                        switch (RxApplication.DeterminePlatformLayOut())
                        {
                            case TRxAppLayout.IPHONE:
                            case TRxAppLayout.IPHONE3: return false;
                            default:
                                {
                                    // The body box starts below the measured heading height. It is
                                    // then shrunk by the box style's padding before the text is
                                    // drawn.
                                    float lHeight = pStyle.CalcHeight(new GUIContent(lHeadingStr), pRect.width);
                                    Rect lZidRect = new Rect(pRect.xMin, pRect.yMin + lHeight, pRect.width, pRect.height - (lHeight));
                                    FendaRoGUI.Label(lZidRect, string.Empty, lBoxTxtStyle);

                                    lZidRect = new Rect(lZidRect.xMin + lBoxTxtStyle.padding.left, lZidRect.yMin + lBoxTxtStyle.padding.top, lZidRect.width - (lBoxTxtStyle.padding.left + lBoxTxtStyle.padding.right), lZidRect.height - (lBoxTxtStyle.padding.top + lBoxTxtStyle.padding.bottom));
                                    RxWindow.DrawShadedString(lLabelTxtStyle.normal.textColor, lZidRect, RxTranslations.Get("txt", "warmingup_text"), null, lLabelTxtStyle);
                                    // This break leaves only the inner layout switch. The outer
                                    // case ends at the next break.
                                    break;
                                }
                        }
						break;
					}
				case TTrainingSchedule.EXERCISE_1:
					{
						// Exercise slots delegate to GUIButtonTraining with their heading and the
						// training's exercise move. Its click result is returned directly.
						bool lreturn = GUIButtonTraining(pRect, RxTranslations.Get("txt", "heading_excercise1"), pInfo.Exercise1Move, pStyle);
						return lreturn;
					}
				case TTrainingSchedule.EXERCISE_2:
					{
						bool lreturn = GUIButtonTraining(pRect, RxTranslations.Get("txt", "heading_excercise2"), pInfo.Exercise2Move, pStyle);
						return lreturn;
					}
				case TTrainingSchedule.PLAYFORM_1:
					{
						// Same drawing steps as the warming-up slot, but the body text comes from
						// pInfo.PlayForm1Str instead of a translation.
						GUI.color = lHeaderColor;
						pStyle.normal.background = pStyle.focused.background;
						FendaRoGUI.Label(pRect, string.Empty, pStyle);
						GUI.color = lFG;

						pRect.xMin += pStyle.padding.left;
						pRect.yMin += pStyle.padding.top;
						pRect.width -= (pStyle.padding.left + pStyle.padding.right);
						pRect.height -= (pStyle.padding.top + pStyle.padding.bottom);
						string lHeadingStr = RxTranslations.Get("txt", "heading_match1");
						pStyle.alignment = TextAnchor.UpperLeft;
						pStyle.normal.background = null;
						RxWindow.DrawShadedString(pStyle.normal.textColor, pRect, lHeadingStr, null, pStyle);

                        switch (RxApplication.DeterminePlatformLayOut())
                        {
                            case TRxAppLayout.IPHONE:
                            case TRxAppLayout.IPHONE3: return false;
                            default:
                                {
                                    float lHeight = pStyle.CalcHeight(new GUIContent(lHeadingStr), pRect.width);
                                    Rect lZidRect = new Rect(pRect.xMin, pRect.yMin + lHeight, pRect.width, pRect.height - (lHeight));
                                    FendaRoGUI.Label(lZidRect, string.Empty, lBoxTxtStyle);

                                    lZidRect = new Rect(lZidRect.xMin + lBoxTxtStyle.padding.left, lZidRect.yMin + lBoxTxtStyle.padding.top, lZidRect.width - (lBoxTxtStyle.padding.left + lBoxTxtStyle.padding.right), lZidRect.height - (lBoxTxtStyle.padding.top + lBoxTxtStyle.padding.bottom));
                                    RxWindow.DrawShadedString(lLabelTxtStyle.normal.textColor, lZidRect, pInfo.PlayForm1Str, null, lLabelTxtStyle);
                                    break;
                                }
                        }
						break;
					}
				case TTrainingSchedule.PLAYFORM_2:
					{
						// Same drawing steps as the first play-form slot, with its own heading and
						// pInfo.PlayForm2Str as the body text.
						GUI.color = lHeaderColor;
						pStyle.normal.background = pStyle.focused.background;
						FendaRoGUI.Label(pRect, string.Empty, pStyle);
						GUI.color = lFG;
						
						pRect.xMin += pStyle.padding.left;
						pRect.yMin += pStyle.padding.top;
						pRect.width -= (pStyle.padding.left + pStyle.padding.right);
						pRect.height -= (pStyle.padding.top + pStyle.padding.bottom);

						pStyle.alignment = TextAnchor.UpperLeft;
						pStyle.normal.background = null;
						string lHeadingStr = RxTranslations.Get("txt", "heading_match2");
						RxWindow.DrawShadedString(pStyle.normal.textColor, pRect, lHeadingStr, null, pStyle);

                        switch (RxApplication.DeterminePlatformLayOut())
                        {
                            case TRxAppLayout.IPHONE:
                            case TRxAppLayout.IPHONE3: return false;
                            default:
                                {
                                    float lHeight = pStyle.CalcHeight(new GUIContent(lHeadingStr), pRect.width);
                                    Rect lZidRect = new Rect(pRect.xMin, pRect.yMin + lHeight, pRect.width, pRect.height - (lHeight));
                                    FendaRoGUI.Label(lZidRect, string.Empty, lBoxTxtStyle);

                                    lZidRect = new Rect(lZidRect.xMin + lBoxTxtStyle.padding.left, lZidRect.yMin + lBoxTxtStyle.padding.top, lZidRect.width - (lBoxTxtStyle.padding.left + lBoxTxtStyle.padding.right), lZidRect.height - (lBoxTxtStyle.padding.top + lBoxTxtStyle.padding.bottom));
                                    RxWindow.DrawShadedString(lLabelTxtStyle.normal.textColor, lZidRect, pInfo.PlayForm2Str, null, lLabelTxtStyle);
                                    break;
                                }
                        }
						break;
					}
			}
			// Leaves GUI.color as it was on entry for whatever is drawn next.
			GUI.color = lFG;
		}

		// Reached by every non-exercise slot on non-phone layouts and by a null training, so they
		// are never reported as clicked.
		return false;
	}

	/// <summary>
	/// Draws a clickable exercise card: a heading, and either the move details or the lock overlay.
	/// It returns true only for a click while FendaRoGUI is enabled. A null pInfo draws an empty
	/// button and returns false.
	/// </summary>
	public static bool GUIButtonTraining(Rect pRect, string pHdrTxt, RxMoveInfo pInfo, GUIStyle pStyle)
	{
		bool brc = false;
		if (pInfo == null)
		{
			GUI.Button(pRect, string.Empty, pStyle);
		}
		else
		{
            GUIStyle lLabelTxtStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
            lLabelTxtStyle.font = RxAssetManager.mThis.GetAppFontBold(lLabelTxtStyle.font);

			GUIStyle lBoxTxtStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.box);
			
			// The header style is a copy of pStyle, used both for the button and for the title
			// text.
			GUIStyle lHeaderStyle = new GUIStyle(pStyle);
			lHeaderStyle.alignment = TextAnchor.UpperLeft;
			// When FendaRoGUI is disabled, GUI.Button is skipped by the short-circuit, so no click
			// can be reported.
			brc = (FendaRoGUI.enabled && GUI.Button(pRect, string.Empty, lHeaderStyle));
			
			// The title area is pRect shrunk by the header style's padding on all four sides.
			Rect lHTitleRect = new Rect(pRect.xMin + lHeaderStyle.padding.left, pRect.yMin + lHeaderStyle.padding.top, pRect.width - (lHeaderStyle.padding.left + lHeaderStyle.padding.right), pRect.height - (lHeaderStyle.padding.top + lHeaderStyle.padding.bottom));
			
			lHeaderStyle.alignment = TextAnchor.UpperLeft;
			lHeaderStyle.normal.background = null;

            switch (RxApplication.DeterminePlatformLayOut())
            {
                case TRxAppLayout.IPHONE:
                case TRxAppLayout.IPHONE3:
                    {
			// Phones put the heading and the move name on one line, joined by " - ", because no
			// detail panel follows.
			RxWindow.DrawShadedString(lHeaderStyle.normal.textColor, lHTitleRect, pHdrTxt + " - " + pInfo.Name, null, lHeaderStyle);

                        // The locked test requires both the item flag and a database confirmation,
                        // just as in GUIButtonMoveInfo.
                        if (pInfo.Locked && RxApplication.mThis.mDatabase != null && RxApplication.mThis.mDatabase.Islocked(pInfo))
                        {
                            Color lFG = GUI.color;
                            GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.6f);
                            GUI.Box(pRect, string.Empty, pStyle);
                            GUI.color = lFG;

                            float lH = pRect.height;
                            Rect lIconRect = new Rect(pRect.xMin + (pRect.width - lH), pRect.yMin, lH, lH);
                            GUI.DrawTexture(lIconRect, RxAssetManager.GetTexture("locked", ".png"));
                            
                            lIconRect = new Rect(pRect.xMin, lIconRect.yMin, pRect.width -  lH * 1.1f, lH * 0.9f);
                            lLabelTxtStyle = new GUIStyle(pStyle);
                            lLabelTxtStyle.normal.background = null;
                            lLabelTxtStyle.alignment = TextAnchor.LowerRight;
							string lLockStr = (!pInfo.mDownloading) ? ((!pInfo.mDownloadRequest) ? RxTranslations.Get("rxstore_buy") 
							                           : RxTranslations.Get("rxstore_download")) : RxTranslations.Get("rxstore_download") + "\n" + RxTranslations.Get("rxstore_waiting") ;
							RxWindow.DrawBoldString(pStyle.normal.textColor, lIconRect, lLockStr , null, lLabelTxtStyle);
                        }
                        return brc;
                    }
                default:
                    {
            // Other layouts show only the heading as the title. The move details go in the panel
            // below it.
            RxWindow.DrawShadedString(lHeaderStyle.normal.textColor, lHTitleRect, pHdrTxt, null, lHeaderStyle);

            // Rect
            float lHeight = lHeaderStyle.CalcHeight(new GUIContent(pHdrTxt), lHTitleRect.width);
            // The panel begins below the measured heading height and uses the rest of the title
            // area.
            Rect lZidRect = new Rect(lHTitleRect.xMin, lHTitleRect.yMin + lHeight, lHTitleRect.width, lHTitleRect.height - lHeight);

            GUIStyle lZidStyle = RxGUITools.GetStyle(RxMenuGUIStyle.box);

			float lSpacing = 0f;
			
			float lInfoLeft = 0f;
			float lInfoRight = lZidRect.width - 2 * lSpacing;
            // lInfoLeft and lSpacing are both 0, so the info box spans the full panel width.
            Rect lInfoRect = new Rect(lZidRect.xMin + lInfoLeft, lZidRect.yMin, lInfoRight, lZidRect.height);
            
            // A locked move replaces the detail box with the shared overlay, sized from the full
            // card height.
            if (pInfo.Locked && RxApplication.mThis.mDatabase != null && RxApplication.mThis.mDatabase.Islocked(pInfo))
            {
				Color lFG = GUI.color;
				GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.6f);
				GUI.Box(pRect, string.Empty, pStyle);
				GUI.color = lFG;
                
                lHeight = pRect.height;

                Rect lIconRect = new Rect(pRect.xMin + (pRect.width - lHeight), pRect.yMin, lHeight, lHeight);
                GUI.DrawTexture(lIconRect, RxAssetManager.GetTexture("locked", ".png"));
                
                lIconRect = new Rect(pRect.xMin, lIconRect.yMin, pRect.width -  lHeight * 1.1f, lHeight * 0.9f);
                // The caption gets its own style copy, so lLabelTxtStyle is left unchanged.
                GUIStyle lLockTextStyle = new GUIStyle(pStyle);
                lLockTextStyle.normal.background = null;
                lLockTextStyle.alignment = TextAnchor.LowerRight;
				string lLockStr = (!pInfo.mDownloading) ? ((!pInfo.mDownloadRequest) ? RxTranslations.Get("rxstore_buy") 
				                    : RxTranslations.Get("rxstore_download")) : RxTranslations.Get("rxstore_download") + "\n" + RxTranslations.Get("rxstore_waiting") ;
				RxWindow.DrawBoldString(pStyle.normal.textColor, lIconRect, lLockStr , null, lLockTextStyle);
            
            }
            else
            {
                // Unlocked moves show category, opponent text and player count as right-aligned
                // values, paired line by line with left-aligned captions.
                GUI.Box(lInfoRect, string.Empty, lZidStyle);
                {
                    lInfoRect = new Rect(lInfoRect.xMin + lZidStyle.padding.left, lInfoRect.yMin + lZidStyle.padding.top, lInfoRect.width - (lZidStyle.padding.left + lZidStyle.padding.right), lInfoRect.height - (lZidStyle.padding.top + lZidStyle.padding.bottom));

                    lLabelTxtStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabel);
                    lLabelTxtStyle.alignment = TextAnchor.UpperRight;
                    string lHasOpponent = (!pInfo.HasOpponent) ? RxTranslations.Get("menu_no_opp") : RxTranslations.Get("menu_with_opp");
                    FendaRoGUI.Label(lInfoRect
                        , pInfo.CategoryTypeStr + "\n" + lHasOpponent + "\n" + pInfo.PlayerCount.ToString()
                        , lLabelTxtStyle);
                    lLabelTxtStyle.normal.textColor = lLabelTxtStyle.active.textColor;
                    lLabelTxtStyle.alignment = TextAnchor.UpperLeft;
                    FendaRoGUI.Label(lInfoRect
                        , RxTranslations.Get("menu_category") + ":\n" + RxTranslations.Get("menu_variations") + ":\n" + RxTranslations.Get("menu_no_of_players") + ":\n"
                        , lLabelTxtStyle);
                }
            }
                    }
                    // Ends the non-phone case. The click result is returned below.
                    break;
            }
		}

		return brc;
	}

	/// <summary>
	/// Fits a rect around some text, pushing an edge out if needs be.
	/// </summary>
	public static Rect FitRectToStyle(Rect pRect, string pText, GUIStyle pStyle)
	{
		// With no style there is nothing to measure, so the rect is returned unchanged.
		if(pStyle == null)
		{
			return pRect;
		}
		// Only the inner width is read below. It is the rect width minus the left and right
		// padding.
		Rect lOrgRect = new Rect(pRect.xMin + pStyle.padding.left, pRect.yMin + pStyle.padding.right, pRect.width - (pStyle.padding.left + pStyle.padding.right), pRect.height - (pStyle.padding.top + pStyle.padding.bottom));
		GUIContent lContent = new GUIContent(pText);
		float lMin;
		float lMax;
		// The max width from CalcMinMaxWidth is the width the text needs without wrapping, and
		// that is what the inner width is compared against.
		pStyle.CalcMinMaxWidth(lContent, out lMin, out lMax);
		if(lMax > lOrgRect.width)
		{
			// Only the width grows, by the shortfall, while position and height stay the same. For
			// example, a 150 px rect with 10 px padding on each side has 130 px inside. Text
			// needing 170 px gives 150 - 130 + 170 = 190 px.
			return new Rect(pRect.xMin, pRect.yMin, pRect.width - lOrgRect.width + lMax, pRect.height);
		}
		else
		{
			return pRect;
		}
	}

	/// <summary>
	/// Fits a style around some text.
	/// </summary>
	public static GUIStyle FitStyleToRect(Rect pRect, string pText, GUIStyle pStyle)
	{
		// A null style is returned as null.
		if(pStyle == null)
		{
			return pStyle;
		}
		// plus a little bit as we want a small buffer
		float lTrim = FendaRoGUI.screen.width * 0.004f; 

		// Works on a copy, so the caller's style keeps its font.
		GUIStyle lStyle = new GUIStyle(pStyle);

		GUIContent lContent = new GUIContent(pText);
		// Steps down through smaller fonts until the wrapped text height fits. The loop ends only
		// when the font type becomes NONE or NORM10, so it relies on GetAppFontSmaller reaching
		// one of them. If that happens before the text fits, the style with that font is returned
		// even though the text does not fit. A NORM10 font on entry returns the copy unchanged.
		while(RxAssetManager.mThis.GetAppFontType(lStyle.font) != TAppFont.NONE &&
		      RxAssetManager.mThis.GetAppFontType(lStyle.font) != TAppFont.NORM10)
		{
			float lHeight = lStyle.CalcHeight(lContent, pRect.width);
			if(lHeight <= pRect.height + lTrim)
			{
				return lStyle;
			}
			lStyle.font = RxAssetManager.mThis.GetAppFontSmaller(lStyle.font);
		}
		return lStyle;
	}

	/// <summary>
	/// Sorts a comma-separated player-count list. Each "1003" token is swapped for the translated
	/// "menu_3and4" text before sorting and swapped back afterwards, so it sorts by its translated
	/// text. pStr must not be null. An empty string gives one empty token and returns "".
	/// </summary>
	public static string SortNrPlayersStr(string pStr)
	{
		string[] lType = pStr.Split(',');
		List<string> lIntList = new List<string>();
		string lTranslationMustReplaceText = RxTranslations.Get("menu_3and4");
		for (int i = 0; i < lType.Length; i++)
		{
			lIntList.Add(lType[i].Replace("1003", lTranslationMustReplaceText));
		}
		// This is a string sort, not a numeric one, so "10" sorts before "2". For example, "4,3,2"
		// becomes "2,3,4".
		lIntList.Sort();
		string lCompleteStr = string.Empty;
		string lSeperator = string.Empty;
		foreach (var lStr in lIntList)
		{
			lCompleteStr = lCompleteStr + lSeperator + lStr.Replace(lTranslationMustReplaceText, "1003"); 
			lSeperator = ",";
		}
		return lCompleteStr;
	}

	/// <summary>
	/// The translation is looked up in the "NAME" group, with the enum member's name as the key.
	/// </summary>
	public static string CategoryToStr(TCategoryCodeType pCat)
	{
		return RxTranslations.Get("NAME", pCat.ToString());
	}

	/// <summary>
	/// Reverse of CategoryToStr. It compares pStr without regard to case against the translated
	/// names of the first eight enum values, in order, and returns the first match or NONE.
	/// </summary>
	public static TCategoryCodeType StrToCategory(string pStr)
	{
		for (int i = 0; i < 8; i++)
		{
			TCategoryCodeType lType = (TCategoryCodeType)i;
			if(string.Compare(pStr, RxTranslations.Get("NAME", lType.ToString()), true) == 0)
			{
				return lType;
			}
		}
		return TCategoryCodeType.NONE;
	}

	/// <summary>
	/// True only when pStr matches the translated "rxstore_yes" text without regard to case. Any
	/// other text means no opponent.
	/// </summary>
	public static bool StrToOpponent(string pStr)
	{
		return (string.Compare(RxTranslations.Get("rxstore_yes"), pStr, true) == 0);
	}

	/// <summary>
	/// Accepts the translated "menu_3and4" text or "1003" for 1003, and "4", "3" or "2" for those
	/// counts. Any other input, such as "5", falls back to 2.
	/// </summary>
	public static int StrToNrPlayers(string pStr)
	{
		if (string.Compare(RxTranslations.Get("menu_3and4"), pStr, true) == 0)
		{
			return 1003;
		}
		if (string.Compare("1003", pStr, true) == 0)
		{
			return 1003;
		}
		if (string.Compare("4", pStr, true) == 0)
		{
			return 4;
		}
		if (string.Compare("3", pStr, true) == 0)
		{
			return 3;
		}
		if (string.Compare("2", pStr, true) == 0)
		{
			return 2;
		}
        return 2;
	}
}
