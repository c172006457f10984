// Plain stand-in for the Unity engine: Time advances by a fixed step each frame that
// EngineLoop.Step runs.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        // The stand-in's own: the length of one frame, in unscaled seconds.
        public static float frameStep = 1f / 60f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static float deltaTime { get { return frameStep * timeScale; } }
        public static float unscaledDeltaTime { get { return frameStep; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedTime { get { return time; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static float captureFramerate { get; set; }
    }
}
