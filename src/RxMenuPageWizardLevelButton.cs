/*
 * Draws a tile for one move category shown as a level: its Group string as the title, a star icon
 * and the collected/possible star count, over the base locked or unlocked tile. Unlike the
 * category button, the title is shown untranslated, and the second star texture needs all three
 * stars on every move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizardLevelButton : RxMenuPageWizardButton
{
    public RxMoveCategory mCategory;
    private string mName;
    public string description;

    private List<Texture2D> mStarTexture = new List<Texture2D>();

    public RxMenuPageWizardLevelButton(Rect lRect, GUIStyle lStyle, RxMoveCategory pCat, float pRatio)
        : base(lRect, pCat.Name, lStyle)
    {
        mCategory = pCat;
        // The description is looked up by Group, while the shown name is Group itself.
        description = RxTranslations.Get("desc", mCategory.Group);
        mName = mCategory.Group;
        mMobileRatio = pRatio;

        mStarTexture.Add(Resources.Load("star1") as Texture2D);
        mStarTexture.Add(Resources.Load("star2") as Texture2D);
    }

    public List<RxMoveInfo> MoveList
    {
        // Never null: falls back to a new empty list.
        get { return (mCategory == null || mCategory.MoveList == null) ? new List<RxMoveInfo>() : mCategory.MoveList; }
    }

    public override void Update()
    {
    }

    public override bool OnGUI(Rect pRect)
    {
        bool rBtn = base.OnGUI(pRect);

        GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxCategoryLabel);

        lStyle.alignment = TextAnchor.MiddleCenter;

        // Same geometry as the category button: with ratio 0.8 a 256x204.8 tile gets a 244x164.8
        // name label.
        float width = (10 * mMobileRatio);
        float w = pRect.width - (1.5f * width);
        float h = pRect.height - (5.0f * width);
        float x = pRect.xMin;
        float y = pRect.yMin;

        Rect lLabelRect = new Rect(x, y, w, h);
        Color lColor = GUI.color;

        // Lock overlay
        if (locked)
        {
            GUI.color = new Color(lColor.r, lColor.g, lColor.b, lColor.a * 0.5f);
        }
        // Category name
        GUI.Label(lLabelRect, mName, lStyle);

        // Star texture
        w = 0.8f*mStarTexture[0].width * FendaRoGUI.screenScale.x;
        h = 0.8f * mStarTexture[0].height * FendaRoGUI.screenScale.y;
        x = pRect.xMin + 1.0f * w;
        y = pRect.yMin + 182.0f * mMobileRatio;

        lLabelRect = new Rect(x, y, w, h);
        // Second star texture only when every move has all three stars.
        int lNdx = (mCategory.starCount == mCategory.Count*3) ? 1 : 0;

        GUI.DrawTexture(lLabelRect, mStarTexture[lNdx]);

        // Number of stars
        lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelXL);
        lStyle.alignment = TextAnchor.UpperCenter;
        x = pRect.xMin;

        // Shows, for example, 12 / 15 for five moves with 12 stars earned.
        string lStr = string.Format("{0} / {1}", mCategory.starCount, mCategory.Count*3);
        lLabelRect = new Rect(x, y, pRect.width, pRect.height);
        GUI.Label(lLabelRect, lStr, lStyle);

        if (locked)
        {
            GUI.color = lColor;
        }

        // Drawn after the colour is restored, so the lock icon is not faded.
        DrawLocked(pRect);

        return rBtn;
    }
}
