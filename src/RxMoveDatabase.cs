/*
 * Holds the move catalogue and the player's progress around it. Create rebuilds the static
 * mCompleteMoveList from every id below RxMoveInfo.MaxPossibleCount, and GetOrCreateMove sorts
 * each valid move into the skill, training, exercise and MMM trees; outside the street-style
 * edition, mDemoList limits which ids enter those trees when it has entries. Star totals, view
 * time and download counts are sums over mCompleteMoveList. Profile text in mSaveFileBuffer moves
 * in two steps: a Start call opens the stream and the matching LoadingData or SavingData call
 * transfers the text and closes it. Unlocked moves live in mAvailable; SaveAvailable writes them
 * to a file with a device-bound checksum, and GetUnlockCount counts the entries whose checksum
 * still matches.
 */
using UnityEngine;
using P31;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One shared instance is reached through Instance or mThis; the constructor sets mThis itself, so
/// building another object with new replaces the shared one.
/// </summary>
public class RxMoveDatabase
{
	/// <summary>
	/// Filled through Add; Clear clears each entry's contents but leaves the entries in this list.
	/// </summary>
	private List<RxMoveSkills> mList = new List<RxMoveSkills>();
	public static List<RxShopItem> appShopItemList = new List<RxShopItem>();
	/// <summary>
	/// Create resets this to 3, 10, 18, 25, and userMaxLevel indexes into it, so it must not be
	/// read before Create has run.
	/// </summary>
	public static List<int> mMAXLEVEL = new List<int>();

	/// <summary>
	/// Static and keyed by SkillType, so every instance shares the same skill buckets.
	/// </summary>
	private static Dictionary<string, RxMoveSkillTreeItem> mSkillTree = new Dictionary<string, RxMoveSkillTreeItem>();

	/// <summary>
	/// Keyed by RxTools.mdFiveSum of the move's AssetFileNameStr; UpdateAvailableMoveIds fills it
	/// and Islocked reads it.
	/// </summary>
	public Dictionary<string, RxMoveInfo> mAvailable = new Dictionary<string, RxMoveInfo>();
	/// <summary>
	/// Caches one count per category, computed the first time GetCategoryCount is asked for that
	/// category.
	/// </summary>
	private Dictionary<int, int> mCategoryCount = new Dictionary<int, int>();
	/// <summary>
	/// Keyed by move Level; GetTrainings walks it from level 1 upward.
	/// </summary>
	private Dictionary<int, RxMoveTrainingTreeItem> mTrainingTree = new Dictionary<int, RxMoveTrainingTreeItem>();
	private Dictionary<int, RxMoveExerciseTreeItem> mExerciseTree = new Dictionary<int, RxMoveExerciseTreeItem>();
	/// <summary>
	/// Keyed by the int value of TMMMType; moves of type NONE never enter it.
	/// </summary>
	private Dictionary<int, RxMoveMMMTreeItem> mMMMTree = new Dictionary<int, RxMoveMMMTreeItem>();

	private RxTrainingSchema mTrainingSchema;
	/// <summary>
	/// Static, keyed by move id; GetMove only finds moves stored here.
	/// </summary>
	public static Dictionary<int, RxMoveInfo> mCompleteMoveList = new Dictionary<int, RxMoveInfo>();

	/// <summary>
	/// These streams stay open between a Start call and the matching LoadingData or SavingData
	/// call, which closes them and sets them back to null.
	/// </summary>
	private StreamReader mReadStream = null;
	private StreamWriter mWriteStream = null;
	public string mSaveFileBuffer = string.Empty;
	private string mSaveFileName = "RxProfile.sav";

    private string mAppStoreItems = "T3Sports3DlLtd";

	/// <summary>
	/// The getter returns -1 when nothing is selected. Any negative value clears the selection; any
	/// other value goes through GetMove, so an id that is not cached also leaves the selection null
	/// and reads back as -1.
	/// </summary>
	public int mSelectedMoveId { get { return mSelectedMoveInfo != null ? mSelectedMoveInfo.Id : -1; } set { if(value < 0) mSelectedMoveInfo = null; else mSelectedMoveInfo = GetMove(value); } }
	public RxMoveInfo mSelectedMoveInfo = null;

	public static RxMoveDatabase mThis = null;

	/// <summary>
	/// Creates the instance on first use; the constructor assigns mThis as well.
	/// </summary>
	public static RxMoveDatabase Instance
	{
		get
		{
			if(mThis == null)
			{
				mThis = new RxMoveDatabase();
			}
			return mThis;
		}
	}

