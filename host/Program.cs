// The start: does the Unity player's part. Builds the first scene, steps the loop at a fixed delta, builds each
// scene the game loads, prints the scene loads and the game's log; ends when the game quits or after the game
// time given as the first argument (seconds, default 120).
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
			bool quit = EngineLoop.RunUntil(() => EngineLoop.QuitRequested, seconds, GameHost.FrameTime);
			Console.WriteLine(quit ? "game quit" : "game time over (" + seconds + " s)");
			UnityEngine.PlayerPrefs.Save();
			return 0;
		}
	}
}
