// Stand-in for the Unity engine: Input reads the state that the host sets through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Members count up from 0, not with Unity's values (Backspace is 8 there), so int casts
    /// differ.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        static readonly HashSet<string> pressedNext = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string[] joysticks = new string[0];

        internal static void Set(string name, bool pressed)
        {
            if (pressed) { held.Add(name); pressedNext.Add(name); }
            else held.Remove(name);
        }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressedNext);
            pressedNext.Clear();
        }
        internal static void Clear()
        {
            held.Clear(); down.Clear(); pressedNext.Clear(); axes.Clear();
            joysticks = new string[0];
        }

        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        /// <summary>
        /// An unset name gives 0, while Unity throws for an axis not in its input settings and
        /// smooths axis values.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool anyKeyDown => down.Count > 0;
        public static string[] GetJoystickNames() => (string[])joysticks.Clone();
    }

    public enum CursorLockMode { None }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
