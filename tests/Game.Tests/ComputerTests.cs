using System.Linq;
using Game;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	[Collection("engine")]
	public class ComputerTests
	{
		readonly ITestOutputHelper output;
		public ComputerTests(ITestOutputHelper o) { output = o; }

		static GameObject Player(int n) { return GameMain.Players.GetPlayer(n).gameObject; }

		[Theory]
		[InlineData(0,1,1)][InlineData(0,1,2)][InlineData(0,1,3)][InlineData(4,3,1)][InlineData(4,3,2)][InlineData(2,0,1)][InlineData(2,0,2)]
		public void Explore(int a, int b, int seed)
		{
			UnityEngine.Random.InitState(seed);
			TestGame.StartAt("SceneTitle");
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GameSession.New();
			GameSession s = GameSession.Instance;
			for (int p = 1; p <= 2; p++)
			{
				s.SetRewiredPlayer(p, null);
				s.SetComputerLevel(p, ComputerLevel.Hard);
				s.SetMechProfile(p, Data.Instance.MechPresets.data[p == 1 ? a : b].ToMechProfile());
				s.SetTeamNumber(p, p);
			}
			s.mapData = Data.Instance.Maps.data[0];
			s.computerPlayers = 2;
			s.mpType = MultiplayerType.MultiplayerSplitScreen;
			s.gameMode = GameMode.Elimination;
			s.gameType = GameType.Spectator;
			s.timeLimit = 120;
			s.SetSessionStarted();
			Preloader.Instance.LoadScene(s.mapScene);
			TestGame.WaitForScene(s.mapScene);
			Assert.True(TestGame.Until(() => GameMain.State == GameMain.GameState.InGame, 6f));
			var sw = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < 120 && GameMain.State == GameMain.GameState.InGame; i++)
			{
				TestGame.Seconds(1);
				string line = i + ":";
				for (int p = 1; p <= 2; p++)
				{
					var go = Player(p);
					line += $" P{p} hp={go.GetComponent<PlayerHealth>().Current:F0} pos={go.transform.position} lock={go.GetComponent<PlayerMovement>().GetLockTarget()?.name}";
				}
				if (i % 5 == 0 || GameMain.State != GameMain.GameState.InGame) output.WriteLine(line);
			}
			output.WriteLine("wall " + sw.Elapsed + " state " + GameMain.State);
			foreach (var l in TestGame.Log.Where(l => !l.StartsWith("Scene"))) output.WriteLine(l);
		}
	}
}
