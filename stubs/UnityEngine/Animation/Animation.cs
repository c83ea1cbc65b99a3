// Stand-in for UnityEngine.Animation (Unity engine): legacy clip player by state name, firing clip events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only one state plays at a time, with no blending, weights or speed, and no curves are
    /// sampled; Unity's Animation can blend several states and animates the clip's curves.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] string playingName;
        [NonSerialized] float time;
        [NonSerialized] int version;

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool IsPlaying(string name) => playing != null && playingName == name;

        public void AddClip(AnimationClip clip, string newName) => states[newName] = clip;
        public AnimationClip GetClip(string name) => name != null && states.TryGetValue(name, out AnimationClip c) ? c : null;

        // a state already playing keeps its time (as in Unity)
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null) return false;
            if (playing == c && playingName == animation) return true;
            playing = c; playingName = animation; time = 0; version++;
            return true;
        }

        public void Stop() { playing = null; playingName = null; version++; }

        internal override void EngineUpdate(float deltaTime)
        {
            AnimationClip c = playing;
            if (c == null) return;
            WrapMode wrap = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode;
            bool loop = wrap == WrapMode.Loop || wrap == WrapMode.PingPong;
            float from = time;
            time += deltaTime;
            int v = version;
            c.FireEvents(gameObject, from, time, loop, () => v == version && this != null);
            if (v == version && !loop && wrap != WrapMode.ClampForever && time >= c.length) Stop();
        }
    }
}
