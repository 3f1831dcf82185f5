// Stand-in for the Unity engine: Screen, the size and settings of the display, set by the host.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are plain fields that any code can set, unlike Unity, where width, height and dpi
        /// are read-only.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 320f;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            dpi = 320f;
            fullScreen = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
