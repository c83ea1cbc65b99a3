using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Every test shares the engine's static state, so all run in this one collection.</summary>
	[CollectionDefinition("engine", DisableParallelization = true)]
	public class EngineCollection { }

	/// <summary>Starts the game through the host as a player would, and steps it.</summary>
	public static class TestGame
	{
		public static readonly List<string> Log = new List<string>();

		/// <summary>Fresh engine, empty saved data (with restart: the player quits and the saved data stays), no session
		/// left from another test.</summary>
		public static void Boot(bool restart = false)
		{
			Log.Clear();
			if (restart) Application.Quit();
			Host.GameHost.Boot(Log.Add, Path.Combine(Path.GetTempPath(), "mech-arena-test-prefs.txt"));
			if (!restart) PlayerPrefs.DeleteAll();
			// the same random picks on every run
			UnityEngine.Random.InitState(1);
			GameSession.Instance = null;
			GameArcadeSession.Instance = null;
			SceneGarage.WasTestingMech = false;
			SceneGarage.TestMechIndex = -1;
			foreach (Type t in new[] { typeof(Analytics), typeof(SceneTracker) })
				t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// a fresh game's first load keeps the loading screen's own subtitle
			typeof(Preloader).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		}

		/// <summary>Boots through the splash (which creates the profile and data) to the title, then loads scene through the Preloader;
		/// the demo build's first scene is loaded at once, as the demo start does.</summary>
		public static void StartAt(string scene, bool restart = false)
		{
			Boot(restart);
			if (scene == Host.GameHost.DemoFirstScene)
			{
				SceneManager.LoadScene(scene);
				WaitForScene(scene);
				return;
			}
			SceneManager.LoadScene("SceneSplash");
			WaitForScene("SceneTitle");
			if (scene != "SceneTitle")
			{
				Preloader.Instance.LoadScene(scene);
				WaitForScene(scene);
			}
		}

		/// <summary>Steps until scene is the active one and the Preloader has finished its transition.</summary>
		public static void WaitForScene(string scene, float maxSeconds = 30f)
		{
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == scene
				&& (Preloader.Instance == null || Preloader.Instance.onPreloaderFinished == null), maxSeconds),
				"scene " + scene + " not reached; active: " + SceneManager.GetActiveScene().name);
			EngineLoop.RunFor(1f);
		}

		/// <summary>Player n's settings, as SceneCustomGame.StartGame gives a joined slot ("None" is a new slot's layout).</summary>
		public static void SetPlayer(GameSession s, int n, string layout, Player input, ComputerLevel level, MechProfile mech, int team)
		{
			s.SetControlLayout(n, layout);
			s.SetComputerLevel(n, level);
			s.SetRewiredPlayer(n, input);
			s.SetMechProfile(n, mech);
			s.SetTeamNumber(n, team);
		}

		/// <summary>The rest of the session as StartGame fills it (Spectator without humans), then tweak, then started.</summary>
		public static void StartSession(GameSession s, int humans, int computers, int map = 0, float timeLimit = 0f, Action<GameSession> tweak = null)
		{
			s.mapData = Data.Instance.Maps.data[map];
			s.humanPlayers = humans;
			s.computerPlayers = computers;
			s.mpType = MultiplayerType.MultiplayerSplitScreen;
			s.gameMode = GameMode.Elimination;
			s.gameType = humans == 0 ? GameType.Spectator : GameType.CustomGame;
			s.timeLimit = timeLimit;
			if (tweak != null) tweak(s);
			s.SetSessionStarted();
		}

		/// <summary>Loads the session's map through the Preloader.</summary>
		public static void LoadMatch()
		{
			Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
			WaitForScene(GameSession.Instance.mapScene);
		}

		/// <summary>Steps until the match's fight (GameState.InGame) has begun.</summary>
		public static void WaitForFight(float maxSeconds = 30f)
		{
			Assert.True(Until(() => GameMain.State == GameMain.GameState.InGame, maxSeconds));
		}

		/// <summary>The arm, shoulder or back weapon of that display name; null or "" for none.</summary>
		public static EquippableWeapon Weapon(string name)
		{
			EquippableList l = Data.Instance.Equippables;
			return string.IsNullOrEmpty(name) ? null : l.armWeapons.Concat(l.shoulderWeapons).Concat(l.backWeapons).First(w => w.displayName == name);
		}

		/// <summary>The first preset's body with these weapons (null or "" leaves a slot empty).</summary>
		public static MechProfile PresetWith(string left, string right, string shoulder = null, string back = null)
		{
			MechProfile m = Data.Instance.MechPresets.data[0].ToMechProfile();
			m.weapons.left = Weapon(left);
			m.weapons.right = Weapon(right);
			m.weapons.shoulder = Weapon(shoulder);
			m.weapons.back = Weapon(back);
			return m;
		}

		public static void Frames(int n = 1)
		{
			for (int i = 0; i < n; i++) EngineLoop.Step(Host.GameHost.FrameTime);
		}

		public static void Seconds(float s) { EngineLoop.RunFor(s, Host.GameHost.FrameTime); }

		public static bool Until(Func<bool> condition, float maxSeconds = 30f)
		{
			return EngineLoop.RunUntil(condition, maxSeconds, Host.GameHost.FrameTime);
		}

		/// <summary>Taps a key on the keyboard controller (Rewired) and the legacy Input: down one frame, then up.</summary>
		public static void Tap(KeyCode key)
		{
			RewiredInput.Press(key);
			InputState.Press(key);
			Frames(2);
			RewiredInput.Release(key);
			InputState.Release(key);
			Frames(2);
		}

		/// <summary>Taps a pad button (host/InputMaps.cs element id): down two frames, then up two.</summary>
		public static void Tap(Controller pad, int element)
		{
			RewiredInput.Press(pad, element);
			Frames(2);
			RewiredInput.Release(pad, element);
			Frames(2);
		}

		/// <summary>One step of menu navigation from the selection: the d-pad of the pad used last, else the arrow keys
		/// (Return first ends an edit, which keeps them).</summary>
		public static void Nav(MoveDirection dir)
		{
			Controller last = ReInput.controllers.GetLastActiveController();
			int i = (int)dir;
			if (last is Joystick)
			{
				Tap(last, new[] { Host.InputMaps.DLeft, Host.InputMaps.DUp, Host.InputMaps.DRight, Host.InputMaps.DDown }[i]);
				return;
			}
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			InputField field = selected != null ? selected.GetComponent<InputField>() : null;
			if (field != null && field.isFocused) Tap(KeyCode.Return);
			Tap(new[] { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow }[i]);
		}

		/// <summary>The menu under roots as it opens: something of it is selected, and navigation from each item reached
		/// reaches every active, interactable, navigable Selectable under roots and never leaves them or selects a hidden object.</summary>
		public static void AssertNavigable(params GameObject[] roots)
		{
			EventSystem es = EventSystem.current;
			bool Under(Transform t, GameObject root) { return t != null && (t.gameObject == root || Under(t.parent, root)); }
			bool Ours(GameObject go) { return go != null && go.activeInHierarchy && roots.Any(r => Under(go.transform, r)); }
			GameObject start = es.currentSelectedGameObject;
			Assert.True(Ours(start), roots[0].name + " opens with " + (start == null ? "no selection" : start.name + " selected"));
			var reached = new List<GameObject> { start };
			for (int i = 0; i < reached.Count; i++)
				foreach (MoveDirection dir in new[] { MoveDirection.Left, MoveDirection.Up, MoveDirection.Right, MoveDirection.Down })
				{
					es.SetSelectedGameObject(reached[i]);
					Nav(dir);
					GameObject now = es.currentSelectedGameObject;
					Assert.True(Ours(now), reached[i].name + " " + dir + " leads to " + (now == null ? "no selection" : now.name));
					if (!reached.Contains(now)) reached.Add(now);
				}
			string missed = string.Join(", ", roots.SelectMany(r => r.GetComponentsInChildren<Selectable>())
				.Where(s => s.IsActive() && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None && !reached.Contains(s.gameObject))
				.Select(s => s.name));
			Assert.True(missed == "", "not reached from " + start.name + ": " + missed);
			es.SetSelectedGameObject(start);
		}

		public static T Find<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}
	}
}
