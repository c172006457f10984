// Plain stand-in for the Unity engine: Time advances by a fixed step each frame that
// EngineLoop.Step runs.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        // The stand-in's own: the length of one frame, in unscaled seconds.
        public static float frameStep = 1f / 60f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        internal static float levelLoadTime;
        public static float deltaTime { get { return frameStep * timeScale; } }
        public static float unscaledDeltaTime { get { return frameStep; } }
        public static int frameCount { get; internal set; }
    }
}
