/*
 * Drives the viewer page through the app TestApp starts, clicking what the simulated player drew,
 * stepping player time and checking the animation, camera, textures and move database. Open walks
 * from the menu categories to a move and waits for HandleNormalState, Rate measures playback speed
 * and Texture reads what an object shows. The app keeps running between tests, so tests that
 * change reachability or the move list put them back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The viewer page, opened from the menu: playing, the controls, linked moves, downloads and the way back.
public class ViewerTests
{
	static RxHandlerViewerPage Viewer { get { return RxHandlerViewerPage.mThis; } }

	/// Opens a move of a category's first level from the menu and waits until it plays.
	static void Open(string pMoveStr, string pCategoryStr = "Basic moves (cut)", string pLevelStr = "1")
	{
		// The app is shared across tests and may still show a viewer or a deeper menu level, so
		// the walk starts from the categories.
		TestApp.Start();
		TestApp.ShowCategories();
		TestApp.Click(pCategoryStr, "RxCategoryLabel");
		TestApp.Click(pLevelStr, "RxCategoryLabel");
		TestApp.Click(pMoveStr, "RxLabelValue");
		RunUntil(() => Viewer.mStates.IsState("HandleNormalState"));
	}

	static void RunUntil(Func<bool> pDone)
	{
		// At most 200 frames of 0.05 s, ten seconds of player time; a failure reports the viewer's
		// current state.
		for (int i = 0; i < 200 && !pDone(); i++) { Player.Run(0.05f); }
		Assert.True(pDone(), Viewer.mStates.GetCurrentState());
	}

	static float Rate()
	{
		// Speed is animation time gained per second of player time: a gain from 0.10 to 0.20 over
		// the 0.4 s run gives 0.25.
		float lTime = Viewer.GetAnimTime();
		Player.Run(0.4f);
		return (Viewer.GetAnimTime() - lTime) / 0.4f;
	}

	static string Texture(string pObjectStr)
	{
		// The name of the main texture of the object's first shared material, or null when it has
		// none.
		Texture lTexture = GameObject.Find(pObjectStr).renderer.sharedMaterials[0].mainTexture;
		return lTexture == null ? null : lTexture.name;
	}

	[Fact]
	public void TheMovePlaysAtTheChosenSpeedAndPauseStepsSliderAndStopSetItsTime()
	{
		Open("Cutback 1");
		Assert.Equal(1, Viewer.MoveId);
		float lNormal = Rate();
		Assert.InRange(lNormal, 0.2f, 0.3f);
		TestApp.Click("texture:play_quarter");
		// Quarter speed is accepted between a fifth and a third of the measured normal rate.
		Assert.InRange(Rate(), lNormal / 5, lNormal / 3);

		TestApp.Click("texture:Pause");
		Assert.Equal(0f, Rate());
		float lTime = Viewer.GetAnimTime();
		TestApp.Click("texture:play_stepfwd");
		TestApp.Click("texture:play_stepfwd");
		TestApp.Click("texture:play_steprwd");
		// Two steps forward and one back leave the time one step of 0.005 later, compared to three
		// decimal places.
		Assert.Equal(lTime + 0.005f, Viewer.GetAnimTime(), 3);
		DrawEntry lSlider = Player.DrawList.Find(e => e.Kind == "slider");
		// A click three quarters along the slider is expected to set the time between 0.65 and
		// 0.85.
		Player.Click(lSlider.Rect.x + lSlider.Rect.width * 0.75f, lSlider.Rect.y + lSlider.Rect.height / 2);
		Player.Run(0.1f);
		Assert.InRange(Viewer.GetAnimTime(), 0.65f, 0.85f);

		TestApp.Click("texture:Play_Normal");
		// Playing again after the pause keeps the quarter speed chosen earlier.
		Assert.InRange(Rate(), lNormal / 5, lNormal / 3);
		TestApp.Click("texture:Back");
		Assert.InRange(Viewer.GetAnimTime(), 0f, 0.1f);
		TestApp.Click("texture:Stop");
		// Stop sets the time to zero and halts playback; playing afterwards is expected at the
		// normal rate again.
		Assert.Equal(0f, Viewer.GetAnimTime());
		Assert.Equal(0f, Rate());
		TestApp.Click("texture:Play_Normal");
		Assert.InRange(Rate(), 0.2f, 0.3f);
	}

	[Fact]
	public void TheCameraButtonCyclesItsTargetsAndTheZoomButtonsMoveIt()
	{
		Open("Cutback 1");
		// The label counts camera targets out of four; four clicks in all wrap back to the first.
		Assert.True(TestApp.Shows("1/4"));
		TestApp.Click("texture:Control_Window");
		Assert.True(TestApp.Shows("2/4"));
		for (int i = 0; i < 3; i++) { TestApp.Click("texture:Control_Window"); }
		Assert.True(TestApp.Shows("1/4"));

		Transform lCamera = RxApplication.Camera.transform;
		// The camera's distance from the origin, which each zoom must change by more than 0.1
		// within half a second.
		float lDistance = lCamera.position.magnitude;
		TestApp.Click("texture:Zoom_In");
		Player.Run(0.5f);
		Assert.True(lCamera.position.magnitude < lDistance - 0.1f);
		lDistance = lCamera.position.magnitude;
		TestApp.Click("texture:Zoom_Out");
		Player.Run(0.5f);
		Assert.True(lCamera.position.magnitude > lDistance + 0.1f);
	}

	[Fact]
	public void InfoShowsTheDescriptionHintAndMistakesInTurn()
	{
		Open("Cutback 1");
		// Info shows the description, its buttons switch to the hint and the common mistakes, and
		// a second Info click hides them.
		TestApp.Click("texture:Info");
		Assert.True(TestApp.Shows("Practise this move slowly first, then at speed."));
		TestApp.Click("Hint");
		Assert.True(TestApp.Shows("Keep the ball close to your foot."));
		TestApp.Click("Common mistakes");
		Assert.True(TestApp.Shows("Stepping too far past the ball."));
		TestApp.Click("texture:Info");
		Assert.False(TestApp.Shows("Stepping too far past the ball."));
	}

	[Fact]
	public void StepByStepPausesAtEachStepUntilOkAndTheFootButtonMirrorsItsSides()
	{
		Open("Cutback 1");
		TestApp.Click("texture:StepByStep");
		// Each step stops playback and shows its text until OK is clicked, which resumes play up
		// to the next step.
		RunUntil(() => Viewer.mStates.IsState("HandleResumeStepsState"));
		Assert.True(TestApp.Shows("Put your standing foot beside the ball."));
		Assert.Equal(0f, Rate());
		TestApp.Click("OK");
		RunUntil(() => Viewer.mStates.IsState("HandleResumeStepsState"));
		Assert.True(TestApp.Shows("Cut the ball to the left with the inside of your foot."));

		// Change_Foot mirrors the camera and swaps left and right in the step text; ReplaceCodecs
		// turns "$$, then ##" into "anticlockwise, then clockwise" while mirrored and the reverse
		// otherwise.
		TestApp.Click("texture:Change_Foot");
		Assert.True(RxApplication.RxCamera.mMirror);
		Assert.True(TestApp.Shows("Cut the ball to the right with the inside of your foot."));
		Assert.Equal("anticlockwise, then clockwise", RxTools.ReplaceCodecs("$$, then ##"));
		TestApp.Click("texture:Change_Foot");
		Assert.False(RxApplication.RxCamera.mMirror);
		Assert.Equal("clockwise, then anticlockwise", RxTools.ReplaceCodecs("$$, then ##"));

		TestApp.Click("OK");
		RunUntil(() => Viewer.mStates.IsState("HandleResumeStepsState"));
		Assert.True(TestApp.Shows("Speed up and take the ball with you."));
		TestApp.Click("OK");
		// OK on the last step returns to normal playback and takes the step text away.
		RunUntil(() => Viewer.mStates.IsState("HandleNormalState"));
		Assert.False(TestApp.Shows("Speed up and take the ball with you."));
	}

	[Fact]
	public void TheShirtButtonChangesTheShirtAndWalkLinesShowNumberIconsThatPickAPlayer()
	{
		Open("Cutback 1");
		Assert.Equal("billboard1_512", Texture("Footballer_High01"));
		TestApp.Click("texture:Change_Shirt");
		Player.Run(0.2f);
		Assert.Equal("billboard2_512", Texture("Footballer_High01"));

		Assert.False(TestApp.Shows("texture:1-H"));
		TestApp.Click("texture:walk_lines");
		Player.Run(0.2f);
		Assert.True(TestApp.Shows("texture:1-H"));
		// -1 means no player is picked; clicking the 1-H icon picks player 1 and moves the camera
		// label to 3/4.
		Assert.Equal(-1, Viewer.mShowBipWalkLine);
		TestApp.Click(Player.DrawList.Find(e => e.Kind == "button" && e.Text == "texture:1-H"));
		Assert.Equal(1, Viewer.mShowBipWalkLine);
		Assert.True(TestApp.Shows("3/4"));
		// With a player picked, walk_lines clears the pick and the label returns to 1/4; a further
		// click hides the icons.
		TestApp.Click("texture:walk_lines");
		Assert.Equal(-1, Viewer.mShowBipWalkLine);
		Assert.True(TestApp.Shows("1/4"));
		TestApp.Click("texture:walk_lines");
		Player.Run(0.2f);
		Assert.False(TestApp.Shows("texture:1-H"));
	}

	[Fact]
	public void ALinkedMoveLoadsThatMoveAndTheFootButtonMirrorsTheAds()
	{
		Open("Cutback 1");
		TestApp.Click("texture:lm_frnd");
		// The linked-move button loads move 2 and starts playing it, so its time is past zero.
		RunUntil(() => Viewer.MoveId == 2 && Viewer.mStates.IsState("HandleNormalState"));
		Assert.True(TestApp.Shows("Turn away 2"));
		Assert.True(Viewer.GetAnimTime() > 0f);
		// The stadium's ad texture follows the foot button too, switching between ads1 and ads2.
		Assert.Equal("ads1", Texture("SoccerLeague Stadion/ads"));
		TestApp.Click("texture:Change_Foot");
		Assert.Equal("ads2", Texture("SoccerLeague Stadion/ads"));
		TestApp.Click("texture:Change_Foot");
		Assert.Equal("ads1", Texture("SoccerLeague Stadion/ads"));
	}

	[Fact]
	public void AMissingBundleIsDownloadedAndAFailedDownloadReturnsToTheMenu()
	{
		TestApp.Start();
		RxMoveInfo lMove = RxMoveDatabase.mThis.GetMove(1);
		// With the move's asset file deleted, opening the move has to download it again from the
		// server.
		File.Delete(lMove.AssetDlcPathStr);
		Open("Cutback 1");
		Assert.True(File.Exists(lMove.AssetDlcPathStr));

		TestApp.ShowCategories();
		File.Delete(lMove.AssetDlcPathStr);
		// With the file gone again and no network, opening the move ends back on the menu with a
		// message, closed here so later tests don't see it.
		Player.Reachability = NetworkReachability.NotReachable;
		try
		{
			TestApp.Click("Basic moves (cut)", "RxCategoryLabel");
			TestApp.Click("1", "RxCategoryLabel");
			TestApp.Click("Cutback 1", "RxLabelValue");
			Player.Run(2f);
			Assert.IsType<RxHandlerMenuPage>(TestApp.ActivePage);
			Assert.True(TestApp.Shows("No internet connection"));
			((RxHandlerMenuPage)TestApp.ActivePage).CloseMessage();
		}
		finally
		{
			// Reachability is shared player state, so it is restored even when an assert fails.
			Player.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	/// The download manager with a move whose package the server doesn't hold, put first.
	[Fact]
	public void ADownloadFailsWhenTheConnectionDropsAndABulkDownloadGoesPastAFailingPackage()
	{
		TestApp.Start();
		RxMoveDownloadMgr lDownloads = RxMoveDownloadMgr.mThis;
		int lFirst = RxMoveDatabase.mCompleteMoveList.Keys.First();
		RxMoveInfo lKept = RxMoveDatabase.mCompleteMoveList[lFirst];
		// A fresh entry named "missing" takes the first move's id; the original is kept for the
		// finally block.
		RxMoveInfo lMissing = new RxMoveInfo(lFirst);
		lMissing.mFNameStr = "missing";
		RxMoveDatabase.mCompleteMoveList[lFirst] = lMissing;
		try
		{
			// The connection drops after the download is asked for, before its state runs.
			lDownloads.StartDownload(lFirst);
			Player.Reachability = NetworkReachability.NotReachable;
			Player.Run(0.3f);
			Assert.True(lDownloads.hasFailed);
			Player.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

			// Restarting at StartDownload runs the bulk download, allowed up to 600 frames of 0.05
			// s, thirty seconds, to reach WaitForContinue.
			lDownloads.mStates.Goto("StartDownload");
			for (int i = 0; i < 600 && !lDownloads.mStates.IsState("WaitForContinue"); i++) { Player.Run(0.05f); }
			Assert.Equal("WaitForContinue", lDownloads.mStates.GetCurrentState());
			// The missing package leaves its request set, while every other move must end up with
			// its asset available.
			Assert.True(lMissing.mDownloadRequest);
			Assert.All(RxMoveDatabase.mCompleteMoveList.Values.Where(m => m != lMissing), m => Assert.True(m.isAssetAvailable, m.Name));
		}
		finally
		{
			Player.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Idle and the original entry are put back so later tests see the usual download
			// manager and database.
			lDownloads.mStates.Goto("Idle");
			RxMoveDatabase.mCompleteMoveList[lFirst] = lKept;
		}
	}

	[Fact]
	public void EscapeReturnsToTheMenuBookingTheViewTimeToTheMoveShown()
	{
		Open("Cutback 1");
		TestApp.Click(TestApp.BackButton);
		Player.Run(1.5f);
		// View durations of both moves after leaving the first; only the second may grow while it
		// is shown.
		float lFirst = RxMoveDatabase.GetViewDuration(1);
		float lSecond = RxMoveDatabase.GetViewDuration(2);
		Open("Turn away 2", "Basic moves (turn away)", "2");
		Player.Run(2f);
		// Escape from the viewer goes back to the menu and books the more than 2 s of viewing to
		// move 2.
		Player.Key(KeyCode.Escape);
		Player.Run(1.5f);
		Assert.IsType<RxHandlerMenuPage>(TestApp.ActivePage);
		Assert.True(RxMoveDatabase.GetViewDuration(2) > lSecond + 2f);
		Assert.Equal(lFirst, RxMoveDatabase.GetViewDuration(1));
	}

	[Fact]
	public void OnAWebPlayerTheArrowsTurnTheCameraAndTheBackgroundButtonSwitchesScene()
	{
		TestApp.Start();
		string lData = Path.Combine(TestApp.DataFolder, "web-viewer");
		// A separate start-program process on a web player platform at 1024 by 768, with its own
		// data folder and the shared test server, driven by commands on its standard input.
		using (TestHost lHost = new TestHost("--server", TestApp.ServerURL, "--platform", "WindowsWebPlayer", "--width", "1024", "--height", "768", "--data", lData))
		{
			lHost.Send("wait 8");
			lHost.OpenFirstMove();
			// The screen line starting with "camera " describes the camera, and the left arrow
			// must change it.
			string lCamera = lHost.Screen().Find(l => l.StartsWith("camera "));
			lHost.Click("texture:Arrow_Left");
			Assert.NotEqual(lCamera, lHost.Screen().Find(l => l.StartsWith("camera ")));

			lHost.Click("texture:lm_frnd");
			lHost.Send("wait 5");
			// The linked move plays in the stadium; the background button replaces it with the
			// street scene.
			Assert.Contains("renderer SoccerLeague Stadion -", lHost.Screen());
			lHost.Click("texture:Change_Background");
			lHost.Send("wait 3");
			var lScreen = lHost.Screen();
			Assert.Contains("renderer streetscene(Clone) -", lScreen);
			Assert.DoesNotContain("renderer SoccerLeague Stadion -", lScreen);
		}
	}
}
