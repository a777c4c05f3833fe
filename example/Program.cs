// The host program: does the engine's part for the game's scripts. It loads the scene named on
// the command line, then reads commands (one a line) from standard input and runs frames, taps,
// clicks and messages through the engine stand-in's host API.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = null, data = ".", prefs = Path.Combine(Path.GetTempPath(), "planet-puzzle-prefs.txt");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else if (args[i] == "--screen" && i + 1 < args.Length) Commands.SetScreen(args[++i]);
			else scene = args[i];
		}
		if (scene == null)
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- SCENE [--data DIR] [--prefs FILE] [--screen WxH@DPI]");
			Console.Error.WriteLine("SCENE: Menus, Game, Tutorial, Editor or RateMeExample");
			return 2;
		}
		Commands.Start(scene, data, prefs);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Commands.Run(line);
		}
		PlayerPrefs.Save();
		return 0;
	}
}
