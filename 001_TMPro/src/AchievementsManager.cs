using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the player's achievements: story achievements are unlocked once by game states and
/// events; progress achievements hold a fraction (1 = complete) worked out from the statistics
/// and the achievement settings. Every change is reported to the GameEventsManager, whose
/// messengers pass it on to the platform. The state is saved and loaded with the game.
/// </summary>
public class AchievementsManager : BaseGameManager
{
    public enum StoryAchievement
    {
        NONE,
        DEBUG,
    }

    /// <summary>
    /// The name is the platform's name for the achievement (and "Stat_" + name its progress stat).
    /// </summary>
    public enum ProgressAchievement
    {
        None,
        DEBUG,
        Achievement_12,
        Achievement_13,
        Achievement_14,
        Achievement_15,
        Achievement_16,
        Achievement_17,
        Achievement_18,
        Achievement_19,
        Achievement_20,
        Achievement_22,
        Achievement_23,
        Achievement_26,
        Achievement_29,
        Achievement_30,
    }

    private Dictionary<StoryAchievement, bool> m_storyAchievements = new Dictionary<StoryAchievement, bool>();
    private Dictionary<ProgressAchievement, float> m_progressAchievements = new Dictionary<ProgressAchievement, float>();

    /// <summary>
    /// Every story achievement and whether it is unlocked (NONE excluded).
    /// </summary>
    public Dictionary<StoryAchievement, bool> StoryAchievements { get { return m_storyAchievements; } }

    /// <summary>
    /// Every progress achievement and its progress (None excluded).
    /// </summary>
    public Dictionary<ProgressAchievement, float> ProgressAchievements { get { return m_progressAchievements; } }

    /// <summary>
    /// Every achievement is listed (locked, at 0) from the start, before a game is loaded.
    /// </summary>
    public override void Build()
    {
        base.Build();

        Clear();
    }

    public override void InitLoad()
    {
        base.InitLoad();

        InitLoad(GameManager.SaveGame.CurrentSave.AchievementsSave);
    }

    /// <summary>
    /// Starts from all locked at 0, then applies what the save holds; a new game's save is empty.
    /// </summary>
    void InitLoad(AchievementsSave save)
    {
        Clear();

        if (save != null && save.HasContent)
        {
            if (save.StoryAchievements != null)
            {
                for (int i = 0; i < save.StoryAchievements.Length; i++)
                {
                    StoryAchievementSave story = save.StoryAchievements[i];
                    if (story != null && m_storyAchievements.ContainsKey(story.Achievement))
                    {
                        m_storyAchievements[story.Achievement] = story.Unlocked;
                    }
                }
            }

            if (save.PogressAchievements != null)
            {
                for (int i = 0; i < save.PogressAchievements.Length; i++)
                {
                    ProgressAchievementSave progress = save.PogressAchievements[i];
                    if (progress != null && m_progressAchievements.ContainsKey(progress.Achievement))
                    {
                        m_progressAchievements[progress.Achievement] = progress.Progress;
                    }
                }
            }
        }
    }

    public override void Reset()
    {
        base.Reset();

        Clear();
    }

    void Clear()
    {
        m_storyAchievements = new Dictionary<StoryAchievement, bool>();
        foreach (StoryAchievement story in Enum.GetValues(typeof(StoryAchievement)))
        {
            if (story != StoryAchievement.NONE)
            {
                m_storyAchievements[story] = false;
            }
        }

        m_progressAchievements = new Dictionary<ProgressAchievement, float>();
        foreach (ProgressAchievement progress in Enum.GetValues(typeof(ProgressAchievement)))
        {
            if (progress != ProgressAchievement.None)
            {
                m_progressAchievements[progress] = 0f;
            }
        }
    }

    public AchievementsSave Save()
    {
        return new AchievementsSave(this);
    }

