/*
 * Tests the app's data layer directly: parsing move and training records, rejecting malformed
 * records, launch parameters, language switching, the device-bound unlock file, cached resource
 * textures, and the database built from the bundled data. Each test first calls TestApp.Start, so
 * the shared application, its database and the global language are in place. Tests that change
 * global state (language, device id, the database singleton, the resource list) restore it in a
 * finally block, because later tests in the same run read that state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// The app's records and texts: moves, trainings, launch parameters, the unlock file, the
/// language, and the database built from the data.
public class DataTests
{
	const string Record = "<I>id=7;name=Inside cut;desc=Cut to the #.;cat=BASIS BEWEGINGEN   (kap);skl=MOVES;stp=MOVE;lvl=2;mm=G2_MASTER_THE_BALL;fname=Kap7;grp=CB,SBO;opp=y;pcnt=3;flm=8;olm=9;oflm=0;orlm=12;</I>";

	/// <summary>
	/// Wraps records in the CHANNEL root that the XML constructor of RxMoveInfo takes.
	/// </summary>
	static string Xml(string pChannel) { return "<?xml version=\"1.0\"?><CHANNEL>" + pChannel + "</CHANNEL>"; }

	[Fact]
	public void AMoveRecordGivesItsFieldsDefaultsLinksAndCategories()
	{
		TestApp.Start();
		RxMoveInfo lMove = new RxMoveInfo(7, Xml(Record));
		Assert.True(lMove.isValid);
		Assert.Equal("Inside cut", lMove.Name);
		Assert.Equal(2, lMove.Level);
		// The record has no sub-level field, so the expected value is the default of -1.
		Assert.Equal(-1, lMove.SubLevel);
		// The padded text "BASIS BEWEGINGEN   (kap)" is expected to map to BASIS_BEWEGINGEN_KAP,
		// with the run of spaces and the parentheses dropped.
		Assert.Equal(TCategoryType.BASIS_BEWEGINGEN_KAP, lMove.CategoryType);
		Assert.Equal(TMMMType.G2_MASTER_THE_BALL, lMove.MMMType);
		Assert.True(lMove.HasOpponent);
		Assert.False(lMove.HasFriendly);
		Assert.Equal(3, lMove.linkedMoveCount);
		// The lowercase "sbo" still matches the grp entry SBO, while TA, which is not in
		// grp=CB,SBO, does not.
		Assert.True(lMove.ContainsCategory("sbo"));
		Assert.False(lMove.ContainsCategory("TA"));
		// Each grp code becomes its English name, joined by commas in the order of the list.
		Assert.Equal("Cutback,Skills to beat an opponent", lMove.CategoryTypeStr);
		Assert.Equal("kap7g.unity3d", lMove.AssetFileNameStr);
	}

	[Fact]
	public void MalformedRecordsGiveNoMove()
	{
		TestApp.Start();
		Assert.False(new RxMoveInfo(7, Xml("<I>id=7;name=Open")).isValid);
		Assert.False(new RxMoveInfo(7, Xml("<I></I>")).isValid);
		Assert.False(new RxMoveInfo(7, "<CHANNEL><I>id=7;</I>").isValid);
		Assert.False(new RxMoveInfo(500).isValid);
		// Both parts are dropped: one has no '=', and one has an empty name.
		Assert.Empty(RxConversion.StringToParams("no assignment;=7;"));
	}

	[Fact]
	public void ATrainingRecordGivesItsFieldsAndCategoryName()
	{
		TestApp.Start();
		// There is no pf1 field, yet PlayForm1Str is expected to be "2 v 2". The codes P,KT come
		// out as "Kicking technique/Passing", which is not the order of the codes.
		RxTraining lTraining = new RxTraining("id=3;sc=TURN AWAY;cat=P,KT;opp=Y;pcnt=1003;name=TRAINING 3;ex1=228;pf2=3 v 3;");
		Assert.Equal("TRAINING 3", lTraining.Name);
		Assert.True(lTraining.HasOpponent);
		Assert.Equal(1003, lTraining.PlayerCount);
		Assert.Equal(228, lTraining.Exercise1MoveId);
		Assert.Equal("2 v 2", lTraining.PlayForm1Str);
		Assert.Equal("3 v 3", lTraining.PlayForm2Str);
		Assert.Equal("Kicking technique/Passing", lTraining.CategoryName);
	}

	[Fact]
	public void TheLaunchParametersAreReadAtStart()
	{
		TestApp.Start();
		// The values stay URL-escaped ("Met%20Aanloop"), and the bare '%' in 99% is kept as it is.
		Hashtable lParameters = RxApplication.Parameters;
		Assert.Equal("4097", lParameters["APPID"]);
		Assert.Equal("Met%20Aanloop", lParameters["MNAME"]);
		Assert.Equal("99%", lParameters["HEIGHT"]);
		Assert.Equal("rxviewer_test.unity3d", lParameters["FILE"]);
		Assert.Equal("CH", lParameters["LANGID"]);
	}

	[Fact]
	public void ALanguageSwitchReloadsTheTexts()
	{
		TestApp.Start();
		try
		{
			// Setting the static language field alone is enough for both the UI texts and the move
			// names to come back in NL.
			RxApplication.mLanguageStr = "NL";
			Assert.Equal("Omschrijving", RxTranslations.Get("button_desc"));
			Assert.StartsWith("Kapbeweging", new RxMoveInfo(1).Name);
			RxApplication.mLanguageStr = "EN";
			Assert.Equal("Description", RxTranslations.Get("button_desc"));
		}
		finally
		{
			RxApplication.mLanguageStr = "CH";
		}
		// After the switch back to CH, the text is still "Description", so CH is expected to give
		// the English texts.
		Assert.Equal("Description", RxTranslations.Get("button_desc"));
	}

	/// The shop's unlock file holds a checksum of the device: on another device it counts nothing.
	[Fact]
	public void TheUnlockFileUnlocksTheShopMovesOnItsOwnDeviceOnly()
	{
		TestApp.Start();
		RxMoveDatabase lApp = RxMoveDatabase.mThis;
		string lDevice = Player.DeviceId;
		try
		{
			// The file is deleted first, so the new database starts with no unlock.
			string lFile = Path.Combine(Application.persistentDataPath, RxStoreKit.mThis.downloadFolder, "T3Sports3DlLtd");
			if (File.Exists(lFile)) { File.Delete(lFile); }
			RxMoveDatabase lDatabase = new RxMoveDatabase();
			RxMoveInfo lLocked = lDatabase.GetMove(122);
			Assert.True(lDatabase.Islocked(lLocked));
			Assert.Equal(0, lDatabase.GetUnlockCount());

			// SaveAvailable writes the unlock file. After that, move 122 is open and the unlock
			// count is 1.
			lDatabase.SaveAvailable();
			Assert.False(lDatabase.Islocked(lLocked));
			Assert.True(lDatabase.Islocked(lDatabase.GetMove(1)));
			Assert.Equal(1, lDatabase.GetUnlockCount());

			// Under another device id, the same file no longer matches, so GetUnlockCount reads 0.
			Player.DeviceId = "another-device";
			Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, RxStoreKit.mThis.downloadFolder));
			File.Copy(lFile, Path.Combine(Application.persistentDataPath, RxStoreKit.mThis.downloadFolder, "T3Sports3DlLtd"), true);
			Assert.Equal(0, lDatabase.GetUnlockCount());
			File.Delete(lFile);
		}
		finally
		{
			Player.DeviceId = lDevice;
			// The singleton is put back so that later tests use the app's database.
			RxMoveDatabase.mThis = lApp;
		}
	}

	/// A texture of a resource set is loaded on the first ask and handed out on every later one.
	[Fact]
	public void AResourceSetHandsOutItsTextureOnEveryAsk()
	{
		TestApp.Start();
		// A single resource set lists loading and ipage_sm. The list is reset to null in finally
		// so other tests do not see it.
		RxResourceHandler.mInfoList = RxResourceHandler.Init(new List<string> { "name=menu;id=1;list=loading,ipage_sm;" });
		try
		{
			Texture lFirst = RxResourceHandler.GetOrAddTexture("loading");
			Assert.NotNull(lFirst);
			// The second ask returns the cached instance, not a new load.
			Assert.Same(lFirst, RxResourceHandler.GetOrAddTexture("loading"));
		}
		finally
		{
			RxResourceHandler.mInfoList = null;
		}
	}

	[Fact]
	public void TheDatabaseHoldsTheTreesOfTheData()
	{
		TestApp.Start();
		RxMoveDatabase lDatabase = RxApplication.mThis.mDatabase;
		Assert.Equal(1, lDatabase.GetSkillsCount());
		List<RxMoveCategory> lSkills = lDatabase.GetSkills();
		// The three skill categories hold 11 + 10 + 10 = 31 moves, the same count the complete
		// move list has at 445.
		Assert.Equal(new[] { 11, 10, 10 }, lSkills.ConvertAll(c => c.Count));
		Assert.Equal(26, lDatabase.GetTrainings().Count);
		Assert.Equal(2, lDatabase.GetMMM().Count);
		Assert.Equal(31, RxMoveDatabase.mCompleteMoveList.Count);

		RxMoveInfo lLocked = lDatabase.GetMove(122);
		// Move 122 sits at level 26. It is locked both by its own flag and by the Islocked check
		// of a fresh database.
		Assert.Equal(26, lLocked.Level);
		Assert.True(lLocked.Locked && new RxMoveDatabase().Islocked(lLocked));
		Assert.False(lDatabase.GetMove(1).Locked);
		// Points mThis at the app's database, not at the one created at 449.
		RxMoveDatabase.mThis = lDatabase;

		// The data holds exactly one shop item, the level pack, and GetShopItems hands out that
		// same instance.
		RxShopItem lItem = Assert.Single(RxMoveDatabase.appShopItemList);
		Assert.Equal("drillviewer.levelpack1", lItem.bundleId);
		Assert.Same(lItem, Assert.Single(lDatabase.GetShopItems()));
	}

	[Fact]
	public void EveryTextTheMenuAndViewerDrawForTheDataIsTranslated()
	{
		TestApp.Start();
		RxMoveDatabase lDatabase = RxApplication.mThis.mDatabase;
		List<string> lTexts = new List<string>();
		foreach (RxMoveCategory lCategory in lDatabase.GetSkills())
		{
			lTexts.AddRange(new[] { lCategory.Name, lCategory.Description, RxTranslations.Get("cat", RxMoveInfo.TypeToStr(lCategory.Category)), RxTranslations.Get("desc", RxMoveInfo.TypeToStr(lCategory.Category)) });
		}
		foreach (RxMoveCategory lLevel in lDatabase.GetTrainings())
		{
			lTexts.AddRange(new[] { lLevel.Name, RxTranslations.Get("desc", lLevel.Group) });
		}
		foreach (RxMoveCategory lMMM in lDatabase.GetMMM())
		{
			lTexts.AddRange(new[] { lMMM.Name, lMMM.Description });
		}
		foreach (RxMoveInfo lMove in RxMoveDatabase.mCompleteMoveList.Values)
		{
			lTexts.AddRange(new[] { lMove.Name, lMove.Description, lMove.CategoryStr, lMove.CategoryTypeStr });
		}
		// A text that contains Unknown_ counts as untranslated for this test.
		Assert.All(lTexts, t => Assert.DoesNotContain("Unknown_", t));
	}
}
