// The start program: does the Unity player's part. It sets the engine stand-in's settings from
// its options, builds the scene, runs frames in real time and reads typed commands:
// wait SECONDS, click X Y, drag X1 Y1 X2 Y2, key NAME, screen, quit.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Options come in pairs; a last option without a value is skipped, since the loop needs i + 1 in
/// range. An unknown option ends the program with exit code 2 before the scene is built.
/// </summary>
public static class Program
{
	public static int Main(string[] pArgs)
	{
		for (int i = 0; i + 1 < pArgs.Length; i += 2)
		{
			string lValue = pArgs[i + 1];
			switch (pArgs[i])
			{
				case "--width": Player.ScreenWidth = int.Parse(lValue); break;
				case "--height": Player.ScreenHeight = int.Parse(lValue); break;
				case "--dpi": Player.Dpi = float.Parse(lValue, CultureInfo.InvariantCulture); break;
				case "--platform": Player.Platform = Enum.Parse<RuntimePlatform>(lValue); break;
				case "--data": Player.DataFolder = lValue; break;
				// The server is handed on as an environment variable named by
				// Player.HostMapVariable, not as a Player setting.
				case "--server": Environment.SetEnvironmentVariable(Player.HostMapVariable, lValue); break;
				default:
					Console.Error.WriteLine("unknown option " + pArgs[i]);
					return 2;
			}
		}

		BlockingCollection<string> lCommands = new BlockingCollection<string>();
		// Console.ReadLine blocks, so this background thread feeds the queue and marks it complete
		// when input ends; being a background thread, it does not keep the process alive after
		// Main returns.
		Thread lReader = new Thread(() =>
		{
			string lLine;
			while ((lLine = Console.ReadLine()) != null) { lCommands.Add(lLine); }
			lCommands.CompleteAdding();
		}) { IsBackground = true };
		lReader.Start();

		Scene.Build();
		while (true)
		{
			string lCommand;
			// When no command arrives within 15 ms, one frame runs, so idle time advances in about
			// 15 ms steps; once input has ended and the queue is drained, the program exits with
			// 0.
			if (!lCommands.TryTake(out lCommand, 15))
			{
				if (lCommands.IsCompleted) { return 0; }
				Player.Frame();
				continue;
			}
			string[] lParts = lCommand.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (lParts.Length == 0) { continue; }
			switch (lParts[0])
			{
				case "wait": Player.Run(Number(lParts[1])); break;
				case "click":
					Player.Click(Number(lParts[1]), Number(lParts[2]));
					// The 0.1 seconds of frames let the app react to the input before the next
					// command is read.
					Player.Run(0.1f);
					break;
				case "drag":
				{
					float x1 = Number(lParts[1]), y1 = Number(lParts[2]), x2 = Number(lParts[3]), y2 = Number(lParts[4]);
					Player.MouseMove(x1, y1);
					Player.MouseDown(x1, y1);
					// The drag moves in 30 equal steps, and the last step lands on the end point;
					// from (0, 0) to (300, 60) each step moves 10 by 2.
					for (int i = 1; i <= 30; i++) { Player.MouseDrag(x1 + (x2 - x1) * i / 30, y1 + (y2 - y1) * i / 30); }
					Player.MouseUp(x2, y2);
					Player.Run(0.1f);
					break;
				}
				case "key":
					Player.Key(Enum.Parse<KeyCode>(lParts[1]));
					Player.Run(0.1f);
					break;
				case "screen":
					// The draw list comes first, then the enabled camera's position to two
					// decimals, then each visible renderer with its first material's main texture
					// name, or "-" if there is none. A blank line ends the block.
					foreach (DrawEntry lEntry in Player.DrawList) { Console.WriteLine(lEntry); }
					if (RxApplication.Camera != null && RxApplication.Camera.enabled)
					{
						Vector3 lPosition = RxApplication.Camera.transform.position;
						Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera {0:0.00} {1:0.00} {2:0.00}", lPosition.x, lPosition.y, lPosition.z));
					}
					foreach (Renderer lRenderer in Player.VisibleRenderers)
					{
						Material[] lMaterials = lRenderer.sharedMaterials;
						Texture lTexture = lMaterials.Length == 0 || lMaterials[0] == null ? null : lMaterials[0].mainTexture;
						Console.WriteLine("renderer " + lRenderer.name + " " + (lTexture == null ? "-" : lTexture.name));
					}
					Console.WriteLine();
					break;
				case "quit": return 0;
				default: Console.Error.WriteLine("unknown command " + lParts[0]); break;
			}
		}
	}

	static float Number(string pText) { return float.Parse(pText, CultureInfo.InvariantCulture); }
}
