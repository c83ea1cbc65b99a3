// Stand-in helper (not a Unity API): drives the engine stand-in's frame loop (what the Unity player does each frame).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class EngineLoop
    {
        public static float FixedStep = 0.02f;
        public static bool QuitRequested;
        /// <summary>Receives Debug.Log* lines; null writes them to the console.</summary>
        public static Action<string> LogHandler;
        public static event Action PreUpdate, PostUpdate, Resetting;

        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static double accumulator;

        /// <summary>Runs one frame of deltaTime seconds (unscaled).</summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime_ = deltaTime;
            Time.deltaTime_ = deltaTime * Time.timeScale;
            Time.time_ += Time.deltaTime_;
            Time.unscaledTime_ += deltaTime;
            InputState.BeginFrame();
            // as in Unity, a behaviour enabled by the input events (Rewired's, before the Update pass) gets its first Update next frame
            List<MonoBehaviour> onAtFrameStart = Snapshot<MonoBehaviour>().FindAll(m => m.engOn);
            PreUpdate?.Invoke();

            accumulator += Time.deltaTime_;
            while (FixedStep > 0f && accumulator >= FixedStep - 1e-6)
            {
                accumulator -= FixedStep;
                Time.fixedTime_ += FixedStep;
                Time.inFixedStep = true;
                try
                {
                    Each<MonoBehaviour>(true, m => Messages.Send(m, "FixedUpdate"));
                    Each<Component>(false, c => c.EngineFixedUpdate(FixedStep));
                    UnityEngine.Physics.Simulate(FixedStep);
                }
                finally { Time.inFixedStep = false; }
            }

            foreach (MonoBehaviour m in Snapshot<MonoBehaviour>())
                if (m.engOn && !m.engStarted) { m.engStarted = true; Messages.Send(m, "Start"); }
            foreach (MonoBehaviour m in onAtFrameStart)
                if (m.engOn && m.engStarted) Messages.Send(m, "Update");
            Each<Component>(false, c => c.EngineUpdate(Time.deltaTime_));
            Coroutines.Run(false);
            PostUpdate?.Invoke();
            Each<MonoBehaviour>(true, m => Messages.Send(m, "LateUpdate"));
            // as in Unity, objects are destroyed after the update loop, before the end-of-frame coroutines
            ApplyDestroys();
            Coroutines.Run(true);
            ApplyDestroys();
            SceneManager.ApplyPending();
        }

        static void ApplyDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) Object.DestroyNow(o);
            }
        }

        static List<T> Snapshot<T>()
        {
            var r = new List<T>();
            foreach (Object o in Object.live) if (o is T t) r.Add(t);
            return r;
        }

        /// <summary>Calls f on each component that is active and enabled (and started, for the MonoBehaviour messages).</summary>
        static void Each<T>(bool needStart, Action<T> f) where T : Component
        {
            foreach (T c in Snapshot<T>())
                if (c.engOn && (!needStart || c.engStarted)) f(c);
        }

        /// <summary>Steps frames until condition is true (checked before each frame); false if maxSeconds of unscaled time pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 1f / 60f)
        {
            for (double t = 0; ; t += deltaTime)
            {
                if (condition()) return true;
                if (t >= maxSeconds) return false;
                Step(deltaTime);
            }
        }

        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6; t += deltaTime) Step(deltaTime);
        }

        /// <summary>A prefab asset: lives outside the scenes (no messages, not found, kept across scene loads) until Instantiate copies it.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Destroys every object (DontDestroyOnLoad ones too) and resets the clock, scene state and stand-in statics.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Object.AllLive<GameObject>())
                if (g.transform.parent_ == null) Object.DestroyNow(g);
            foreach (GameObject g in Object.AllLive<GameObject>()) Object.DestroyNow(g);
            Object.live.Clear();
            pendingDestroy.Clear();
            Coroutines.running.Clear();
            accumulator = 0;
            FixedStep = 0.02f;
            Time.Reset();
            InputState.Clear();
            SceneManager.Reset();
            QuitRequested = false;
            Resetting?.Invoke();
        }
    }
}
