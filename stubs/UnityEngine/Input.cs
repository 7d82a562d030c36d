// Stand-in for UnityEngine.Input: one pointer (mouse and single touch) and key presses set by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector2 s_pos, s_lastPos, s_nextPos;
        static bool s_pressed, s_wasPressed, s_nextPressed;
        static readonly HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported { get { return true; } }

        // Host side: where the pointer is and whether it is pressed, from the next frame on.
        public static void SetPointer(Vector2 screenPos, bool pressed) { s_nextPos = screenPos; s_nextPressed = pressed; }

        // Host side: the key is down for the next frame only (GetKeyUp reports it the frame after).
        public static void SetKeyDown(KeyCode key) { s_nextKeys.Add(key); }

        internal static void BeginFrame()
        {
            s_lastPos = s_pos;
            s_wasPressed = s_pressed;
            s_pos = s_nextPos;
            s_pressed = s_nextPressed;
            s_up.Clear();
            s_up.UnionWith(s_held);
            s_up.ExceptWith(s_nextKeys);
            s_held.Clear();
            s_held.UnionWith(s_nextKeys);
            s_down.Clear();
            s_down.UnionWith(s_nextKeys);
            s_nextKeys.Clear();
        }

        internal static void Reset()
        {
            s_pos = s_lastPos = s_nextPos = Vector2.zero;
            s_pressed = s_wasPressed = s_nextPressed = false;
            s_nextKeys.Clear(); s_held.Clear(); s_down.Clear(); s_up.Clear();
        }

        public static Vector3 mousePosition { get { return s_pos; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pressed && !s_wasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_pressed && s_wasPressed; }

        public static int touchCount { get { return s_pressed || s_wasPressed ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
            TouchPhase phase = !s_pressed ? TouchPhase.Ended : !s_wasPressed ? TouchPhase.Began : s_pos != s_lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch
            {
                fingerId = 0, position = s_pos, phase = phase, tapCount = 1, deltaTime = Time.unscaledDeltaTime,
                deltaPosition = phase == TouchPhase.Began ? Vector2.zero : s_pos - s_lastPos
            };
        }
        public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key) || (key == KeyCode.Mouse0 && s_pressed); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonDown(0)); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonUp(0)); }
        public static bool anyKey { get { return s_held.Count > 0 || s_pressed; } }
        public static bool anyKeyDown { get { return s_down.Count > 0 || GetMouseButtonDown(0); } }
        public static Vector3 acceleration { get { return new Vector3(0f, -1f, 0f); } }
    }
}
