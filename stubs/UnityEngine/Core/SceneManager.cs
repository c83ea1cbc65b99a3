// Stand-in for UnityEngine.SceneManagement (Unity engine): scene loads destroy the scene's objects and raise sceneLoaded for the host to build the next one.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static string active = "";

        /// <summary>Raised after a load has destroyed the old scene; the host builds the new scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { pending.Add(new AsyncOperation { sceneName = sceneName, sync = true }); }

        /// <summary>Progress reaches 0.9 at the end of a frame and stays there until allowSceneActivation; the load happens at the end of a later frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void ApplyPending()
        {
            foreach (AsyncOperation op in pending.ToArray())
            {
                if (!op.sync && !op.reachedReady) { op.reachedReady = true; op.progress = 0.9f; continue; }
                if (!op.sync && !op.allowSceneActivation) continue;
                pending.Remove(op);
                Load(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void Load(string sceneName)
        {
            foreach (GameObject g in Object.AllLive<GameObject>())
                if (g.transform.parent_ == null && !g.dontDestroy && !g.isPrefab) Object.DestroyNow(g);
            active = sceneName;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset() { pending.Clear(); active = ""; }
    }
}