    /// <summary>
    /// NONE is ignored; an achievement already unlocked is not reported again.
    /// </summary>
    public void ActivateStoryAchievement(StoryAchievement storyAchievement)
    {
        if (storyAchievement == StoryAchievement.NONE)
        {
            return;
        }

        bool unlocked;
        if (m_storyAchievements.TryGetValue(storyAchievement, out unlocked) && unlocked)
        {
            return;
        }

        m_storyAchievements[storyAchievement] = true;
        GameManager.GameEventsManager.StoryAchievementUnlocked(storyAchievement);
    }

    /// <summary>
    /// Stores the progress as given (1 = complete) and reports it when it changed. None is
    /// ignored.
    /// </summary>
    public void UpdateProgressAchievement(ProgressAchievement progressAchievement, float progress)
    {
        if (progressAchievement == ProgressAchievement.None)
        {
            return;
        }

        float current;
        if (m_progressAchievements.TryGetValue(progressAchievement, out current) && current == progress)
        {
            return;
        }

        m_progressAchievements[progressAchievement] = progress;
        GameManager.GameEventsManager.UpdateProgressAchievement(progressAchievement, progress);
    }

    /// <summary>
    /// A demo save continued in the full game: the unlocked story achievements are reported again
    /// and every progress achievement is worked out again from the statistics, so the platform
    /// receives what was earned in the demo.
    /// </summary>
    public void ValidateDemoAchievements()
    {
        List<StoryAchievement> unlocked = new List<StoryAchievement>();
        foreach (KeyValuePair<StoryAchievement, bool> pair in m_storyAchievements)
        {
            if (pair.Value)
            {
                unlocked.Add(pair.Key);
            }
        }
        for (int i = 0; i < unlocked.Count; i++)
        {
            GameManager.GameEventsManager.StoryAchievementUnlocked(unlocked[i]);
        }

        List<ProgressAchievement> progresses = new List<ProgressAchievement>(m_progressAchievements.Keys);
        for (int i = 0; i < progresses.Count; i++)
        {
            GameManager.GameEventsManager.UpdateProgressAchievement(progresses[i], m_progressAchievements[progresses[i]]);
        }

        UpdateAchievement_12();
        UpdateAchievement_15();
        UpdateAchievement_17();
        UpdateAchievement_18();
        UpdateAchievement_19();
        UpdateAchievement_23();
        UpdateAchievement_26();
        UpdateAchievement_29();
        UpdateAchievement_30();
    }

    #region Progress achievements

