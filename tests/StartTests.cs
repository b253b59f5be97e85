using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// The start: the init manager, the app's states up to the menu, and a failed start.
public class StartTests
{
	[Fact]
	public void InitCallbacksRunByPriorityWithTheirTagAndData()
	{
		RxCallbackManager lManager = new RxCallbackManager();
		List<string> lCalls = new List<string>();
		RxObjectCallback.Callback lCallback = (pTagStr, pUserData) => lCalls.Add(pTagStr + ":" + pUserData);
		lManager.Add("audio", 5, "a", lCallback);
		lManager.Add("net", 1, "n", lCallback);
		lManager.Add("gfx", 3, null, lCallback);

		lManager.Sort();
		lManager.Handle();

		Assert.Equal(new[] { "net(1):n", "gfx(3):", "audio(5):a" }, lCalls);
	}

	[Fact]
	public void TheAppStartsIntoTheMenuShowingTheCategoriesOfTheData()
	{
		TestApp.Start();
		Assert.True(RxApplication.mStates.IsState("StateNormal"));
		TestApp.ShowCategories();
		Assert.Equal("RxHandlerMenuPage", TestApp.ActivePage.mNameStr);
		foreach (string lCategory in new string[] { "Basic moves (cut)", "Basic moves (turn away)", "Single feints" })
		{
			Assert.True(TestApp.Shows(lCategory), lCategory);
		}
	}

	/// Without the shop items the database can't be built: the start ends on the fatal screen.
	[Fact]
	public void AFailedStartEndsOnTheFatalScreenWithItsMessage()
	{
		string lBin = AppContext.BaseDirectory;
		string lCopy = Path.Combine(Path.GetTempPath(), "drillviewer-failed-start-" + Guid.NewGuid().ToString("N"));
		foreach (string lFile in Directory.GetFiles(lBin, "*", SearchOption.AllDirectories))
		{
			string lTarget = Path.Combine(lCopy, Path.GetRelativePath(lBin, lFile));
			Directory.CreateDirectory(Path.GetDirectoryName(lTarget));
			File.Copy(lFile, lTarget);
		}
		File.Delete(Path.Combine(lCopy, "Resources", "contents.xml"));
		using (TestHost lHost = new TestHost(lCopy, new[] { "--platform", "Android", "--width", "800", "--height", "480", "--dpi", "240", "--data", Path.Combine(lCopy, "data") }))
		{
			lHost.Send("wait 4");
			string lScreen = string.Join("\n", lHost.Screen());
			Assert.Contains("Fatal error : (RxState: RxApplication:exception in Update state:StateInitManager", lScreen);
			Assert.Contains("NullReferenceException", lScreen);
		}
		Directory.Delete(lCopy, true);
	}

	/// On desktops and web players a screen above 960 pixels is drawn scaled up from the design size.
	[Fact]
	public void OnAWebPlayerAScreenAbove960PixelsIsHiRes()
	{
		RxApplicationSettings lSettings = new RxApplicationSettings();
		try
		{
			Player.Platform = RuntimePlatform.WindowsWebPlayer;
			Player.ScreenWidth = 1920;
			Player.ScreenHeight = 1080;
			lSettings.Init(RxApplicationSettings.TSimPlatform.NONE);
			Assert.True(lSettings.IsHiRes);
			Player.ScreenWidth = 800;
			Player.ScreenHeight = 600;
			lSettings.Init(RxApplicationSettings.TSimPlatform.NONE);
			Assert.False(lSettings.IsHiRes);
		}
		finally
		{
			Player.Platform = RuntimePlatform.Android;
			Player.ScreenWidth = 800;
			Player.ScreenHeight = 480;
		}
	}

	/// A tablet asks the server for its settings; when that fails the start ends on the fatal screen.
	[Fact]
	public void AFailedSettingsRequestEndsOnTheFatalScreen()
	{
		string lData = Path.Combine(Path.GetTempPath(), "drillviewer-no-server-" + Guid.NewGuid().ToString("N"));
		using (TestHost lHost = new TestHost("--platform", "WindowsWebPlayer", "--width", "1024", "--height", "768", "--data", lData, "--server", "http://127.0.0.1:" + TestProcesses.FreePort()))
		{
			lHost.Send("wait 5");
			Assert.Contains("\"Fatal error : (could not load settings (http://www.drillviewer.example/rxdbt2/userdb_getsettings.php))\"", string.Join("\n", lHost.Screen()));
		}
	}
}
