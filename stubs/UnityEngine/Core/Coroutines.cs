// Stand-in for UnityEngine's yield instructions (Unity engine): what a coroutine may yield; the loop (StandIn.Coroutines) interprets them.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine (returned by StartCoroutine; yield it to wait for it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;            // the enumerator passed to StartCoroutine
        internal string methodName;              // set when started by name
        internal readonly System.Collections.Generic.List<IEnumerator> stack = new System.Collections.Generic.List<IEnumerator>();
        internal object wait;                    // what the top of the stack yielded last
        internal double resumeAt;                // for WaitForSeconds (scaled time)
        internal int lastFrame = -1;             // frame it last ran in
        internal bool done;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1f;
                return false;
            }
        }
    }

    /// <summary>A scene load in progress (SceneManager.LoadSceneAsync).</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool sync;
        internal bool reachedReady;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
