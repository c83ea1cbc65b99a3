// The start: does the Unity player's part. Builds the first scene (SceneLogos), steps the loop at a fixed delta, builds each scene the game loads, prints the scene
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
			float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 120f;
			GameHost.Start(Console.WriteLine);
			string line;
			while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected) Console.WriteLine("> " + line);
				Commands.Run(line);
			}
			bool quit = EngineLoop.RunUntil(() => { Commands.Poll(); return EngineLoop.QuitRequested; }, seconds, GameHost.FrameTime);
			Console.WriteLine(quit ? "game quit" : "game time over (" + seconds + " s)");
			return 0;
		}
	}
}
