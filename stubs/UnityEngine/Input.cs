// Stand-in for the Unity engine: Input, the touches, keys, mouse and tilt that the host sets for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the current frame sees, taken from the host's state when the frame starts.
        internal static Touch[] frame_touches = new Touch[0];
        internal static HashSet<KeyCode> frame_keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> last_keys = new HashSet<KeyCode>();
        internal static bool frame_mouse;
        internal static bool last_mouse;
        internal static Vector3 frame_mouse_position;
        internal static Vector3 frame_acceleration;
        internal static Dictionary<string, float> frame_axes = new Dictionary<string, float>();

        public static int touchCount { get { return frame_touches.Length; } }

        public static Touch GetTouch(int index)
        {
            return frame_touches[index];
        }

        public static Touch[] touches { get { return (Touch[])frame_touches.Clone(); } }

        public static bool GetKey(KeyCode key)
        {
            return frame_keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return frame_keys.Contains(key) && !last_keys.Contains(key);
        }

        // A key or mouse button held.
        public static bool anyKey { get { return frame_keys.Count > 0 || frame_mouse; } }

        /// <summary>
        /// Here and in the two methods below only button 0 is tracked, so buttons 1 and 2 never
        /// read as held, pressed or released, while Unity reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && frame_mouse;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && frame_mouse && !last_mouse;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !frame_mouse && last_mouse;
        }

        public static Vector3 mousePosition { get { return frame_mouse_position; } }

        public static Vector3 acceleration { get { return frame_acceleration; } }

        // 0 unless the host has set the axis.
        public static float GetAxis(string axisName)
        {
            float value;
            // Unity instead throws an ArgumentException for an axis name that is not set up in its
            // input settings.
            return frame_axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    public struct Touch
    {
        internal int finger_id;
        internal Vector2 touch_position;
        internal TouchPhase touch_phase;
        internal Vector2 delta_position;

        // How far the finger moved since the last frame.
        public Vector2 deltaPosition { get { return delta_position; } }

        public Vector2 position { get { return touch_position; } }

        public TouchPhase phase { get { return touch_phase; } }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27,
        C = 99,
        F = 102,
        H = 104,
        P = 112,
        X = 120,
        Z = 122,
        Delete = 127,
        LeftShift = 304,
        LeftControl = 306,
        JoystickButton0 = 330
    }
}