    /// <summary>
    /// Bestiary: share of the achievement enemy entries defeated.
    /// </summary>
    public void UpdateAchievement_12()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null || settings.m_enemies.Count == 0)
        {
            return;
        }

        UpdateProgressAchievement(ProgressAchievement.Achievement_12, settings.m_enemies.GetCompletionPercentage(progress.EnemiesDefeated));
    }

    /// <summary>
    /// Plants levelled to their last upgrade, out of the achievement plants.
    /// </summary>
    public void UpdateAchievement_15()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null)
        {
            return;
        }

        UpdateListAchievement(ProgressAchievement.Achievement_15, settings.m_plants, progress.PlantsLevelled);
    }

    /// <summary>
    /// Farm field: the share of the field's tiles that hold a plant.
    /// </summary>
    public void UpdateAchievement_16(float fieldFillRate)
    {
        UpdateProgressAchievement(ProgressAchievement.Achievement_16, fieldFillRate);
    }

    /// <summary>
    /// Talents crafted, out of the craftable talents.
    /// </summary>
    public void UpdateAchievement_17()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null)
        {
            return;
        }

        UpdateListAchievement(ProgressAchievement.Achievement_17, settings.m_craftablePerks, progress.TalentsCrafted);
    }

    /// <summary>
    /// Experience: the progress of the party's highest character toward the top level.
    /// </summary>
    public void UpdateAchievement_18()
    {
        if (GameManager.PartyManager == null)
        {
            return;
        }

        List<GameCharacter> party = GameManager.PartyManager.GetEntireParty();
        if (party == null)
        {
            return;
        }

        float best = 0f;
        for (int i = 0; i < party.Count; i++)
        {
            GameCharacter character = party[i];
            if (character == null || character.character == null)
            {
                continue;
            }

            int maxLevel = character.character.GetMaxLevel();
            if (maxLevel > 0)
            {
                best = Mathf.Max(best, Mathf.Clamp01((float)character.GetLevel() / maxLevel));
            }
        }

        UpdateProgressAchievement(ProgressAchievement.Achievement_18, best);
    }

    /// <summary>
    /// Friendship: the achievement friendships raised to the top friendship level.
    /// </summary>
    public void UpdateAchievement_19()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        if (settings == null || GameManager.PartyManager == null || settings.m_friendships.Count == 0)
        {
            return;
        }

        List<GameFriendship> friendships = GameManager.PartyManager.GetFriendships();
        int maxed = 0;
        for (int i = 0; i < settings.m_friendships.Count; i++)
        {
            for (int j = 0; j < friendships.Count; j++)
            {
                if (friendships[j].friendship != null && friendships[j].friendship.ID == settings.m_friendships[i]
                    && friendships[j].level >= Friendship.maxFriendshipLevel)
                {
                    maxed++;
                    break;
                }
            }
        }

        UpdateProgressAchievement(ProgressAchievement.Achievement_19, (float)maxed / settings.m_friendships.Count);
    }

    /// <summary>
    /// A rune placed on a rune grid.
    /// </summary>
    public void UpdateAchievement_20()
    {
        UpdateProgressAchievement(ProgressAchievement.Achievement_20, 1f);
    }

    /// <summary>
    /// Tournaments: the share of the tournaments won with the best ranking.
    /// </summary>
    public void UpdateAchievement_23()
    {
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (progress == null)
        {
            return;
        }

        int gold = 0;
        if (progress.ZaberRanking == TournamentManager.Ranking.Gold)
        {
            gold++;
        }
        if (progress.SuviaRanking == TournamentManager.Ranking.Gold)
        {
            gold++;
        }

        UpdateProgressAchievement(ProgressAchievement.Achievement_23, gold / 2f);
    }

    /// <summary>
    /// Critter plants planted, out of the achievement critter plants.
    /// </summary>
    public void UpdateAchievement_26()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null)
        {
            return;
        }

        UpdateListAchievement(ProgressAchievement.Achievement_26, settings.m_critterPlants, progress.PlantsPlanted);
    }

    /// <summary>
    /// Treasure maps completed, out of the achievement treasure maps.
    /// </summary>
    public void UpdateAchievement_29()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null)
        {
            return;
        }

        UpdateListAchievement(ProgressAchievement.Achievement_29, settings.m_treasureMaps, progress.TreasureMapsCompleted);
    }

    /// <summary>
    /// Weapons crafted, out of the achievement craftable weapons.
    /// </summary>
    public void UpdateAchievement_30()
    {
        AchievementSettings settings = DatabaseLoader.AchievementSettings;
        StatisticsManager.ProgressStatistics progress = GameProgress;
        if (settings == null || progress == null)
        {
            return;
        }

        UpdateListAchievement(ProgressAchievement.Achievement_30, settings.m_craftWeapons, progress.WeaponsCrafted);
    }

    /// <summary>
    /// Progress is the share of the required IDs that are done; an empty requirement list reports
    /// nothing. Example: 3 of 4 listed plants levelled gives 0.75.
    /// </summary>
    void UpdateListAchievement(ProgressAchievement achievement, List<int> required, List<int> done)
    {
        if (required == null || done == null || required.Count == 0)
        {
            return;
        }

        int count = 0;
        for (int i = 0; i < required.Count; i++)
        {
            if (done.Contains(required[i]))
            {
                count++;
            }
        }

        UpdateProgressAchievement(achievement, (float)count / required.Count);
    }

    StatisticsManager.ProgressStatistics GameProgress
    {
        get
        {
            return GameManager.StatisticsManager != null ? GameManager.StatisticsManager.GameProgress : null;
        }
    }

    #endregion
}
