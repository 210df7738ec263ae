// Stand-in for UnityEngine.Input (the old input manager): key and mouse state for the current frame, fed by
// the host through StandIn.HostInput and applied at the start of the next frame, as the engine reads devices.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<string> joysticks = new List<string>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static string[] GetJoystickNames() => joysticks.ToArray();

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            joysticks.Clear();
            mousePosition = Vector3.zero;
            StandIn.HostInput.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47, Equals = 61,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum CursorMode { Auto, ForceSoftware }
}

namespace StandIn
{
    /// <summary>The host's keyboard, mouse and pads: what it sets now reaches the scripts in the next frame.</summary>
    public static class HostInput
    {
        static readonly List<(KeyCode key, bool press, int frame)> queue = new List<(KeyCode, bool, int)>();

        /// <summary>Raised at the start of the frame that sees a key go down or up (the input system's devices).</summary>
        public static event Action<KeyCode> KeyPressed, KeyReleased;

        public static void Press(KeyCode key) => queue.Add((key, true, 0));

        public static void Release(KeyCode key) => queue.Add((key, false, 0));

        /// <summary>Down in the next frame, up in the one after.</summary>
        public static void Tap(KeyCode key)
        {
            queue.Add((key, true, 0));
            queue.Add((key, false, 1));
        }

        public static Vector3 MousePosition
        {
            get => UnityEngine.Input.mousePosition;
            set => UnityEngine.Input.mousePosition = value;
        }

        /// <summary>Names of the connected pads, as Input.GetJoystickNames gives them.</summary>
        public static List<string> Joysticks => UnityEngine.Input.joysticks;

        /// <summary>The pad's left stick, -1 to 1 on each axis; it stays tilted until set back to zero.</summary>
        public static Vector2 LeftStick { get; set; }

        internal static void Clear()
        {
            queue.Clear();
            LeftStick = Vector2.zero;
        }

        internal static void Apply()
        {
            var due = queue.FindAll(e => e.frame == 0);
            queue.RemoveAll(e => e.frame == 0);
            for (int i = 0; i < queue.Count; i++)
                queue[i] = (queue[i].key, queue[i].press, queue[i].frame - 1);
            foreach (var (key, press, _) in due)
            {
                if (press)
                {
                    if (UnityEngine.Input.held.Add(key))
                        UnityEngine.Input.down.Add(key);
                    KeyPressed?.Invoke(key);
                }
                else
                {
                    if (UnityEngine.Input.held.Remove(key))
                        UnityEngine.Input.up.Add(key);
                    KeyReleased?.Invoke(key);
                }
            }
        }
    }
}
