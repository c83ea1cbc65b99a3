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

		static EquippableWeapon W(string n) { return n == null ? null : Data.Instance.Equippables.armWeapons.Concat(Data.Instance.Equippables.backWeapons).Concat(Data.Instance.Equippables.shoulderWeapons).First(w => w.displayName == n); }

		string Run(int seed, string[] l1, string[] l2, float hp, ComputerLevel lvl)
		{
			UnityEngine.Random.InitState(seed);
			TestGame.StartAt("SceneTitle");
			PlayerPrefs.SetInt("Settings.indexSkipIntros", 1);
			GameSession.New();
			GameSession s = GameSession.Instance;
			for (int p = 1; p <= 2; p++)
			{
				s.SetRewiredPlayer(p, null);
				s.SetComputerLevel(p, lvl);
				var m = Data.Instance.MechPresets.data[p - 1].ToMechProfile();
				var l = p == 1 ? l1 : l2;
				m.weapons.left = W(l[0]); m.weapons.right = W(l[1]); m.weapons.back = W(l[2]); m.weapons.shoulder = W(l[3]);
				s.SetMechProfile(p, m);
				s.SetTeamNumber(p, p);
				s.GetAdvancedSetting(p).healthMultiplier = hp;
			}
			s.mapData = Data.Instance.Maps.data[0];
			s.computerPlayers = 2;
			s.mpType = MultiplayerType.MultiplayerSplitScreen;
			s.gameMode = GameMode.Elimination;
			s.gameType = GameType.Spectator;
			s.timeLimit = 60;
			s.SetSessionStarted();
			Preloader.Instance.LoadScene(s.mapScene);
			TestGame.WaitForScene(s.mapScene);
			Assert.True(TestGame.Until(() => GameMain.State == GameMain.GameState.InGame, 6f));
			var sw = System.Diagnostics.Stopwatch.StartNew();
			var src = new System.Collections.Generic.Dictionary<string, float>();
			for (int p = 1; p <= 2; p++)
			{
				var h = Player(p).GetComponent<PlayerHealth>(); float last = h.Current; int pp = p;
				h.OnValueChanged += v => { var st = new System.Diagnostics.StackTrace(); string k = "P" + pp + " " + string.Join("<", st.GetFrames().Skip(1).Select(f => f.GetMethod().DeclaringType?.Name).Where(n => n.StartsWith("Weapon") || n.StartsWith("Proj") || n.StartsWith("Missile") || n.StartsWith("GameMap") || n.StartsWith("Slow")).Take(1));
					if (k.Contains("GameMap")) k += " at " + Player(pp).transform.position;
					src.TryGetValue(k, out float d); src[k] = d + last - v; last = v; };
			}
			float t0 = Time.time;
			TestGame.Until(() => GameMain.State != GameMain.GameState.InGame, 70);
			string hpS = string.Join(" ", new[] { 1, 2 }.Select(p => $"P{p}={Player(p).GetComponent<PlayerHealth>().Current:F0}/{Player(p).GetComponent<PlayerHealth>().maxValue:F0}"));
			return $"seed {seed} game {Time.time - t0:F0}s wall {sw.Elapsed.TotalSeconds:F1}s {hpS} winner {string.Join(",", s.endGame.winners)} | " + string.Join("; ", src.Select(kv => $"{kv.Key}:{kv.Value:F0}"));
		}

		[Theory]
		[InlineData("BROADSWORD,SHOTGUN,SWARM,HORNET", "BROADSWORD,SHOTGUN,SWARM,HORNET", 0.5f, 2)]
		[InlineData("BROADSWORD,RAILGUN,NOVA,HORNET", "PILEBUNKER,RIFLE,SWARM,HORNET", 0.5f, 2)]
		public void Explore(string a, string b, float hp, int lvl)
		{
			for (int seed = 1; seed <= 10; seed++)
				output.WriteLine(Run(seed, a.Split(','), b.Split(','), hp, (ComputerLevel)lvl));
		}
	}
}
