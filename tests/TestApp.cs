using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the app keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The app started once for all tests, as the start program starts it (its scene, a phone-sized
/// Android screen, the server replacement), and the input a user gives it.
public static class TestApp
{
	public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "drillviewer-tests-" + Guid.NewGuid().ToString("N"));
	public static string ServerURL;
	static bool mStarted;

	public static void Start()
	{
		if (mStarted) { return; }
		mStarted = true;
		ServerURL = TestProcesses.StartServer(Path.Combine(DataFolder, "server"));
		Environment.SetEnvironmentVariable(Player.HostMapVariable, ServerURL);
		Player.Reset();
		Player.Platform = RuntimePlatform.Android;
		Player.ScreenWidth = 800;
		Player.ScreenHeight = 480;
		Player.Dpi = 240;
		Player.DataFolder = DataFolder;
		Scene.Build();
		for (int i = 0; i < 400 && !RxApplication.mStates.IsState("StateNormal"); i++) { Player.Run(0.05f); }
		Player.Run(0.5f);
	}

	public static DrawEntry Find(string pText, string pStyle = null)
	{
		foreach (DrawEntry lEntry in Player.DrawList)
		{
			if (lEntry.Text == pText && (pStyle == null || lEntry.Style == pStyle)) { return lEntry; }
		}
		return null;
	}

	public static bool Shows(string pText) { return Find(pText) != null; }

	/// The way back: the menu's and the viewer's back button.
	public static DrawEntry BackButton
	{
		get { return Player.DrawList.Find(e => e.Kind == "button" && e.Style == "RxMenuBarBackBtn"); }
	}

	public static void Click(DrawEntry pEntry)
	{
		Assert.NotNull(pEntry);
		Player.Click(pEntry.Rect.x + pEntry.Rect.width / 2, pEntry.Rect.y + pEntry.Rect.height / 2);
		Player.Run(0.3f);
	}

	public static void Click(string pText, string pStyle = null) { Click(Find(pText, pStyle)); }

	/// The info spot at the top right of the tile whose title is pText.
	public static void ClickInfo(string pText, string pStyle)
	{
		DrawEntry lTitle = Find(pText, pStyle);
		Assert.NotNull(lTitle);
		foreach (DrawEntry lEntry in Player.DrawList)
		{
			if (lEntry.Kind == "button" && lEntry.Rect.width < 100 && lEntry.Rect.y == lTitle.Rect.y && lEntry.Rect.x > lTitle.Rect.x)
			{
				Click(lEntry);
				return;
			}
		}
		Assert.Fail("no info spot beside " + pText);
	}

	/// Back to the categories of the menu, the way a user goes: the back buttons.
	public static void ShowCategories()
	{
		for (int i = 0; i < 6 && BackButton != null; i++)
		{
			Click(BackButton);
			Player.Run(1.5f);
		}
		Assert.True(Shows("Basic moves (cut)"), ActivePage.mNameStr + " " + (RxHandlerViewerPage.mThis == null ? "" : RxHandlerViewerPage.mThis.mStates.GetCurrentState()) + "\n" + string.Join("\n", Player.DrawList));
	}

	public static RxMenuPage ActivePage
	{
		get
		{
			RxMenuPageManager lManager = (RxMenuPageManager)typeof(RxApplication).GetField("mMenuPageManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(RxApplication.mThis);
			return lManager.mActivePage;
		}
	}
}
