// Plain stand-in for the Unity engine: Application, Cursor,
// QualitySettings, RenderSettings, LightmapSettings and the enums they use.
// The host or a test may set Application.persistentDataPath (default: a folder under the
// system temp folder), dataPath, streamingAssetsPath (default: dataPath/StreamingAssets),
// platform and systemLanguage; Application.Quit only records that it was asked (isQuitting).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, WiiU = 30, tvOS = 31, Switch = 32,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18,
    }

    public static class Application
    {
        static string s_persistentDataPath;
        static string s_dataPath;
        static string s_streamingAssetsPath;

        public static string productName = "Game";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        /// <summary>
        /// Fixed values here, true and false. In Unity isPlaying is false in the editor outside
        /// play mode, and isEditor is true whenever the code runs inside the editor.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) s_persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", productName);
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }
        public static string dataPath
        {
            get { return s_dataPath ?? Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/'); }
            set { s_dataPath = value; }
        }
        public static string streamingAssetsPath
        {
            get { return s_streamingAssetsPath ?? dataPath + "/StreamingAssets"; }
            set { s_streamingAssetsPath = value; }
        }

        // The stand-in's own: Quit was asked for.
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; }

    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Only stored here. In Unity the count sets how many vertical blanks each frame waits for,
        /// and 0 turns vertical sync off.
        /// </summary>
        public static int vSyncCount = 1;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float haloStrength = 0.5f;
        public static float flareStrength = 1f;
        public static float flareFadeSpeed = 3f;
        public static Material skybox;
    }

    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor;
        public Texture2D lightmapDir;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightmapsMode lightmapsMode;
        // The scene's baked light probes; a scene here has none.
        public static LightProbes lightProbes;
    }

    public sealed class LightProbes : Object
    {
        public UnityEngine.Rendering.SphericalHarmonicsL2[] bakedProbes = new UnityEngine.Rendering.SphericalHarmonicsL2[0];
    }
}