	/// <summary>
	/// Static and filled only while it is empty, so the ids are added once per run however many
	/// instances are built.
	/// </summary>
	private static List<int> mDemoList = new List<int>();
	public RxMoveDatabase()
	{
		mThis = this;
		if(mDemoList.Count <= 0)
		{
            Debug.Log("Construct RxMoveDatabase");
			mDemoList.Add(1);
			mDemoList.Add(2);
			mDemoList.Add(3);
			mDemoList.Add(7);
			mDemoList.Add(20);
			mDemoList.Add(35);
			mDemoList.Add(37);
			mDemoList.Add(39);
			mDemoList.Add(50);
			mDemoList.Add(59);

			mDemoList.Add(35);
			mDemoList.Add(36);
			mDemoList.Add(37);
			mDemoList.Add(38);
			mDemoList.Add(39);
			mDemoList.Add(40);
			mDemoList.Add(41);
			mDemoList.Add(50);
			mDemoList.Add(51);
			mDemoList.Add(59);
			mDemoList.Add(60);

			mDemoList.Add(101);
			mDemoList.Add(102);
			mDemoList.Add(103);
			mDemoList.Add(110);
			mDemoList.Add(111);
			mDemoList.Add(112);
			mDemoList.Add(113);
			mDemoList.Add(114);
			mDemoList.Add(115);

			mDemoList.Add(131);
			mDemoList.Add(132);
			mDemoList.Add(133);
			mDemoList.Add(122);
			mDemoList.Add(123);
			mDemoList.Add(124);
		}
	}

	/// <summary>
	/// In the street-style edition, only SubType STREETSTYLE is accepted (case-insensitive), with
	/// no id filter. Otherwise only SubType MOVE is accepted, and only ids in mDemoList when that
	/// list has entries. A bucket for a SkillType is created by the first move that has it.
	/// </summary>
	private void AddSkill(RxMoveInfo pMove)
	{
		if (RxApplication.IsStreetStyleEdition)
		{
			if (pMove != null && string.Compare(pMove.SubType, "STREETSTYLE", true) == 0)
			{
				if (!mSkillTree.ContainsKey(pMove.SkillType))
				{
					mSkillTree[pMove.SkillType] = new RxMoveSkillTreeItem(pMove.SkillType);
					Debug.LogWarning("*** NEW SKILL TREE");
				}
				mSkillTree[pMove.SkillType].Add(pMove);
			}
		}
		else
		{
			// An empty mDemoList disables the filter, so every move gets through this check.
			if (mDemoList.Count > 0 && !mDemoList.Contains(pMove.Id))
			{
				return;
			}

			if (pMove != null && string.Compare(pMove.SubType, "MOVE", true) == 0)
			{
				if (!mSkillTree.ContainsKey(pMove.SkillType))
				{
					mSkillTree[pMove.SkillType] = new RxMoveSkillTreeItem(pMove.SkillType);
					Debug.Log("Created Skill tree item: : " + pMove.SkillType);
				}
				mSkillTree[pMove.SkillType].Add(pMove);
			}
		}
	}

	/// <summary>
	/// Flattens the categories of every skill bucket into one list, in the dictionary's enumeration
	/// order.
	/// </summary>
	public List<RxMoveCategory> GetSkills()
	{
		List<RxMoveCategory> lResult = new List<RxMoveCategory>();
		foreach (KeyValuePair<string, RxMoveSkillTreeItem> lKeyValue in mSkillTree)
		{
			if (lKeyValue.Value != null)
			{
				List<RxMoveCategory> lList = lKeyValue.Value.GetTree();
				foreach (RxMoveCategory lMoveCat in lList)
				{
					lResult.Add(lMoveCat);
				}
			}
		}

		return lResult;
	}

	public int GetSkillsCount()
	{
		Debug.Log("Get count " + mSkillTree.Count + " skills ");
		// mSkillTree is assigned at its declaration, so this returns its entry count, which is 0
		// before any skill is added.
		return mSkillTree == null ? -1 : mSkillTree.Count;
	}

	/// <summary>
	/// Counts the mAvailable moves of the category on the first call and caches the result. For
	/// example, three available moves of a category give 3, and later calls return that cached 3
	/// even if mAvailable changes.
	/// </summary>
	public int GetCategoryCount(TCategoryType pCat)
	{
		if (!mCategoryCount.ContainsKey((int)pCat))
		{
			int lCount = 0;
			foreach (KeyValuePair<string, RxMoveInfo> lKeyValue in mAvailable)
			{
				if (lKeyValue.Value.CategoryType == pCat)
				{
					lCount++;
				}
			}

			mCategoryCount[(int)pCat] = lCount;
		}

		return mCategoryCount[(int)pCat];
	}

