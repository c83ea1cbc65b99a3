// Stand-in for UnityEngine.Time, Debug, Application, Screen, Cursor and LayerMask (Unity engine): the stand-in clock, log and plain state.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Time
    {
        internal static double time_, unscaledTime_, fixedTime_;
        internal static float deltaTime_, unscaledDeltaTime_;
        internal static bool inFixedStep;
        static float timeScale_ = 1f;

        public static float time => (float)(inFixedStep ? fixedTime_ : time_);
        public static float deltaTime => inFixedStep ? EngineLoop.FixedStep : deltaTime_;
        public static float unscaledDeltaTime => unscaledDeltaTime_;
        public static float fixedDeltaTime { get => EngineLoop.FixedStep; set => EngineLoop.FixedStep = value; }
        public static float timeScale { get => timeScale_; set => timeScale_ = Math.Max(0f, value); }
        /// <summary>Unscaled time of the stand-in clock (not the wall clock, so runs are repeatable).</summary>
        public static float realtimeSinceStartup => (float)unscaledTime_;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time_ = unscaledTime_ = fixedTime_ = 0; deltaTime_ = unscaledDeltaTime_ = 0f;
            inFixedStep = false; timeScale_ = 1f; frameCount = 0;
        }
    }

    public class Debug
    {
        static void Write(string s) { if (EngineLoop.LogHandler != null) EngineLoop.LogHandler(s); else Console.WriteLine(s); }
        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e) => Write("Exception: " + e);
    }

    public static class Application
    {
        // Unity writes PlayerPrefs to disk when the application quits.
        public static void Quit() { EngineLoop.QuitRequested = true; PlayerPrefs.Save(); }
    }

    public sealed class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>Unity's built-in layers; any other name gets the next free user layer (8..31) on first use, as if set up in the editor.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0 || string.IsNullOrEmpty(layerName)) return i;
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
    }
}
