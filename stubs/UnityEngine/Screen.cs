// Plain stand-in for the Unity engine: Screen, a window of a size the host or a test can set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi { get { return 96f; } }
        public static bool fullScreen { get; set; }
    }
}
