// Stand-in for UnityEngine.Input: one pointer (mouse and single touch) and key presses set by the host before each frame.
using System.Collections.Generic;

namespace UnityEngine
{

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
    }

    public static class Input
    {
        static Vector2 s_pos, s_lastPos, s_nextPos;
        static bool s_pressed, s_wasPressed, s_nextPressed;
        static readonly HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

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
        public static bool GetMouseButton(int button) { return button == 0 && s_pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pressed && !s_wasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_pressed && s_wasPressed; }

        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonUp(0)); }
    }
}
