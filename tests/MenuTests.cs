/*
 * Drives the main menu through TestApp's simulated clicks and Player.Run frame steps. It covers
 * category to level to move to viewer and back, info dialogs, the shop of a locked move, the
 * store's buy and restore flows, a second start in a TestHost driven by text commands, and the
 * internet error dialog. Clicks find drawn entries by their text and style in Player.DrawList.
 * Runs advance simulated seconds so that transitions and state changes finish before the next
 * check.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// The main menu page: categories, levels, moves, info dialogs, the shop and the store.
public class MenuTests
{
	/// <summary>
	/// The cast only holds while the menu page is the active page.
	/// </summary>
	static RxHandlerMenuPage Menu { get { return (RxHandlerMenuPage)TestApp.ActivePage; } }

	[Fact]
	public void ACategoryShowsItsLevelsALevelItsMovesAndAMoveOpensTheViewer()
	{
		TestApp.Start();
		TestApp.ShowCategories();
		TestApp.Click("Basic moves (cut)", "RxCategoryLabel");
		Assert.True(TestApp.Shows("Training level 1"));
		Assert.False(TestApp.Shows("Training level 3"));
		// Every move has its three stars, so each level tile shows the earned star.
		Assert.True(TestApp.Shows("texture:star2"));
		Assert.False(TestApp.Shows("texture:star1"));
		TestApp.Click("1", "RxCategoryLabel");
		Assert.True(TestApp.Shows("Cutback 1"));
		Assert.False(TestApp.Shows("Turn away 2"));
		// The count is read before opening, so the check at 512 proves that the open counted
		// exactly once.
		int lViews = RxMoveDatabase.GetViewCount(1);

		TestApp.Click("Cutback 1", "RxLabelValue");
		Assert.IsType<RxHandlerViewerPage>(TestApp.ActivePage);
		Assert.Equal(1, RxApplication.mThis.mDatabase.mSelectedMoveId);
		Assert.Equal(lViews + 1, RxMoveDatabase.GetViewCount(1));
		// Two seconds let the viewer reach its normal state. The animation time then grows over
		// another 0.5 s, which shows playback.
		Player.Run(2f);
		Assert.True(RxHandlerViewerPage.mThis.mStates.IsState("HandleNormalState"));
		float lTime = RxHandlerViewerPage.mThis.GetAnimTime();
		Player.Run(0.5f);
		Assert.True(RxHandlerViewerPage.mThis.GetAnimTime() > lTime);
		Assert.True(TestApp.Shows("Cutback 1"));

		TestApp.Click(TestApp.BackButton);
		Player.Run(1.5f);
		Assert.IsType<RxHandlerMenuPage>(TestApp.ActivePage);
		// The viewer ran 2 + 0.5 = 2.5 simulated seconds, so the recorded duration is above 2.
		Assert.True(RxMoveDatabase.GetViewDuration(1) > 2f);
		TestApp.Click(TestApp.BackButton);
		Assert.True(TestApp.Shows("Training level 1"));
	}

	[Fact]
	public void AnInfoSpotOpensItsDialogWhoseButtonActsAsTheTap()
	{
		TestApp.Start();
		TestApp.ShowCategories();
		TestApp.ClickInfo("Basic moves (cut)", "RxCategoryLabel");
		Assert.True(TestApp.Shows("Moves of the category basic moves (cut)."));
		TestApp.Click("View");
		Assert.True(TestApp.Shows("Training level 1"));

		TestApp.ClickInfo("1", "RxCategoryLabel");
		Assert.True(TestApp.Shows("Moves of level 1."));
		TestApp.Click("View");
		Assert.True(TestApp.Shows("Cutback 1"));

		// The selected move's info spot opens a dialog with the move's large label, and btn_quit
		// closes it.
		TestApp.ClickInfo("texture:sel_btn_unlocked", null);
		Assert.NotNull(TestApp.Find("Cutback 1", "RxLabelXL"));
		TestApp.Click("texture:btn_quit");
	}

	[Fact]
	public void ALockedMoveOpensTheShopAndTheStoreUnlocksOnlyWhatIsPaid()
	{
		TestApp.Start();
		TestApp.ShowCategories();
		TestApp.Click("Basic moves (turn away)", "RxCategoryLabel");
		DrawEntry lLastPage = null;
		// The last ipage1 entry drawn is the last page dot, and clicking it shows the page that
		// holds level 26.
		foreach (DrawEntry lEntry in Player.DrawList) { if (lEntry.Text == "texture:ipage1") { lLastPage = lEntry; } }
		TestApp.Click(lLastPage);
		TestApp.Click("26", "RxCategoryLabel");
		TestApp.Click("Turn away 26", "RxLabelValue");
		// A locked move keeps the menu page and shows the shop dialog instead of opening the
		// viewer.
		Assert.IsType<RxHandlerMenuPage>(TestApp.ActivePage);
		Assert.True(TestApp.Shows("Superstar level"));

		RxHandlerMenuPage lMenu = Menu;
		RxMoveInfo lMove = RxApplication.mThis.mDatabase.GetMove(122);
		// The buy flow is entered by setting the requested item and jumping the state machine
		// directly. Nothing is paid, so OK leaves the move locked.
		lMenu.mIOSRequestedShopItem = RxMoveDatabase.appShopItemList[0];
		lMenu.mStates.Goto("IOSStoreBuy");
		Player.Run(0.3f);
		Assert.True(TestApp.Shows("Cancel"));
		TestApp.Click("OK");
		Assert.True(RxApplication.mThis.mDatabase.Islocked(lMove));

		// A restore with nothing paid also leaves the move locked, and the shop appears again.
		lMenu.mStates.Goto("IOSRestorePurchase");
		Player.Run(0.3f);
		TestApp.Click("OK");
		Assert.True(RxApplication.mThis.mDatabase.Islocked(lMove));
		TestApp.Click("Turn away 26", "RxLabelValue");
		Assert.True(TestApp.Shows("Superstar level"));
		TestApp.Click("texture:btn_quit");
		Assert.False(TestApp.Shows("Superstar level"));

		BillingService.SetPaid("drillviewer.levelpack1");
		try
		{
			lMenu.mStates.Goto("IOSRestorePurchase");
			Player.Run(0.3f);
			Assert.True(TestApp.Shows("Unlocked"));
			TestApp.Click("OK");
			Assert.False(RxApplication.mThis.mDatabase.Islocked(lMove));
			TestApp.Click("Turn away 26", "RxLabelValue");
			Assert.IsType<RxHandlerViewerPage>(TestApp.ActivePage);
			Player.Run(1f);
		}
		finally
		{
			BillingService.Clear();
		}

		// The next start on the same data: a web player, whose page dots lie below the pages.
		string lData = Path.Combine(TestApp.DataFolder, "next-start");
		// The unlock file is copied into the new data folder, so the second start sees the
		// purchase.
		string lUnlock = Path.Combine(RxStoreKit.mThis.downloadFolder, "T3Sports3DlLtd");
		Directory.CreateDirectory(Path.Combine(lData, RxStoreKit.mThis.downloadFolder));
		File.Copy(Path.Combine(Application.persistentDataPath, lUnlock), Path.Combine(lData, lUnlock));
		using (TestHost lHost = new TestHost("--server", TestApp.ServerURL, "--platform", "WindowsWebPlayer", "--width", "1024", "--height", "768", "--data", lData))
		{
			lHost.Send("wait 6");
			lHost.Click("Basic moves (turn away)", "RxCategoryLabel");
			lHost.Send("wait 1");
			lHost.Click("texture:ipage1");
			lHost.Send("wait 1");
			Assert.Contains("\"26\" RxCategoryLabel", string.Join("\n", lHost.Screen()));
			// A drag to the right turns the page so that level 26 leaves the screen, and the drag
			// back returns it.
			lHost.Send("drag 100 300 900 300");
			lHost.Send("wait 2");
			Assert.DoesNotContain("\"26\" RxCategoryLabel", string.Join("\n", lHost.Screen()));
			lHost.Send("drag 900 300 100 300");
			lHost.Send("wait 2");
			lHost.Click("26", "RxCategoryLabel");
			lHost.Send("wait 1");
			lHost.Click("Turn away 26", "RxLabelValue");
			lHost.Send("wait 5");
			// Pause on screen means the viewer opened, so the purchase still holds after a
			// restart.
			Assert.Contains("Pause", string.Join("\n", lHost.Screen()));
		}
	}

	[Fact]
	public void ADownloadFailureIsShownOnceAndCleared()
	{
		TestApp.Start();
		TestApp.ShowCategories();
		// Sets the flag as a download failure would. One 0.2 s run consumes it, so the dialog is
		// raised once.
		RxHandlerMenuPage.mShowInternetError = true;
		Player.Run(0.2f);
		Assert.False(RxHandlerMenuPage.mShowInternetError);
		Assert.True(TestApp.Shows("No internet connection"));
		// Cancel lies fully to the left of OK.
		Assert.True(TestApp.Find("Cancel").Rect.xMax <= TestApp.Find("OK").Rect.x);
		TestApp.Click("Cancel");
		Assert.False(TestApp.Shows("No internet connection"));
	}
}
