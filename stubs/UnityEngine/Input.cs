// Stand-in of the engine: Input. Headless: no touches; the mouse's left button is the host's tap (PressMouse, ReleaseMouse), its pointer
// (mousePosition) follows the host's finger while it is down (a drag); a key the host presses (PressKey) is down for the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly Dictionary<string, int> s_keys = new Dictionary<string, int>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        static int s_mouseDown = -1, s_mouseUp = -1; // the frames the left button went down and up
        public static bool GetMouseButton(int button) => button == 0 && Time.frameCount >= s_mouseDown && (s_mouseUp < s_mouseDown || Time.frameCount < s_mouseUp);
        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == s_mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Time.frameCount == s_mouseUp;

        /// <summary>Host hook: the left button goes down on target: down during the next frame, held until ReleaseMouse, the pointer at
        /// the target's screen point (UI: its position, where the stand-in's canvases stand; a scene object: where Camera.main shows
        /// it); the event system takes the press (EventSystem.Press).</summary>
        public static void PressMouse(GameObject target)
        {
            var p = target.GetComponentInParent<Canvas>() == null && Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : target.transform.position;
            mousePosition = new Vector3(p.x, p.y, 0);
            s_mouseDown = Time.frameCount + 1;
            if (EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.Press(target);
        }
        /// <summary>Host hook: the left button is up during the next frame.</summary>
        public static void ReleaseMouse() => s_mouseUp = Time.frameCount + 1;
        public static bool anyKeyDown => s_keys.ContainsValue(Time.frameCount);

        /// <summary>Host hook: the key with this name (e.g. "escape", or a KeyCode name) is down during the next frame.</summary>
        public static void PressKey(string name) => s_keys[Name(name)] = Time.frameCount + 1;
        static string Name(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && k != KeyCode.None ? Name(k) : name.ToLowerInvariant();
        static string Name(KeyCode k) => k == KeyCode.Escape ? "escape" : k == KeyCode.Return ? "return" : k == KeyCode.Space ? "space" : k.ToString().ToLowerInvariant();
        public static bool GetKeyDown(string name) => s_keys.TryGetValue(Name(name), out var f) && f == Time.frameCount;
        public static bool GetKeyDown(KeyCode key) => s_keys.TryGetValue(Name(key), out var f) && f == Time.frameCount;
        public static bool GetKeyUp(string name) => s_keys.TryGetValue(Name(name), out var f) && f == Time.frameCount - 1;
        public static bool GetKeyUp(KeyCode key) => s_keys.TryGetValue(Name(key), out var f) && f == Time.frameCount - 1;
        public static bool GetKey(string name) => GetKeyDown(name);
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
    }
}
