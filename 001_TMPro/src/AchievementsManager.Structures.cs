/*
 * Snapshots the achievement state into serializable arrays for saving and exposes them read-only
 * for loading. AchievementsSave walks the manager's story and progress collections as key-value
 * pairs. It wraps each story pair in a StoryAchievementSave (the achievement with an unlocked
 * flag) and each progress pair in a ProgressAchievementSave (the achievement with a float
 * progress). Each of the three types also has a parameterless constructor that leaves its fields
 * at their defaults, with arrays null, so the properties return only what a deserializer fills in.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Save
[System.Serializable]
[RuntimeSerializable]
public class AchievementsSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private StoryAchievementSave[] m_storyAchievements;
    [SerializeField]
    [RuntimeSerializeField]
    private ProgressAchievementSave[] m_progressAchievements;

    public AchievementsSave() { }
    /// <summary>
    /// Each collection is enumerated as key-value pairs and written by a running index, so array
    /// order follows the collection's enumeration order; two story entries, for example, fill slots
    /// 0 and 1. The same counter is reused for the second loop, which is why it is reset to 0
    /// before filling the progress array.
    /// </summary>
    public AchievementsSave(AchievementsManager achievements) : base(true) {
        m_storyAchievements = new StoryAchievementSave[achievements.StoryAchievements.Count];
        int index = 0;
        foreach (var story in achievements.StoryAchievements) {
            m_storyAchievements[index] = new StoryAchievementSave(story.Key, story.Value);
            ++index;
        }

        index = 0;
        m_progressAchievements = new ProgressAchievementSave[achievements.ProgressAchievements.Count];
        foreach (var progress in achievements.ProgressAchievements) {
            m_progressAchievements[index] = new ProgressAchievementSave(progress.Key, progress.Value);
            ++index;
        }
    }

    #region Properties
    public StoryAchievementSave[] StoryAchievements { get { return m_storyAchievements; } }
    public ProgressAchievementSave[] PogressAchievements { get { return m_progressAchievements; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class StoryAchievementSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private AchievementsManager.StoryAchievement m_achievement;
    [SerializeField]
    [RuntimeSerializeField]
    private bool m_unlocked;

    public StoryAchievementSave() { }
    public StoryAchievementSave(AchievementsManager.StoryAchievement achievement, bool unlocked) : base(true) {
        m_achievement = achievement;
        m_unlocked = unlocked;
    }

    #region Properties
    public AchievementsManager.StoryAchievement Achievement { get { return m_achievement; } }
    public bool Unlocked { get { return m_unlocked; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class ProgressAchievementSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private AchievementsManager.ProgressAchievement m_achievement;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_progress;

    public ProgressAchievementSave() { }
    /// <summary>
    /// Progress is stored as the raw float taken from the collection's value, with no clamping or
    /// rounding.
    /// </summary>
    public ProgressAchievementSave(AchievementsManager.ProgressAchievement achievement, float progress) : base(true) {
        m_achievement = achievement;
        m_progress = progress;
    }

    #region Properties
    public AchievementsManager.ProgressAchievement Achievement { get { return m_achievement; } }
    public float Progress { get { return m_progress; } }
    #endregion
}
#endregion
