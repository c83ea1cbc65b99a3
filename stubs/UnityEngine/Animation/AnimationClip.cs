// Stand-in for UnityEngine.AnimationClip, AnimationEvent, WrapMode, RuntimeAnimatorController (Unity engine): blank clips with timed events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Settable here and empty by default; in Unity this list is read-only and comes from the
        /// controller asset.
        /// </summary>
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        List<AnimationEvent> list = new List<AnimationEvent>();
        /// <summary>
        /// Settable here; in Unity the length is read-only and follows from the clip's curves.
        /// </summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        public void AddEvent(AnimationEvent e) { list.Add(e); list = list.OrderBy(x => x.time).ToList(); }

        // sends the events whose play time lies in [from, to); stops when still() turns false (state changed by a receiver)
        internal void FireEvents(GameObject target, float from, float to, bool loop, Func<bool> still)
        {
            if (to <= from || list.Count == 0) return;
            int k0 = 0, k1 = 0;
            if (loop && length > 0) { k0 = (int)Math.Floor(from / length); k1 = (int)Math.Floor(to / length); }
            var evs = list.ToArray();
            for (int k = k0; k <= k1; k++)
                foreach (var e in evs)
                {
                    float t = k * length + e.time;
                    if (t < from || t >= to) continue;
                    Send(target, e);
                    if (!still()) return;
                }
        }

        // Unity picks the parameter by the receiver's signature: none, string, float, int, AnimationEvent or Object
        static void Send(GameObject go, AnimationEvent e)
        {
            if (go == null) return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null) continue;
                var m = StandIn.Messages.Find(mb.GetType(), e.functionName, 1);
                Type p = m?.GetParameters()[0].ParameterType;
                object arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter
                    : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                StandIn.Messages.Send(mb, e.functionName, arg, m != null);
            }
        }
    }
}
