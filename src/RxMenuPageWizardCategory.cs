/*
 * Specialises the page wizard for skill categories. Init fetches categories from the application
 * database, refreshes each one's statistics and sorts them. It then adds one fixed-size button per
 * category, locked when every move in it is locked. RefreshData re-sorts the existing buttons with
 * the same ordering, refreshes statistics and lock flags, and lays the pages out again. Each
 * category button draws its translated name, a star icon and a collected/possible star count over
 * the base tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizardCategoryButton : RxMenuPageWizardButton
{
    public RxMoveCategory mCategory;

    private TCategoryType mCategoryType;
    private string mName;
    public string description = string.Empty;

    private List<Texture2D> mStarTexture = new List<Texture2D>();

    public RxMenuPageWizardCategoryButton(Rect lRect, GUIStyle lStyle, RxMoveCategory pCat, float pRatio)
        : base(lRect, pCat.Name, lStyle)
    {
        mCategory = pCat;
        // The type comes from the first move, and an empty category gets NONE; the type keys the
        // translated name and description.
        mCategoryType = (mCategory.MoveList.Count <= 0) ? TCategoryType.NONE : mCategory.MoveList[0].CategoryType;
        mName = RxTranslations.Get("cat",RxMoveInfo.TypeToStr(mCategoryType));
        description = RxTranslations.Get("desc", RxMoveInfo.TypeToStr(mCategoryType));
        mMobileRatio = pRatio;

        // Loaded per button, unlike the shared textures in the base class.
        mStarTexture.Add(Resources.Load("star1") as Texture2D);
        mStarTexture.Add(Resources.Load("star2") as Texture2D);
    }

    public TCategoryType category
    {
        get { return mCategoryType; }
    }

    public List<RxMoveInfo> MoveList
    {
        // Returns a new empty list rather than null when there is no category or move list.
        get { return (mCategory == null || mCategory.MoveList == null) ? new List<RxMoveInfo>() : mCategory.MoveList; }
    }

    public override void Update()
    {
    }

    public override bool OnGUI(Rect pRect)
    {
        // Base tile and click test come first; the name, stars and lock icon are drawn over it.
        bool rBtn = base.OnGUI(pRect);

        GUIStyle lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxCategoryLabel);

        lStyle.alignment = TextAnchor.MiddleCenter;

        // The name label is the tile shrunk by multiples of a 10-unit step scaled by mMobileRatio:
        // with ratio 0.8, a 256x204.8 tile gives a 244x164.8 label.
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
        // Stars sit 182 units down the tile, scaled by mMobileRatio (145.6 at 0.8).
        y = pRect.yMin + 182.0f * mMobileRatio;

        lLabelRect = new Rect(x, y, w, h);
        // The second star texture is used once starCount reaches the number of moves.
        int lNdx = (mCategory.starCount < mCategory.Count) ? 0 : 1;

        GUI.DrawTexture(lLabelRect, mStarTexture[lNdx]);

        // Number of stars
        lStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxLabelXL);
        lStyle.alignment = TextAnchor.UpperCenter;
        x = pRect.xMin;

        // Each move can earn three stars, so a 5-move category shows, for example, 7 / 15.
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

public class RxMenuPageWizardCategory : RxMenuPageWizard
{
    public RxMenuPageWizardCategory(Rect pRect) : base(pRect)
    {
    }

    public override void RefreshData()
    {
        if (mList != null && mList.Count > 0)
        {
            // Fully locked categories go after those with at least one unlocked move, and each
            // group is ordered by the type parsed from Group. Init uses the same comparer.
            mList.Sort((b1, b2) =>
                           {
                               RxMoveCategory m1 = (b1 as RxMenuPageWizardCategoryButton).mCategory;
                               RxMoveCategory m2 = (b2 as RxMenuPageWizardCategoryButton).mCategory;

                               TCategoryType c1 = RxMoveInfo.StrToType(m1.Group);
                               TCategoryType c2 = RxMoveInfo.StrToType(m2.Group);

                               bool l1 = m1.lockedCount == m1.Count;
                               bool l2 = m2.lockedCount == m2.Count;

                               return (l1 && !l2) ? 1 : ((!l1 && l2) ? -1 : ((c1 < c2) ? -1 : (c1 > c2) ? 1 : (0)));
                           });
        }

        // RecalculateItems then moves the buttons to the slots of their new order.
        foreach (RxMenuPageWizardButton b in mList)
        {
            RxMoveCategory lItem = (b as RxMenuPageWizardCategoryButton).mCategory;

            lItem.UpdateStatistics();
            b.locked = (lItem.Count == lItem.lockedCount);
        }
        RecalculateItems();
    }

    public override void Init()
    {
        GUIStyle lStyle = RxGUITools.GetStyle(RxMenuGUIStyle.RxLabel);
        
        // Reference all skills from local database 
        List<RxMoveCategory> mItems = RxApplication.mThis.mDatabase.GetSkills();

        foreach (RxMoveCategory rItem in mItems)
        {
            rItem.UpdateStatistics();
        }

        mItems.Sort((l1,l2) =>
                    {
                        TCategoryType c1 = RxMoveInfo.StrToType(l1.Group);
                        TCategoryType c2 = RxMoveInfo.StrToType(l2.Group);

                        bool ll1 = l1.lockedCount == l1.Count;
                        bool ll2 = l2.lockedCount == l2.Count;

                        return (ll1 && !ll2) ? 1 : ((!ll1 && ll2) ? -1 : ((c1 < c2) ? -1 : (c1 > c2) ? 1 : (0)));
                    });

        foreach (RxMoveCategory rItem in mItems)
        {
            // Tiles are 256 by 0.8*256 = 204.8 on every platform, and the same 0.8 is passed as
            // the button's ratio.
            float ratio = (RxApplication.isMobile) ? 0.8f : 0.8f;
            float sizeX = (RxApplication.isMobile) ? 256 : 256;
            float sizeY = ratio*256.0f;

            Rect lRect = new Rect(0, 0, sizeX, sizeY);
            RxMenuPageWizardCategoryButton lBtn = new RxMenuPageWizardCategoryButton(lRect, lStyle, rItem, ratio);
            lBtn.locked =  rItem.Count == rItem.lockedCount;
            // Each Add re-runs the page layout.
            Add(lBtn);
        }
    }
}
