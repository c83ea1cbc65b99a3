// Stand-in helper (not a Unity API): the host or a test sets legacy UnityEngine.Input state here; Down/Up edges last one frame.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static class InputState
    {
        // keys are KeyCode or button-name strings
        internal static HashSet<object> held = new HashSet<object>(), down = new HashSet<object>(), up = new HashSet<object>();
        static HashSet<object> nextDown = new HashSet<object>(), nextUp = new HashSet<object>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 MousePosition;
        public static Touch[] Touches = new Touch[0];

        /// <summary>Presses a key; GetKeyDown is true during the next frame.</summary>
        public static void Press(KeyCode key) => Press((object)key);
        public static void Release(KeyCode key) => Release((object)key);
        /// <summary>Presses a legacy Input Manager button by name (e.g. "Start1").</summary>
        public static void PressButton(string button) => Press((object)button);
        public static void ReleaseButton(string button) => Release((object)button);
        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        static void Press(object k) { if (held.Add(k)) nextDown.Add(k); }
        static void Release(object k) { if (held.Remove(k)) nextUp.Add(k); }

        /// <summary>Start of a frame: the presses and releases since the last frame become this frame's edges.</summary>
        internal static void BeginFrame()
        {
            down = nextDown; up = nextUp;
            nextDown = new HashSet<object>(); nextUp = new HashSet<object>();
        }

        public static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); axes.Clear();
            MousePosition = Vector3.zero; Touches = new Touch[0];
        }
    }
}
