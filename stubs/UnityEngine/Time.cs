// Stand-in for the Unity engine: Time, a deterministic clock that EngineHost.Step advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static float scaled_time;
        internal static float scaled_delta;
        internal static float fixed_time;
        internal static float realtime;
        internal static int frame_count;
        // True while FixedUpdate runs: time and deltaTime then give the fixed clock.
        internal static bool in_fixed;
        private static float time_scale = 1f;
        private static float maximum_delta_time = 1f / 3f;
        private static float fixed_delta_time = 0.02f;

        public static float time { get { return in_fixed ? fixed_time : scaled_time; } }

        public static float deltaTime { get { return in_fixed ? fixed_delta_time : scaled_delta; } }

        public static float timeScale
        {
            get { return time_scale; }
            set { time_scale = value; }
        }

        public static float maximumDeltaTime
        {
            get { return maximum_delta_time; }
            set { maximum_delta_time = value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixed_delta_time; }
            set { fixed_delta_time = value; }
        }

        // Advances with every frame whatever the time scale.
        public static float realtimeSinceStartup { get { return realtime; } }

        public static int frameCount { get { return frame_count; } }

        /// <summary>
        /// Unity's Time has no such member. It zeroes the clocks and the frame count and restores
        /// timeScale 1, maximumDeltaTime 1/3 and fixedDeltaTime 0.02, Unity's starting values.
        /// </summary>
        internal static void Reset()
        {
            scaled_time = 0f;
            scaled_delta = 0f;
            fixed_time = 0f;
            realtime = 0f;
            frame_count = 0;
            in_fixed = false;
            time_scale = 1f;
            maximum_delta_time = 1f / 3f;
            fixed_delta_time = 0.02f;
        }
    }
}
