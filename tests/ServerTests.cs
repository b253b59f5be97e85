/*
 * Runs app jobs through the server replacement: a settings round trip across two host starts on
 * one data folder, and a web-player move load.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The jobs that run through the server replacement: settings and move records.
public class ServerTests
{
	[Fact]
	public void SettingsSavedThroughTheSettingsDialogComeBackOnTheNextStart()
	{
		TestApp.Start();
		string lData = Path.Combine(TestApp.DataFolder, "tablet");
		string[] lArgs = { "--platform", "WindowsWebPlayer", "--width", "1024", "--height", "768", "--data", lData, "--server", TestApp.ServerURL };
		// Both starts use the same arguments and data folder. The first changes the settings, and
		// the second checks that they came back.
		for (int lStart = 0; lStart < 2; lStart++)
		{
			using (TestHost lHost = new TestHost(lArgs))
			{
				lHost.Send("wait 6");
				lHost.OpenFirstMove();
				lHost.Click("texture:btn_options");
				lHost.Send("wait 1");
				if (lStart == 0)
				{
					Assert.Contains("slider 213 161 197 55 \"0.5\" HorizontalSlider", lHost.Screen());
					// Dragging from 230 to 370 raises the volume slider from 0.5 to the 0.8
					// checked on the second start.
					lHost.Send("drag 230 190 370 190");
					Assert.Contains("window 8 40 409 240 \"Settings\" window", lHost.Screen());
					lHost.Click("High");
					lHost.Click("texture:btn_close");
					lHost.Send("wait 1");
				}
				else
				{
					Assert.Contains("slider 213 161 197 55 \"0.8\" HorizontalSlider", lHost.Screen());
					Assert.Contains("toggle-on 213 136 197 24 \"High\" toggle", lHost.Screen());
				}
			}
		}
	}

	[Fact]
	public void TheWebPlayerTakesTheMoveRecordAndVoicesFromTheServer()
	{
		TestApp.Start();
		// As a web player, the move record comes from the server. The platform is reset to Android
		// in finally.
		Player.Platform = RuntimePlatform.WindowsWebPlayer;
		try
		{
			RxMoveHandler2 lMove = new RxMoveHandler2(null);
			lMove.Load(3);
			// The loop waits up to 100 steps of 0.05 s, which is 5 simulated seconds.
			for (int i = 0; i < 100 && !lMove.IsLoaded(); i++) { Player.Run(0.05f); }
			Assert.True(lMove.IsLoaded());
			Assert.Equal("Step-over 3", lMove.mNameStr);
			Assert.Equal("wd1", lMove.mFilenameStr);
			// The URL keeps the app's fixed host. WWW redirects such hosts only when the host map
			// variable is set.
			Assert.Equal("http://www.drillviewer.example/Audio/CH/wd1_d", lMove.mDescriptionURLStr);
		}
		finally
		{
			Player.Platform = RuntimePlatform.Android;
		}
	}
}
