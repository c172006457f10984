/*
 * Reports achievements to Game Center through Unity's Social API after the base messenger has
 * handled each event. Progress goes out as a percentage from 0 to 100, and the result is only
 * logged.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameEventsMessenger_GameCenter : MetricsEventsMessenger
{
    public GameEventsMessenger_GameCenter()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
    }

    public override void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
    {
        base.StoryAchievementUnlocked(storyAchievement);
        // Unlocking a story achievement reports it as fully complete (100), using the enum
        // member's name as the achievement identifier.
        ReportProgress(storyAchievement.ToString(), 100);
    }

    public override void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
    {
        base.UpdateProgressAchievement(progressAchievement, progress);
        // The incoming progress is a fraction, and Social.ReportProgress expects a percentage. For
        // example, 0.25 is reported as 25.
        ReportProgress(progressAchievement.ToString(), progress * 100);
    }

    private void ReportProgress(string achievement, float progress)
    {
        Debug.Log("Reporting Progress on Achievement on: " + achievement + " at " + progress);
        Social.ReportProgress(achievement.ToString(), progress, (s) => { ReportedProgress(s); });
    }

    void ReportedProgress(bool success)
    {
        Debug.Log("Reporting GameCenter Achievement Success: " + success);
    }
}