	private void AddTraining(RxMoveInfo pMove)
	{
		if (mDemoList.Count > 0 && !mDemoList.Contains(pMove.Id))
		{
			return;
		}

		// The demo filter runs first; only moves with SubType MOVE are grouped by Level.
		if (pMove != null && string.Compare(pMove.SubType, "MOVE", true) == 0)
		{
			if (!mTrainingTree.ContainsKey(pMove.Level))
			{
				mTrainingTree[pMove.Level] = new RxMoveTrainingTreeItem(pMove.Level);
			}
			mTrainingTree[pMove.Level].Add(pMove);
		}
	}

	/// <summary>
	/// Visits levels 1 through the number of levels held, so levels must run without gaps from 1.
	/// For example, levels {1, 2, 4} give a count of 3, and level 4 is never reached.
	/// </summary>
	public List<RxMoveCategory> GetTrainings()
	{
		List<RxMoveCategory> lResult = new List<RxMoveCategory>();
		for (int lIdx = 1; lIdx <= mTrainingTree.Count; lIdx++)
		{
			if (mTrainingTree.ContainsKey(lIdx))
			{
				List<RxMoveCategory> lList = mTrainingTree[lIdx].GetTree();
				foreach (RxMoveCategory lMoveCat in lList)
				{
					lResult.Add(lMoveCat);
				}
			}
		}

		return lResult;
	}

	public List<RxMoveExerciseTreeItem> GetExerciseTree()
	{
		List<RxMoveExerciseTreeItem> lResult = new List<RxMoveExerciseTreeItem>();

		foreach (KeyValuePair<int, RxMoveExerciseTreeItem> lKeyValue in mExerciseTree)
		{
			if (lKeyValue.Value != null)
			{
				lResult.Add(lKeyValue.Value);
			}
		}

		return lResult;
	}

	/// <summary>
	/// Selects on SkillType EXERCISE, unlike the other Add methods, which test SubType.
	/// </summary>
	private void AddExercise(RxMoveInfo pMove)
	{
		if (mDemoList.Count > 0 && !mDemoList.Contains(pMove.Id))
		{
			return;
		}

		if (pMove != null && string.Compare(pMove.SkillType, "EXERCISE", true) == 0)
		{
			if (!mExerciseTree.ContainsKey(pMove.Level))
			{
				mExerciseTree[pMove.Level] = new RxMoveExerciseTreeItem(pMove.Level);
			}
			mExerciseTree[pMove.Level].Add(pMove);
		}
	}

	public List<RxMoveCategory> GetExercises()
	{
		List<RxMoveCategory> lResult = new List<RxMoveCategory>();
		// Same 1..Count walk as GetTrainings; a gap in the levels is logged as an error here.
		for (int lIdx = 1; lIdx <= mExerciseTree.Count; lIdx++)
		{
			if (mExerciseTree.ContainsKey(lIdx))
			{
				List<RxMoveCategory> lList = mExerciseTree[lIdx].GetTree();
				foreach (RxMoveCategory lMoveCat in lList)
				{
					lResult.Add(lMoveCat);
				}
			}
			else
			{
				Debug.LogError("Missing Level " + lIdx);
			}
		}

		return lResult;
	}

	/// <summary>
	/// Gathers every exercise move from all levels into a single category named "All" with an empty
	/// third argument.
	/// </summary>
	public RxMoveCategory GetAllExercises()
	{
		List<RxMoveInfo> lResult = new List<RxMoveInfo>();
		for (int lIdx = 1; lIdx <= mExerciseTree.Count; lIdx++)
		{
			if (mExerciseTree.ContainsKey(lIdx))
			{
				List<RxMoveCategory> lList = mExerciseTree[lIdx].GetTree();
				foreach (RxMoveCategory lMoveCat in lList)
				{
					foreach (RxMoveInfo lMove in lMoveCat.MoveList)
					{
						lResult.Add(lMove);
					}
				}
			}
		}

		return new RxMoveCategory("All", lResult, string.Empty);
	}

	private void AddMMM(RxMoveInfo pMove)
	{
		if (mDemoList.Count > 0 && !mDemoList.Contains(pMove.Id))
		{
			return;
		}

		// The move must have SubType MOVE and an MMM type other than NONE.
		if (pMove != null && string.Compare(pMove.SubType, "MOVE", true) == 0 && pMove.MMMType != TMMMType.NONE)
		{
			if (!mMMMTree.ContainsKey((int)pMove.MMMType))
			{
				mMMMTree[(int)pMove.MMMType] = new RxMoveMMMTreeItem(pMove.MMMType);
			}
			mMMMTree[(int)pMove.MMMType].Add(pMove);
		}
	}

