// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo (Unity engine): states are the controller's clips played by name, parameters kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    // No state machine: the first clip of the controller is the default state; non-looping states hold at their end.
    public class Animator : Behaviour
    {
        // play state, not copied by Instantiate
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] AnimationClip state;
        [NonSerialized] float time;
        [NonSerialized] bool stopped;
        [NonSerialized] int version;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        AnimationClip Current
        {
            get
            {
                if (state == null && runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
                    state = runtimeAnimatorController.animationClips[0];
                return state;
            }
        }

        AnimationClip Find(string name)
        {
            if (runtimeAnimatorController == null || name == null) return null;
            string shortName = name.Substring(name.LastIndexOf('.') + 1);
            AnimationClip found = null;
            foreach (var c in runtimeAnimatorController.animationClips)
                if (c != null && (c.name == name || (found == null && c.name == shortName))) found = c;
            return found;
        }

        /// <summary>
        /// Any name is stored, even one the controller does not define; Unity warns that such a
        /// parameter does not exist and sets nothing.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// A trigger is stored as a plain true that nothing ever resets, since there are no
        /// transitions to consume it; in Unity a transition that uses the trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        // the state already playing is not restarted unless a normalized time is given (as in Unity)
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            AnimationClip c = Find(stateName);
            if (c == null) return;
            if (c == Current && !stopped && float.IsNegativeInfinity(normalizedTime)) return;
            state = c;
            stopped = false;
            version++;
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * c.length;
        }

        /// <summary>
        /// Switches at once, as Play does, ignoring the transition duration; Unity blends the two
        /// states over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateName, layer, normalizedTimeOffset);

        public void ForceStateNormalizedTime(float normalizedTime) { if (Current != null) time = normalizedTime * state.length; }

        public void Stop() => stopped = true;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip c = Current;
            if (c == null) return default;
            return new AnimatorStateInfo { name = c.name, length = c.length, loop = c.isLooping, normalizedTime = c.length > 0 ? time / c.length : 1f };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            Current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = state } };

        internal override void EngineUpdate(float deltaTime)
        {
            AnimationClip c = Current;
            if (c == null || stopped) return;
            float from = time;
            time += deltaTime * speed;
            int v = version;
            c.FireEvents(gameObject, from, time, c.isLooping, () => v == version && !stopped && this != null);
        }
    }
}
