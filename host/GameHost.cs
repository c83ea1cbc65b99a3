// The host's scene registry: builds each scene the game loads, as the editor's scene files would, with the
// objects the scripts dereference wired and art as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>Marks a static method that builds the scene of the given name.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class SceneAttribute : Attribute
	{
		public readonly string name;
		public SceneAttribute(string name) { this.name = name; }
	}

	public static class GameHost
	{
		public const float FrameTime = 1f / 60f;
		public const string FirstScene = "SceneLogos";
		/// <summary>The demo build's first scene (DemoMenu: options, the online lobby, the two-player demo, the data wipe).</summary>
		public const string DemoFirstScene = "SceneDemoTitle";

		/// <summary>Every scene load and Debug.Log line goes here.</summary>
		public static Action<string> Log;
		/// <summary>Builds a scene that has no builder of its own (map scenes); returns false if it knows no such scene.</summary>
		public static Func<string, bool> FallbackBuilder;

		static Dictionary<string, Action> builders;
		static bool hooked;

		/// <summary>Resets the engine, sets the input maps and builds the first scene.</summary>
		public static void Start(Action<string> log = null, string prefsFile = null, string firstScene = FirstScene)
		{
			Boot(log, prefsFile);
			SceneManager.LoadScene(firstScene);
		}

		/// <summary>Resets the engine and the saved-data file, ready for a scene load; no scene is built yet.</summary>
		public static void Boot(Action<string> log = null, string prefsFile = null)
		{
			EngineLoop.Reset();
			Log = log;
			EngineLoop.LogHandler = s => { if (Log != null) Log(s); };
			PlayerPrefs.FilePath = prefsFile ?? Path.Combine(Path.GetTempPath(), "mech-arena-prefs.txt");
			InputMaps.Define();
			if (!hooked)
			{
				hooked = true;
				SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
			}
		}

		public static void Build(string sceneName)
		{
			if (builders == null)
			{
				builders = new Dictionary<string, Action>();
				foreach (Type t in typeof(GameHost).Assembly.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						foreach (SceneAttribute a in m.GetCustomAttributes<SceneAttribute>())
							builders[a.name] = (Action)Delegate.CreateDelegate(typeof(Action), m);
			}
			if (Log != null) Log("scene loaded: " + sceneName);
			Action build;
			if (builders.TryGetValue(sceneName, out build)) build();
			else if (FallbackBuilder == null || !FallbackBuilder(sceneName))
				if (Log != null) Log("the host has no scene named " + sceneName);
		}
	}
}
