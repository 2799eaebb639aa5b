// Stand-in for Unity's Input, Touch, KeyCode, Screen and Camera: the host sets the input, there is no device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool mouseNext, mouseNow;
        static TouchPhase? touchNext, touchNow;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

        // Kept after the frame, as a real mouse stays where it was.
        public static Vector3 mousePosition { get; private set; }

        // Points the mouse at screenPos now; button 0 is down (GetMouseButton and GetMouseButtonDown) for the next Frame only.
        public static void SetMouse(Vector3 screenPos)
        {
            mousePosition = screenPos;
            mouseNext = true;
        }

        // GetKeyDown(key) is true for the next Frame only.
        public static void SetKey(KeyCode key) { keysNext.Add(key); }

        // One touch at the mouse position, in this phase, for the next Frame only.
        public static void SetTouch(TouchPhase phase) { touchNext = phase; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow; }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }
        public static int touchCount { get { return touchNow.HasValue ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touchNow.HasValue) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { fingerId = 0, position = mousePosition, phase = touchNow.Value };
        }

        internal static void BeginFrame()
        {
            mouseNow = mouseNext;
            touchNow = touchNext;
            keysNow.Clear();
            keysNow.UnionWith(keysNext);
            mouseNext = false;
            touchNext = null;
            keysNext.Clear();
        }

        internal static void EndFrame()
        {
            mouseNow = false;
            touchNow = null;
            keysNow.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            mouseNext = false;
            touchNext = null;
            keysNext.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    // The one camera: one world unit to a screen pixel, world origin at the screen's centre.
    public class Camera
    {
        public static Camera main { get; } = new Camera();

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
    }
}
