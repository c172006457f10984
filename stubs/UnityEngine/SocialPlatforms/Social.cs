// Plain stand-in for the Unity engine: the Social API (UnityEngine.Social, in the UnityEngine
// namespace as in Unity) and UnityEngine.SocialPlatforms.GameCenter. A platform service: no Game
// Center is here and no user is signed in, so every report fails (its callback gets false).
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        // There is no platform banner to show; the setting is only held.
        static bool s_showCompletionBanner;

        public static void ShowDefaultAchievementCompletionBanner(bool value) { s_showCompletionBanner = value; }
    }
}