	public List<RxMoveMMMTreeItem> GetMMMTree()
	{
		List<RxMoveMMMTreeItem> lResult = new List<RxMoveMMMTreeItem>();

		foreach (KeyValuePair<int, RxMoveMMMTreeItem> lKeyValue in mMMMTree)
		{
			if (lKeyValue.Value != null)
			{
				lResult.Add(lKeyValue.Value);
			}
		}

		return lResult;
	}

	/// <summary>
	/// Treats the TMMMType int values as levels 1..Count; a missing value is logged, and a value
	/// above the count is skipped.
	/// </summary>
	public List<RxMoveCategory> GetMMM()
	{
		List<RxMoveCategory> lResult = new List<RxMoveCategory>();
		for (int lIdx = 1; lIdx <= mMMMTree.Count; lIdx++)
		{
			if (mMMMTree.ContainsKey(lIdx))
			{
				List<RxMoveCategory> lList = mMMMTree[lIdx].GetTree();
				foreach (RxMoveCategory lMoveCat in lList)
				{
					lResult.Add(lMoveCat);
				}
			}
			else
			{
				Debug.LogError("Missing Level " + lIdx);
			}
		}

		return lResult;
	}

	/// <summary>
	/// Builds the schema on first request and returns the same schema afterwards.
	/// </summary>
	public List<RxTraining> GetTrainingSchema()
	{
		if (mTrainingSchema == null)
		{
			mTrainingSchema = new RxTrainingSchema();
		}
		return mTrainingSchema.Schema;
	}

	/// <summary>
	/// Empties mSaveFileBuffer first, so if no file exists the following LoadingData call leaves
	/// the buffer empty.
	/// </summary>
	public void StartLoadData()
	{
		string lPath = Application.temporaryCachePath;
        string lFileName = lPath + "/" + mSaveFileName;
		mSaveFileBuffer = string.Empty;
		FileInfo filestream = new FileInfo(lFileName);
		if (filestream.Exists)
		{
			mReadStream = File.OpenText(lFileName);
		}

		Debug.Log("File Read: " + lFileName + ", found: " + filestream.Exists);
	}

	/// <summary>
	/// Reads the whole file into mSaveFileBuffer when StartLoadData opened one. It always returns
	/// false.
	/// </summary>
	public bool LoadingData()
	{
		if(mReadStream != null)
		{
			mSaveFileBuffer = mReadStream.ReadToEnd();
			mReadStream.Close();
			Debug.Log("File Read: " + mSaveFileBuffer);
		}
		mReadStream = null;

		return false;
	}

	/// <summary>
	/// CreateText truncates an existing file, so both branches start from an empty file; only the
	/// log text differs.
	/// </summary>
	public void StartSaveData()
	{
		string lPath = Application.temporaryCachePath;
		string lFileName = lPath + "/" + mSaveFileName;

		FileInfo filestream = new FileInfo(lFileName);
		if (!filestream.Exists)
		{
			mWriteStream = filestream.CreateText();
			Debug.Log("Write new File." + lFileName);
		}
		else
		{
			mWriteStream = filestream.CreateText();
			Debug.Log("OverWrite new File." + lFileName);
		}
	}

	/// <summary>
	/// Writes the current mSaveFileBuffer to the stream opened by StartSaveData, then closes it. It
	/// always returns false.
	/// </summary>
	public bool SavingData()
	{
		if (mWriteStream != null)
		{
			mWriteStream.Write(mSaveFileBuffer);
			mWriteStream.Close();
            Debug.Log("File written.");
		}
		mWriteStream = null;

		return false;
	}

	public void Add(RxMoveSkills pCategory)
	{
		mList.Add(pCategory);
	}

	public void Clear()
	{
		foreach (RxMoveSkills lItem in mList)
		{
			lItem.Clear();
		}
	}

	/// <summary>
	/// Order matters: the level caps and move cache are reset first, then every move is built, then
	/// the stored level key is set up if missing, and the shop items are loaded last.
	/// </summary>
	public void Create()
	{
		mCompleteMoveList.Clear();
		mMAXLEVEL.Clear();
		mMAXLEVEL.Add(3);
		mMAXLEVEL.Add(10);
		mMAXLEVEL.Add(18);
		mMAXLEVEL.Add(25);

		for (int i = 0; i < RxMoveInfo.MaxPossibleCount; i++)
		{
			GetOrCreateMove(i);
		}

		// Make sure User Max level record is initialized
		string kLevelKey = KEYMOVE_ULVL;
		if (!PlayerPrefs.HasKey(kLevelKey))
		{
			// The first value stored is RxTools.mdFiveSum of the key, the device identifier, "0"
			// and "k"; the userMaxLevel setter and SetUserMaxLevelIndex store the same form with
			// another number.
			PlayerPrefs.SetString(kLevelKey, RxTools.mdFiveSum(KEYMOVE_ULVL + SystemInfo.deviceUniqueIdentifier + "0" + "k"));
		}
		PlayerPrefs.Save();

		CreateShopItems();
	}

