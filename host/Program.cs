// The start: does the Unity player's part. Builds the first scene (SceneLogos, or the demo build's SceneDemoTitle
// with the argument "demo"), steps the loop at a fixed delta, builds each scene the game loads, prints the scene
// loads, the game's log and each change of the selected object. Each line of standard input is a command of the
// player's devices (Commands), carried out in game time; at the end of the input the game runs on until it quits or
// for the game time given as the number argument (seconds, default 120).
using System;
using System.Globalization;
using StandIn;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = 120f;
			string first = GameHost.FirstScene;
			foreach (string a in args)
				if (a == "demo") first = GameHost.DemoFirstScene;
				else seconds = float.Parse(a, CultureInfo.InvariantCulture);
			GameHost.Start(Console.WriteLine, null, first);
			string line;
			while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected) Console.WriteLine("> " + line);
				Commands.Run(line);
			}
			bool quit = EngineLoop.RunUntil(() => { Commands.Poll(); return EngineLoop.QuitRequested; }, seconds, GameHost.FrameTime);
			Console.WriteLine(quit ? "game quit" : "game time over (" + seconds + " s)");
			UnityEngine.PlayerPrefs.Save();
			return 0;
		}
	}
}
