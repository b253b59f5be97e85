using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// The server replacement and the start program as separate processes, as the README starts them.
public static class TestProcesses
{
	static string Build { get { return AppContext.BaseDirectory; } }

	static string Configuration { get { return new DirectoryInfo(Build).Parent.Name; } }

	public static Process Run(string pDll, IEnumerable<string> pArgs)
	{
		ProcessStartInfo lStart = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		lStart.ArgumentList.Add(pDll);
		foreach (string lArg in pArgs) { lStart.ArgumentList.Add(lArg); }
		Process lProcess = Process.Start(lStart);
		lProcess.ErrorDataReceived += (s, e) => { };
		lProcess.BeginErrorReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!lProcess.HasExited) { lProcess.Kill(); } };
		return lProcess;
	}

	public static int FreePort()
	{
		TcpListener lListener = new TcpListener(System.Net.IPAddress.Loopback, 0);
		lListener.Start();
		int lPort = ((System.Net.IPEndPoint)lListener.LocalEndpoint).Port;
		lListener.Stop();
		return lPort;
	}

	/// The server on a free loopback port, answering; its URL.
	public static string StartServer(string pDataFolder)
	{
		string lDll = Path.GetFullPath(Path.Combine(Build, "..", "..", "..", "..", "stubs", "server", "bin", Configuration, "net10.0", "Server.dll"));
		string lURL = "http://127.0.0.1:" + FreePort();
		Run(lDll, new[] { "--urls", lURL, "--data", pDataFolder });
		using (HttpClient lClient = new HttpClient())
		{
			for (int i = 0; i < 100; i++)
			{
				try
				{
					if (lClient.GetAsync(lURL + "/rxdbt2/userdb_getsettings.php").Result.IsSuccessStatusCode) { return lURL; }
				}
				catch (AggregateException) { }
				Thread.Sleep(200);
			}
		}
		throw new Exception("the server did not start");
	}
}

/// The start program with typed commands; Screen returns what the frame drew.
public sealed class TestHost : IDisposable
{
	readonly Process mProcess;

	public TestHost(string pFolder, string[] pArgs)
	{
		mProcess = TestProcesses.Run(Path.Combine(pFolder, "Host.dll"), pArgs);
	}

	public TestHost(params string[] pArgs) : this(AppContext.BaseDirectory, pArgs) { }

	public void Send(string pCommand) { mProcess.StandardInput.WriteLine(pCommand); }

	public List<string> Screen()
	{
		Send("screen");
		List<string> lLines = new List<string>();
		string lLine;
		while (!string.IsNullOrEmpty(lLine = mProcess.StandardOutput.ReadLine())) { lLines.Add(lLine); }
		return lLines;
	}

	/// Clicks the middle of the first entry that shows pText (in pStyle, where given).
	public void Click(string pText, string pStyle = "")
	{
		foreach (string lLine in Screen())
		{
			int lQuote = lLine.IndexOf('"');
			if (lQuote < 0 || !lLine.Substring(lQuote).StartsWith("\"" + pText + "\"" + (pStyle.Length > 0 ? " " + pStyle : string.Empty))) { continue; }
			string[] lRect = lLine.Substring(0, lQuote).Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float x = float.Parse(lRect[1]), y = float.Parse(lRect[2]), w = float.Parse(lRect[3]), h = float.Parse(lRect[4]);
			Send("click " + (x + w / 2) + " " + (y + h / 2));
			return;
		}
		Assert.Fail("nothing on the screen shows " + pText);
	}

	/// From the menu of a started app to the first move of the first category's first level, playing.
	public void OpenFirstMove()
	{
		Click("Basic moves (cut)", "RxCategoryLabel");
		Send("wait 1");
		Click("1", "RxCategoryLabel");
		Send("wait 1");
		Click("Cutback 1", "RxLabelValue");
		Send("wait 5");
	}

	public void Dispose()
	{
		if (!mProcess.HasExited) { Send("quit"); }
		if (!mProcess.WaitForExit(30000)) { mProcess.Kill(); }
	}
}
