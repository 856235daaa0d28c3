// Stand-in for the Unity engine (UnityEngine): Time. A fixed 1/60 s step so a run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double timeD;
        /// <summary>Scaled seconds of this frame (Step * timeScale).</summary>
        public static float deltaTime => Step * timeScale;
        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time => (float)timeD;
        public static float timeScale { get; set; } = 1f;
        /// <summary>Frames run so far (the current frame's number inside a frame).</summary>
        public static int frameCount { get; internal set; }
    }
}
