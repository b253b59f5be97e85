/*
 * Groups RxMoveInfo moves into display categories and builds those categories from flat move
 * lists. RxMoveSkillTreeItem buckets the moves of one skill by category type, and
 * RxMoveTrainingTreeItem and its subclasses collect the moves of one level or one MMM type. Each
 * tree item's GetTree then wraps its moves in RxMoveCategory objects, which an RxMoveSkills
 * container can hold with back-links to itself. A category keeps the list instance it is given, so
 * a category and the tree item that built it share one move list. RxMoveCategory.UpdateStatistics
 * must run before starCount, viewDuration and lockedCount hold current values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

#region RxMoveCategory

/// <summary>
/// Holds one named list of moves with lazily translated labels and totals gathered from the moves.
/// </summary>
public class RxMoveCategory
{
    /// <summary>
    /// Set by RxMoveSkills.Add; stays null for a category never added to one.
    /// </summary>
    public RxMoveSkills Parent;

    /// <summary>
    /// Translation key behind GroupStr; the typed constructor fills it with the enum name of the
    /// category type.
    /// </summary>
    string mGroup;
    string mGroupStr = string.Empty;
    List<RxMoveInfo> mList;

    TCategoryType mCatType;
    string mName;
    string mDescription, mSkill;
    string mSkillNameStr;
    /// <summary>
    /// These totals are written only by UpdateStatistics and read zero until it first runs.
    /// </summary>
    int mStarCount;
    float mViewDuration;
    int mLockedCount;

    /// <summary>
    /// Keeps the caller's list instance (a null list becomes a new empty one), so later Add or
    /// Clear calls change the caller's list too. mCatType keeps its default and mSkill stays null
    /// unless the typed constructor below sets them.
    /// </summary>
    public RxMoveCategory(string pName, string pDescription, List<RxMoveInfo> pList, string pGroup)
    {
        mName = pName;
        mDescription = pDescription;
        mList = pList == null ? new List<RxMoveInfo>() : pList;
        mGroup = pGroup;
    }

    /// <summary>
    /// Used by RxMoveSkillTreeItem.GetTree: the group becomes the enum name, e.g. STREETSTYLE_2P,
    /// while SkillNameStr translates the display text that TypeToStr returns.
    /// </summary>
    public RxMoveCategory(string pName, string pDescription, List<RxMoveInfo> pList, TCategoryType pType, string pSkill)
        : this(pName, pDescription, pList, pType.ToString())
    {
        mCatType = pType;
        mSkill = pSkill;
    }

    public RxMoveCategory(string pName, List<RxMoveInfo> pList, string pGroup)
        : this(pName, string.Empty, pList, pGroup)
    {
    }

    public RxMoveCategory(string pName)
        : this(pName, string.Empty, null, string.Empty)
    {
    }

    public string Group { get { return mGroup; } }
    public string Name { get { return mName; } }
    public string Description { get { return mDescription; } }
    public string Skill { get { return mSkill; } }
    public string SkillNameStr
    {
        get
        {
            // Cached after the first non-empty translation; an empty result is looked up again on
            // every read.
            if (string.IsNullOrEmpty(mSkillNameStr))
            {
                mSkillNameStr = RxTranslations.Get("cat", RxMoveInfo.TypeToStr(mCatType));
            }
            return mSkillNameStr;
        }
    }
    public int Count { get { return mList.Count; } }
    public int starCount { get { return mStarCount; } }
    public float viewDuration { get { return mViewDuration; } }
    public int lockedCount { get { return mLockedCount; } }
    /// <summary>
    /// Count is live but mLockedCount comes from the last UpdateStatistics run; e.g. 10 moves with
    /// 3 locked gives 7.
    /// </summary>
    public int unlockedCount { get { return Count - mLockedCount; } }
    public List<RxMoveInfo> MoveList { get { return mList; } }

    public string GroupStr
    {
        get
        {
            // mGroupStr starts empty, so the first read translates Group under the name key; an
            // empty translation is retried on every read.
            if (mGroupStr.Length <= 0)
            {
                mGroupStr = RxTranslations.Get("name", Group);
                Debug.Log("Getting name_" + Group + ", received: +" + mGroupStr + ".");
            }
            return mGroupStr;
        }
    }

    public TCategoryType Category { get { return mCatType; } }

    /// <summary>
    /// Builds the move from its id through the translation XML and appends it without the null and
    /// duplicate checks of the overload below.
    /// </summary>
    public void Add(int pId) { mList.Add(new RxMoveInfo(pId)); }

    public void Add(RxMoveInfo pItem)
    {
        // Contains compares references here because RxMoveInfo does not override Equals, so two
        // instances with the same id can both be added.
        if (pItem != null)
            if (!mList.Contains(pItem))
                mList.Add(pItem);
    }

    public void Clear() { mList.Clear(); }

    /// <summary>
    /// An out-of-range index is clamped: index 7 on a 3-move list reads item 2 and -1 reads item 0.
    /// An empty list yields id 0 and "????" for both texts.
    /// </summary>
    public void GetInfo(int pIndex, out int pId, out string pName, out string pDescription)
    {
        pName = "????";
        pDescription = "????";
        pId = 0;
        if (mList.Count > 0)
        {
            pIndex = Mathf.Clamp(pIndex, 0, mList.Count - 1);
            pId = mList[pIndex].Id;
            pName = mList[pIndex].Name;
            pDescription = mList[pIndex].Description;
        }
    }

    /// <summary>
    /// Same clamping as above; returns null only for an empty list.
    /// </summary>
    public RxMoveInfo GetInfo(int pIndex)
    {
        if (mList.Count > 0)
        {
            pIndex = Mathf.Clamp(pIndex, 0, mList.Count - 1);
            return mList[pIndex];
        }
        return null;
    }

    /// <summary>
    /// Resets the totals before summing so repeated calls do not accumulate. UpdateUseDuration runs
    /// on each move first so Locked and mViewDuration use the latest database values. viewLevel is
    /// a constant 3, so 4 moves give a starCount of 12.
    /// </summary>
    public void UpdateStatistics()
    {
        mStarCount = 0;
        mViewDuration = 0.0f;
        mLockedCount = 0;
        foreach (RxMoveInfo item in mList)
        {
            item.UpdateUseDuration();
            mStarCount += item.viewLevel;
            mViewDuration += item.mViewDuration;
            mLockedCount += item.Locked ? 1 : 0;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}, name : {1}, group : {2}", GetType(), Name, Group);
    }
}

#endregion RxMoveCategory



#region RxMoveSkills

public class RxMoveSkills
{
    public string name;
    public List<RxMoveCategory> mList;
    protected RxHandlerMenuPage.TIOSAppType mType;

    /// <summary>
    /// Defaults the app type to PLAYER.
    /// </summary>
    public RxMoveSkills(string pName)
        : this(pName, RxHandlerMenuPage.TIOSAppType.PLAYER)
    {

    }

    public RxMoveSkills(string pName, RxHandlerMenuPage.TIOSAppType pType)
    {
        name = pName;
        mList = new List<RxMoveCategory>();
        mType = pType;
    }

    /// <summary>
    /// Sets the back-link before adding; a category added to two containers keeps the later one as
    /// Parent.
    /// </summary>
    public void Add(RxMoveCategory pSkill)
    {
        pSkill.Parent = this;
        mList.Add(pSkill);
    }

    /// <summary>
    /// Empties each category's move list but keeps the categories; since lists are shared, this
    /// also empties the lists held by the tree items that built them.
    /// </summary>
    public void Clear()
    {
        foreach (RxMoveCategory item in mList)
            item.Clear();
    }
}
#endregion






#region RxMoveSkillTreeItem

/// <summary>
/// Collects the moves of one skill, keyed by the integer value of their category type.
/// </summary>
public class RxMoveSkillTreeItem
{
    string mSkill;
    string mName, mDescription;

    Dictionary<int, List<RxMoveInfo>> mTable;

    public RxMoveSkillTreeItem(string pSkill)
    {
        mSkill = pSkill;
        mName = RxTranslations.Get("NAME", mSkill);
        mDescription = RxTranslations.Get("DESC", mSkill);
        mTable = new Dictionary<int, List<RxMoveInfo>>();
    }

    public string Name { get { return mName; } }
    public string Description { get { return mDescription; } }
    public string Skill { get { return mSkill; } }

    public void Clear()
    {
        mTable.Clear();
    }

    /// <summary>
    /// Skill names match ignoring case; a null move or a move of another skill returns false and is
    /// not stored. A move whose category text is unknown lands under the NONE key.
    /// </summary>
    public bool Add(RxMoveInfo pMove)
    {
        if (pMove != null)
            if (string.Compare(pMove.SkillType, mSkill, true) == 0)
            {
                if (!mTable.ContainsKey((int)pMove.CategoryType))
                    mTable[(int)pMove.CategoryType] = new List<RxMoveInfo>();
                mTable[(int)pMove.CategoryType].Add(pMove);
                return true;
            }
        return false;
    }

    public List<RxMoveCategory> GetTree()
    {
        List<RxMoveCategory> list = new List<RxMoveCategory>();
        // Walking enum values in order sorts the output by category type, and types without moves
        // produce no category.
        for (int i = (int)TCategoryType.NONE; i <= (int)TCategoryType.TRAP_TECHNIEK_PASSING; i++)
        {
            if (mTable.ContainsKey(i))
            {
                List<RxMoveInfo> move_list = mTable[i];
                switch (i)
                {
                    case (int)TCategoryType.STREETSTYLE:
                    case (int)TCategoryType.STREETSTYLE_2P:
                        // Sorts the stored list in place on each GetTree call. Moves that are
                        // locked and that the database also reports as locked go last, all others
                        // by ascending Id. Example: ids 3 (locked in both), 7, 5 give 5, 7, 3;
                        // with no database instance the order is by Id alone.
                        move_list.Sort(delegate(RxMoveInfo l1, RxMoveInfo l2)
                        {
                            bool l1_is_optional = (l1.Locked && RxApplication.mThis.mDatabase != null ? 
                                (RxApplication.mThis.mDatabase).Islocked(l1) : false);
                            bool l2_is_optional = (l2.Locked && RxApplication.mThis.mDatabase != null ? 
                                (RxApplication.mThis.mDatabase).Islocked(l2) : false);

                            if (l1_is_optional != l2_is_optional)
                            {
                                if (l1.Locked && RxApplication.mThis.mDatabase != null && (RxApplication.mThis.mDatabase).Islocked(l1))
                                    return 1;
                                return -1;
                            }

                            if (l1.Id < l2.Id)
                                return -1;

                            if (l1.Id > l2.Id)
                                return 1;

                            return 0;
                        });
                        break;
                }
                string strcat = RxMoveInfo.TypeToStr((TCategoryType)i);
                string desc = RxTranslations.Get("DESC", strcat);
                string name = RxTranslations.Get("NAME", strcat);
                // The category receives move_list itself, so it shares storage with mTable.
                list.Add(new RxMoveCategory(name, desc, move_list, (TCategoryType)i, mSkill));
            }
        }
        return list;
    }
}
#endregion



#region RxMoveTrainingTreeItem
/// <summary>
/// Collects the moves of one level, kept ordered by SubLevel.
/// </summary>
public class RxMoveTrainingTreeItem
{
    protected int mLevel;
    protected List<RxMoveInfo> mList;
    protected string mName, mDescription;

    public string mTrainingGroup = string.Empty;

    public RxMoveTrainingTreeItem(int pLevel)
    {
        mLevel = pLevel;
        // The name is the translated training_level label followed by a space and the level
        // number.
        mName = RxTranslations.Get("menu", "training_level") + " " + mLevel.ToString();
        mDescription = RxTranslations.Get("desc", mLevel.ToString());
        mList = new List<RxMoveInfo>();
    }

    public string Name { get { return mName; } }
    public string Description { get { return mDescription; } }

    public void Clear() { mList.Clear(); }

    public virtual bool Add(RxMoveInfo pMove)
    {
        if (pMove != null)
            if (pMove.Level == mLevel)
            {
                // The training group of the first accepted move is kept; later moves do not change
                // it.
                if (mTrainingGroup.Length <= 0)
                    mTrainingGroup = pMove.TrainingGroup;

                // Inserts before the first entry with a strictly higher SubLevel, so equal
                // sublevels keep arrival order. Example: sublevels 1, 3 plus a new 2 give 1, 2, 3,
                // and a further 3 goes after the existing 3.
                for (int i = 0; i < mList.Count; i++)
                {
                    if (pMove.SubLevel < mList[i].SubLevel)
                    {
                        mList.Insert(i, pMove);
                        return true;
                    }
                }
                mList.Add(pMove);
                return true;
            }
        return false;
    }

    public virtual List<RxMoveCategory> GetTree()
    {
        List<RxMoveCategory> list = new List<RxMoveCategory>();
        // One category whose group is the level number as text.
        list.Add(new RxMoveCategory(Name, mList, mLevel.ToString()));
        return list;
    }
}
#endregion




#region RxMoveExerciseTreeItem
/// <summary>
/// Same level filter and SubLevel order as the base, with EX-prefixed translation keys and the
/// fixed group Exercise.
/// </summary>
public class RxMoveExerciseTreeItem : RxMoveTrainingTreeItem
{
    public RxMoveExerciseTreeItem(int pLevel)
        : base(pLevel)
    {
        // Replaces the texts the base constructor already translated.
        mName = RxTranslations.Get("name", "EX" + mLevel.ToString());
        mDescription = RxTranslations.Get("desc", "EX" + mLevel.ToString());
    }

    public override List<RxMoveCategory> GetTree()
    {
        List<RxMoveCategory> list = new List<RxMoveCategory>();
        list.Add(new RxMoveCategory(Name, mList, "Exercise"));
        return list;
    }
}
#endregion




#region RxMoveMMMTreeItem

/// <summary>
/// Collects moves by MMM type instead of level; base(1) only feeds the base constructor's
/// translations, which are cleared below.
/// </summary>
public class RxMoveMMMTreeItem : RxMoveTrainingTreeItem
{
    TMMMType mMMMType;

    public RxMoveMMMTreeItem(TMMMType pMMMType)
        : base(1)
    {
        mMMMType = pMMMType;
        mName = string.Empty;
        mDescription = string.Empty;
    }

    /// <summary>
    /// Matches on MMMType alone and appends in arrival order without SubLevel sorting. Name and
    /// description are built from the first accepted move while mName is still empty; the
    /// description joins the _AIM, _SUMMARY and _DESC translations with newlines.
    /// </summary>
    public override bool Add(RxMoveInfo pMove)
    {
        if (pMove != null)
            if (pMove.MMMType == mMMMType)
            {
                mList.Add(pMove);
                // Cleared on every accepted move, so GetTree passes an empty group unless the
                // field is set after the last Add.
                mTrainingGroup = string.Empty;
                if (mName.Length <= 0)
                {
                    mName = RxTranslations.Get("name", pMove.MMMTypeStr);
                    mDescription = string.Empty;
                    mDescription += RxTranslations.Get("desc", pMove.MMMTypeStr + "_AIM") + "\n";
                    mDescription += RxTranslations.Get("desc", pMove.MMMTypeStr + "_SUMMARY") + "\n";
                    mDescription += RxTranslations.Get("desc", pMove.MMMTypeStr + "_DESC");
                }
                return true;
            }
        return false;
    }

    public override List<RxMoveCategory> GetTree()
    {
        List<RxMoveCategory> list = new List<RxMoveCategory>();

        list.Add(new RxMoveCategory(Name, mDescription, mList, mTrainingGroup));
        return list;
    }
}
#endregion









#region RxShopItem
public class RxShopItem
{
    public string bundleId;
    public int minLevel;
    public int maxLevel;

    public RxShopItem(string pBundleId, int pMinLevel, int pMaxLevel)
    {
        bundleId = pBundleId;
        minLevel = pMinLevel;
        maxLevel = pMaxLevel;
    }

    /// <summary>
    /// Returns a fixed text whatever the bundle or level range.
    /// </summary>
    public string priceStr
    {
        get { return "gratis"; }
    }

    public override string ToString()
    {
        return string.Format("id={0}, minlevel={1}, maxlevel={2}", bundleId, minLevel, maxLevel);
    }
}
#endregion
