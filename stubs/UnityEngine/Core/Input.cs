// Stand-in for UnityEngine.Input (legacy input, Unity engine): keys, buttons, axes, mouse and touches whose state StandIn.InputState sets.
using StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock = 300, CapsLock = 301, ScrollLock = 302,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public class Input
    {
        public static bool GetKey(KeyCode key) => InputState.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => InputState.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => InputState.up.Contains(key);
        /// <summary>
        /// Only the name is looked up in the pressed set; Unity throws an ArgumentException for a
        /// button not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => InputState.down.Contains(buttonName);
        /// <summary>
        /// An unknown axis gives 0 here, whereas Unity throws an ArgumentException for an axis not
        /// set up.
        /// </summary>
        public static float GetAxis(string axisName) => InputState.axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool anyKeyDown => InputState.down.Count > 0;
        public static Vector3 mousePosition => InputState.MousePosition;
        public static Touch[] touches => (Touch[])InputState.Touches.Clone();
        public static int touchCount => InputState.Touches.Length;
    }
}
