// Stand-in for the Unity engine (UnityEngine.Time, Input, Debug, KeyCode). The clock advances with
// the frames that the host runs, not with the wall clock, so runs repeat exactly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static float frameTime;
        internal static float fixedTimeNow;
        internal static float frameDeltaTime;
        internal static bool inFixedStep;

        /// <summary>
        /// Scaled seconds since the start; inside FixedUpdate, the time of the fixed step.
        /// </summary>
        public static float time => inFixedStep ? fixedTimeNow : frameTime;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Unscaled seconds since the start.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        N = 110,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();

        /// <summary>
        /// The value the host set for the axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel"), 0 if none.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return held.ContainsKey(key);
        }

        /// <summary>
        /// True during the frame in which the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return held.TryGetValue(key, out int frame) && frame == Time.frameCount;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