	/// <summary>
	/// Returns the cached move if there is one, and null for a negative id or an invalid move. A
	/// new valid move is added to the trees that match the edition.
	/// </summary>
	public RxMoveInfo GetOrCreateMove(int pId)
	{
		if (pId >= 0)
		{
			if (mCompleteMoveList.ContainsKey(pId))
			{
				return mCompleteMoveList[pId];
			}

			RxMoveInfo lMove = new RxMoveInfo(pId);
			if (lMove.isValid)
			{
				if (RxApplication.IsStreetStyleEdition)
				{
					AddSkill(lMove);
				}
				else
				{
					AddSkill(lMove);
					AddTraining(lMove);
					AddExercise(lMove);
					AddMMM(lMove);
				}
				TCategoryType lCatType = lMove.CategoryType;
				// STREETSTYLE, STREETSTYLE_2P and OEFENVORM moves still go into the trees but are
				// not cached, so GetMove returns null for them.
				if (lCatType == TCategoryType.STREETSTYLE || lCatType == TCategoryType.STREETSTYLE_2P)
				{
				}
				else if (lCatType == TCategoryType.OEFENVORM)
				{
				}
				else
				{
					mCompleteMoveList[lMove.Id] = lMove;
				}

				return lMove;
			}
		}
		return null;
	}

