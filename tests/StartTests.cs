using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
		Assert.Equal("RxHandlerMenuPage", TestApp.ActivePage.mNameStr);
		TestApp.ShowCategories();
		foreach (string lCategory in new string[] { "Basic moves (cut)", "Basic moves (turn away)", "Single feints" })
		{
			Assert.True(TestApp.Shows(lCategory), lCategory);
		}
	}

	/// Without the shop items the database can't be built: the start ends on the fatal screen.
	[Fact]
	public void AFailedStartEndsOnTheFatalScreenWithItsMessage()
	{
		string lBin = Path.GetDirectoryName(typeof(Scene).Assembly.Location);
		string lCopy = Path.Combine(Path.GetTempPath(), "drillviewer-failed-start-" + System.Guid.NewGuid().ToString("N"));
		foreach (string lFile in Directory.GetFiles(lBin, "*", SearchOption.AllDirectories))
		{
			string lTarget = Path.Combine(lCopy, Path.GetRelativePath(lBin, lFile));
			Directory.CreateDirectory(Path.GetDirectoryName(lTarget));
			File.Copy(lFile, lTarget);
		}
		File.Delete(Path.Combine(lCopy, "Resources", "contents.xml"));

		ProcessStartInfo lStart = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string lArg in new string[] { Path.Combine(lCopy, "Host.dll"), "--platform", "Android", "--width", "800", "--height", "480", "--dpi", "240", "--data", Path.Combine(lCopy, "data") })
		{
			lStart.ArgumentList.Add(lArg);
		}
		using (Process lHost = Process.Start(lStart))
		{
			lHost.StandardInput.Write("wait 4\nscreen\nquit\n");
			lHost.StandardInput.Close();
			lHost.ErrorDataReceived += (s, e) => { };
			lHost.BeginErrorReadLine();
			string lScreen = lHost.StandardOutput.ReadToEnd();
			Assert.True(lHost.WaitForExit(60000));
			Assert.Contains("Fatal error : (RxState: RxApplication:exception in Update state:StateInitManager", lScreen);
			Assert.Contains("NullReferenceException", lScreen);
		}
		Directory.Delete(lCopy, true);
	}
}