	public void DumpMoveList()
	{
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			Debug.Log(string.Format("key={0}, value={1}", pair.Key, pair.Value));
		}
	}

	public float GetTotalViewDuration()
	{
		float lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			lTotal += pair.Value.mViewDuration;
		}

		// The sum is capped at 3599999.
		return Mathf.Min(lTotal, 3599999f);
	}

	/// <summary>
	/// Adds the viewLevel of each MOVE move whose Level is at most userMaxLevel; with index 3 that
	/// cap is mMAXLEVEL[3], which is 25.
	/// </summary>
	public int GetTotalStars()
	{
		int lMaxlevel = userMaxLevel;
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.Level <= lMaxlevel)
			{
				if (String.Compare(pair.Value.SubType, "MOVE", true) == 0)
				{
					lTotal += pair.Value.viewLevel;
				}
			}
		}

		return lTotal;
	}

	public int GetMaxStars()
	{
		int lMaxlevel = userMaxLevel;
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.Level <= lMaxlevel)
			{
				if (String.Compare(pair.Value.SubType, "MOVE", true) == 0)
				{
					lTotal ++;
				}
			}
		}

		// Each counted move is worth three stars; for example, 12 MOVE moves within the cap give
		// 36.
		return lTotal *3;
	}

	/// <summary>
	/// Same sum as GetTotalStars, but only for moves whose Level equals pLevel.
	/// </summary>
	public int GetTotalStarsLevel(int pLevel)
	{
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.Level == pLevel)
			{
				if (String.Compare(pair.Value.SubType, "MOVE", true) == 0)
				{
					lTotal += pair.Value.viewLevel;
				}
			}
		}

		return lTotal;
	}

	public int GetMaxStarsLevel(int pLevel)
	{
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.Level == pLevel)
			{
				if (String.Compare(pair.Value.SubType, "MOVE", true) == 0)
				{
					lTotal++;
				}
			}
		}

		// Three stars per MOVE move on the level: 4 moves give 12.
		return lTotal * 3;
	}
	/// <summary>
	/// Counts cached moves whose mDownloadRequest flag is set.
	/// </summary>
	public int GetTotalDownloadRequest()
	{
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.mDownloadRequest)
			{
				lTotal ++;
			}
		}
		return lTotal;
	}

	public int GetTotalDownloading()
	{
		int lTotal = 0;
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			if (pair.Value.mDownloading)
			{
				lTotal ++;
			}
		}
		return lTotal;
	}

	/// <summary>
	/// Unlike the one-argument overload, this caches every valid move whatever its category.
	/// </summary>
	public RxMoveInfo GetOrCreateMove(int pId, string pParams)
	{
		if (pId >= 0)
		{
			if (mCompleteMoveList.ContainsKey(pId))
			{
				return mCompleteMoveList[pId];
			}

			RxMoveInfo lMove = new RxMoveInfo(pId, pParams);
			if (lMove.isValid)
			{
				if (RxApplication.IsStreetStyleEdition)
				{
					AddSkill(lMove);
				}
				else
				{
					AddSkill(lMove);
					AddTraining(lMove);
					AddExercise(lMove);
					AddMMM(lMove);
				}
				mCompleteMoveList[lMove.Id] = lMove;

				return lMove;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks only in the cache and never builds a move.
	/// </summary>
	public RxMoveInfo GetMove(int pId)
	{
		if (mCompleteMoveList != null && mCompleteMoveList.ContainsKey(pId))
		{
			return mCompleteMoveList[pId];
		}
		return null;
	}

	public void ClearMirrorTexts()
	{
		foreach (KeyValuePair<int, RxMoveInfo> pair in mCompleteMoveList)
		{
			pair.Value.ClearMirrorTextCache();
		}
	}

    /// <summary>
    /// Looks in the temporary cache path first, then in the persistent data path.
    /// </summary>
    public bool HasStoreItems()
    {
		string lFileName = Application.temporaryCachePath + "/" + RxStoreKit.mThis.downloadFolder + "/" + mAppStoreItems;
		FileInfo filestream = new FileInfo(lFileName);
		if(!filestream.Exists)
		{
			lFileName = Application.persistentDataPath + "/" + RxStoreKit.mThis.downloadFolder + "/" + mAppStoreItems;
			filestream = new FileInfo(lFileName);
			if(!filestream.Exists)
			{
				return false;
			}
		}

        return true;
    }

    /// <summary>
    /// Looks for the file in the same two places as HasStoreItems, reads the count header, then
    /// reads one M element per entry. SaveAvailable writes each entry as "i=7;&lt;checksum&gt;", so
    /// splitting on ';' gives the id part and the checksum. An entry counts only if the move is
    /// cached and its checksum equals RxTools.mdFiveSum of the device identifier plus the move's
    /// AssetFileNameStr.
    /// </summary>
    public int GetUnlockCount()
    {
        int lResult = 0;

		string lFileName = Application.temporaryCachePath + "/" + RxStoreKit.mThis.downloadFolder + "/" + mAppStoreItems;
		FileInfo filestream = new FileInfo(lFileName);
		StreamReader lReadStream = null;
		string lSaveFileBuffer = string.Empty;
		if (!filestream.Exists)
		{
            lFileName = Application.persistentDataPath + "/" + RxStoreKit.mThis.downloadFolder + "/" + mAppStoreItems;
            filestream = new FileInfo(lFileName);
            if (!filestream.Exists)
            {
                return 0;
            }
		}

		if (filestream.Exists)
		{
			lReadStream = File.OpenText(lFileName);
			if (lReadStream != null)
			{
				lSaveFileBuffer = lReadStream.ReadToEnd();

				Hashtable lParams = RxConversion.StringToParams(lSaveFileBuffer);

				int lCount = RxConversion.ExtractIntParam(lParams, "count", -1);
				for (int lIdx = 0; lIdx < lCount; lIdx++)
				{
					string lMove = RxConversion.ExtractXmlVariable("M", lSaveFileBuffer, string.Empty);
					string[] lMoveParam = lMove.Split(';');
					if (lMoveParam.Length == 2)
					{
						Hashtable lParam = RxConversion.StringToParams(lMoveParam[0]);
						int lId = RxConversion.ExtractIntParam(lParam, "i", -1);
						string lChecksum = lMoveParam[1];

						RxMoveInfo lMInfo = RxApplication.mThis.mDatabase.GetMove(lId);

						if (lMInfo != null && RxTools.mdFiveSum(SystemInfo.deviceUniqueIdentifier + lMInfo.AssetFileNameStr).CompareTo(lChecksum) == 0)
						{
							lResult++;
						}
						// Moves on to the next M element so the next pass reads the following
						// entry.
						lSaveFileBuffer = RxConversion.ExtractXmlNextVariableSegment("M", lSaveFileBuffer);
					}
				}
				lReadStream.Close();
			}
		}

        return lResult;
    }
	
	/// <summary>
	/// Returns the fixed index 3, so userMaxLevel reads mMAXLEVEL[3].
	/// </summary>
	public int userMaxLevelIndex
	{
		get
		{
			return 3;
		}
	}

	public int userMaxLevel
	{
		get
		{
			return mMAXLEVEL[userMaxLevelIndex];
		}
		// The setter only stores a checksum in PlayerPrefs; the getter does not read it back.
		set
		{
			UnityEngine.PlayerPrefs.SetString(KEYMOVE_ULVL, RxTools.mdFiveSum(KEYMOVE_ULVL + SystemInfo.deviceUniqueIdentifier + value.ToString() + "k"));
			UnityEngine.PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Writes only for an index from 0 to 3 that is greater than the current userMaxLevelIndex.
	/// </summary>
	public void SetUserMaxLevelIndex(int pIndex)
	{
		int lIndex = userMaxLevelIndex;
		if (pIndex >= 0 && pIndex <= 3)
		{
			if (lIndex < pIndex)
			{
				string lKey = KEYMOVE_ULVL;
				PlayerPrefs.SetString(lKey, RxTools.mdFiveSum(KEYMOVE_ULVL + SystemInfo.deviceUniqueIdentifier + pIndex.ToString() + "k"));
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// The item count comes from the whole contents XML, while items are read one by one from the
	/// ShopItems node, each giving an ID, min and max; a missing min or max becomes 0.
	/// </summary>
	public void CreateShopItems()
	{
		// Currently just load items from the contents resource.
		TextAsset lAsset = Resources.Load("contents") as TextAsset;
		string lXml = lAsset.ToString();
		if (!string.IsNullOrEmpty(lXml))
		{
			string lShopItemsNode = RxConversion.ExtractXmlVariable("ShopItems", lXml);
			int lCount = RxConversion.ExtractXmlIntVariable("count", lXml, 0);
			appShopItemList.Clear();

			for (int i = 0; i < lCount; i++)
			{
				string lItem = RxConversion.ExtractXmlVariable("Item", lShopItemsNode, string.Empty);
				appShopItemList.Add(new RxShopItem(RxConversion.ExtractXmlVariable("ID", lItem), RxConversion.ExtractXmlIntVariable("min", lItem, 0), RxConversion.ExtractXmlIntVariable("max", lItem, 0)));
				lShopItemsNode = RxConversion.ExtractXmlNextVariableSegment("Item", lShopItemsNode);
			}
		}
		Resources.UnloadAsset(lAsset);
	}

	/// <summary>
	/// Returns null when no items are loaded; otherwise returns the items whose minLevel equals
	/// userMaxLevelIndex, which may be an empty list.
	/// </summary>
	public List<RxShopItem> GetShopItems()
	{
		int lMax = userMaxLevelIndex;

		if (appShopItemList.Count <= 0)
		{
			return null;
		}

		List<RxShopItem> lResult = new List<RxShopItem>();
		foreach (RxShopItem lItem in appShopItemList)
		{
			if (lMax == lItem.minLevel)
			{
				lResult.Add(lItem);
			}
		}
		return lResult;
	}

	/// <summary>
	/// Refreshes mAvailable from the contents resource first, then writes a "count=N;" line
	/// followed by one M element per available move.
	/// </summary>
	public void SaveAvailable()
	{
		TextAsset lAsset = Resources.Load("contents") as TextAsset;
		UpdateAvailableMoveIds(lAsset.ToString());
		Resources.UnloadAsset(lAsset);
        
        string lParams = string.Empty;
		lParams += "count=" + mAvailable.Count + ";\n";

		foreach (KeyValuePair<string, RxMoveInfo> lPair in mAvailable)
		{
            lParams += "<M>i="+lPair.Value.Id + ";" + RxTools.mdFiveSum(SystemInfo.deviceUniqueIdentifier + lPair.Value.AssetFileNameStr) + "</M>\n";
		}

		// Creates the download folder if it is missing, because CreateText does not create
		// directories.
		string lPath = Application.persistentDataPath + "/" + RxStoreKit.mThis.downloadFolder;
		DirectoryInfo lDir = new DirectoryInfo(lPath);
		if (!lDir.Exists)
		{
			lDir.Create();
		}

		lPath = Application.persistentDataPath + "/" + RxStoreKit.mThis.downloadFolder + "/" + mAppStoreItems;
		FileInfo filestream = new FileInfo(lPath);
		StreamWriter lWriteStream = filestream.CreateText();
		if (lWriteStream != null)
		{
			lWriteStream.Write(lParams);
			lWriteStream.Close();
		}
	}

	private void UpdateAvailableMoveIds(string pXml)
	{
		string lNodes = RxConversion.ExtractXmlVariable("ShopItems", pXml);
		string lNode = RxConversion.ExtractXmlVariable("Item", lNodes);
		int lCount = RxConversion.ExtractXmlIntVariable("count", lNode, -1);
		for (int i = 0; i < lCount; i++)
		{
			string lValue = RxConversion.ExtractXmlVariable("M", lNode, string.Empty);
			string lIdValue = RxConversion.ExtractXmlVariable("I", lValue, string.Empty);
			if (string.IsNullOrEmpty(lIdValue))
			{
				Debug.Log("Missing move " + i + " of " + lCount);
				continue;
			}
			if (!string.IsNullOrEmpty(lIdValue))
			{
				Hashtable lIdTable = RxConversion.StringToParams(lIdValue);
				int lMoveId = RxConversion.ExtractIntParam(lIdTable, "id", -1);

				RxMoveInfo lMove = RxApplication.mThis.mDatabase.GetMove(lMoveId);
				if (lMove != null)
				{
					mAvailable[RxTools.mdFiveSum(lMove.AssetFileNameStr)] = lMove;
				}
			}
			lNode = RxConversion.ExtractXmlNextVariableSegment("M", lNode);
		}

	}

	/// <summary>
	/// A move is unlocked only if its hashed file name is a key in mAvailable and the same move
	/// object is one of its values.
	/// </summary>
	public bool Islocked(RxMoveInfo pMove)
	{
		return !(mAvailable.ContainsKey(RxTools.mdFiveSum(pMove.AssetFileNameStr)) && mAvailable.ContainsValue(pMove));
	}
	/// <summary>
	/// PlayerPrefs key prefixes; the move id is appended, so for move 7 the keys are "mvdc7" and
	/// "mvdt7".
	/// </summary>
	private static string KEYMOVE_COUNT = "mvdc";
	private static string KEYMOVE_DURATION = "mvdt";
	private static string KEYMOVE_ULVL = "ulvl";

	public static int lastMoveId
	{
		get
		{
			// Returns 1 when no move has been stored yet.
			return PlayerPrefs.GetInt("LastMoveId", 1);
		}
	}

	/// <summary>
	/// Ignores ids of 0 or less. Otherwise it increments the view count (for example, "mvdc7" goes
	/// from 2 to 3), records the id as the last move, saves, and starts the view timer.
	/// </summary>
	public static void StoreLastMoveId(int pId)
	{
        if (pId > 0)
        {
            string lKey = KEYMOVE_COUNT + pId;
            int lCount = PlayerPrefs.HasKey(lKey) ? PlayerPrefs.GetInt(lKey) : 0;
            lCount++;
            PlayerPrefs.SetInt(lKey, lCount);
            PlayerPrefs.SetInt("LastMoveId", pId);
            PlayerPrefs.Save();

			StartViewTime(pId);
        }
	}

	/// <summary>
	/// One timer is shared by all moves, so starting a view for one move replaces the timer of the
	/// previous one.
	/// </summary>
	private static float mViewTimeStart = 0f;
	private static int mViewMoveId = 0;
	public static void StartViewTime(int pId)
	{
		mViewMoveId = pId;
		mViewTimeStart = Time.time;
	}

	public static float viewTimeDuration()
	{
		return Time.time - mViewTimeStart;
	}

	/// <summary>
	/// Adds the running session time to the move's stored mViewDuration; if the move is not cached,
	/// only the session time is returned.
	/// </summary>
	public static float totalViewTimeDuration()
	{
		RxMoveInfo lMove = mThis.GetMove(mViewMoveId);
		if (lMove == null)
		{
			return Time.time - mViewTimeStart;
		}
		return Time.time - mViewTimeStart + lMove.mViewDuration;
	}

	/// <summary>
	/// Adds the time since StartViewTime to the stored total. For example, 40 seconds stored plus
	/// 15 elapsed saves 55, after which the cached move refreshes its own duration.
	/// </summary>
	public static void EndViewTime()
	{
		string lKeyDuration = KEYMOVE_DURATION + mViewMoveId;
		float lDurationToDate = PlayerPrefs.HasKey(lKeyDuration) ? PlayerPrefs.GetFloat(lKeyDuration) : 0;
		lDurationToDate += (Time.time - mViewTimeStart);
		PlayerPrefs.SetFloat(lKeyDuration, lDurationToDate);
		PlayerPrefs.Save();

		if (mThis != null)
		{
			RxMoveInfo lMove = mThis.GetMove(mViewMoveId);
			if (lMove != null)
			{
				lMove.UpdateUseDuration();
			}
		}
	}

	public static float GetViewDuration(int pId)
	{
		string lKeyDuration = KEYMOVE_DURATION + pId;
		// A move that was never viewed reports 0.
		float lDurationToDate = PlayerPrefs.HasKey(lKeyDuration) ? PlayerPrefs.GetFloat(lKeyDuration) : 0;
		return lDurationToDate;
	}

	public static int GetViewCount(int pId)
	{
		string lKey = KEYMOVE_COUNT + pId;
		int lTotal = PlayerPrefs.HasKey(lKey) ? PlayerPrefs.GetInt(lKey) : 0;
		return lTotal;
	}
}
