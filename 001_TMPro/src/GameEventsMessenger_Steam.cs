/*
 * Mirrors game metric events into Steam user stats and achievements. Each override first passes
 * the event to the base messenger. The events that carry a running total then also write a Steam
 * stat named after the metric. Per-increment events and level or battle setup events go only to
 * the base. Story achievements are set directly. Progress achievements update a "Stat_"-prefixed
 * stat and unlock the achievement once they reach 100 percent. Every Steam write goes through the
 * guarded helpers, which do nothing until SteamManager reports initialization.
 */
using UnityEngine;
using Steamworks;

public class GameEventsMessenger_Steam : MetricsEventsMessenger
{

    public GameEventsMessenger_Steam()
    {
    }

    string UserUID
    {
        get
        {
            return GameManager.SocialManager.UserUID;
        }
    }

    int UserID
    {
        get
        {
            return GameManager.SocialManager.UserID;
        }
    }

    System.Guid SessionID
    {
        get
        {
            return GameManager.GameSessionID;
        }
    }

    void HandleOnRecordCompleted(int userId, uint returnCode)
    {
    }

    /// <summary>
    /// Marks the named achievement as unlocked and immediately calls StoreStats, so the unlock is
    /// pushed without waiting for a later batch. Nothing happens when Steam is not initialized.
    /// </summary>
    static private void SetAchievement(string name)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Each stat write is followed by its own StoreStats call, so every total update is committed
    /// on its own. The write is skipped entirely when Steam is not initialized.
    /// </summary>
    static private void SetStat(string name, int value)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat(name, value);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// This overload is used for float stats such as CombatTime and the progress-achievement
    /// percentages.
    /// </summary>
    static private void SetStat(string name, float value)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat(name, value);
            SteamUserStats.StoreStats();
        }
    }

    #region Custom Events

    public override void LevelLoaded(int levelID)
    {
        base.LevelLoaded(levelID);
    }

    public override void BattleStarted(PartySetup setup)
    {
        base.BattleStarted(setup);
    }

    public override void BattleStarted(EngageManager.EngageSetup setup)
    {
        base.BattleStarted(setup);
    }

    public override void GameProgress(float progress)
    {
        base.GameProgress(progress);
    }

    public override void MoneyAdded(int added)
    {
        base.MoneyAdded(added);
    }

    /// <summary>
    /// Only the total is pushed to Steam, and the stat is overwritten with the absolute value. For
    /// example, a MoneyTotal of 1500 sets "Money" to 1500 whatever was added.
    /// </summary>
    public override void MoneyTotal(int total)
    {
        base.MoneyTotal(total);
        SetStat("Money", total);
    }

    public override void ItemsAdded(int added)
    {
        base.ItemsAdded(added);
    }

    public override void ItemsTotal(int total)
    {
        base.ItemsTotal(total);
        SetStat("Items", total);
    }

    public override void XPAdded(int added)
    {
        base.XPAdded(added);
    }

    public override void XPTotal(int total)
    {
        base.XPTotal(total);
        SetStat("XP", total);
    }

    public override void FPAdded(int added)
    {
        base.FPAdded(added);
    }

    public override void FPTotal(int total)
    {
        base.FPTotal(total);
        SetStat("FP", total);
    }

    public override void BattleVictory()
    {
        base.BattleVictory();
    }

    public override void BattleVictoryTotal(int total)
    {
        base.BattleVictoryTotal(total);
        SetStat("BattleVictory", total);
    }

    public override void BattleDefeated()
    {
        base.BattleDefeated();
    }

    public override void BattleDefeatedTotal(int total)
    {
        base.BattleDefeatedTotal(total);
        SetStat("BattleDefeated", total);
    }

    public override void BattleDraw()
    {
        base.BattleDraw();
    }

    public override void BattleDrawTotal(int total)
    {
        base.BattleDrawTotal(total);
        SetStat("BattleDraw", total);
    }

    public override void DamageDealt(int added)
    {
        base.DamageDealt(added);
    }

    public override void DamageDealtTotal(int total)
    {
        base.DamageDealtTotal(total);
        SetStat("DamageDealt", total);
    }

    public override void CombatTime(float added)
    {
        base.CombatTime(added);
    }

    public override void CombatTimeTotal(float total)
    {
        base.CombatTimeTotal(total);
        // This resolves to the float overload of SetStat, so the Steam stat must be defined as a
        // float stat.
        SetStat("CombatTime", total);
    }

    public override void PlayerDeath()
    {
        base.PlayerDeath();
    }

    public override void PlayerDeathsTotal(int total)
    {
        base.PlayerDeathsTotal(total);
        SetStat("PlayerDeaths", total);
    }

    public override void EnemyKilled()
    {
        base.EnemyKilled();
    }

    public override void EnemiesKilledTotal(int total)
    {
        base.EnemiesKilledTotal(total);
        SetStat("EnemiesKilled", total);
    }

    public override void MoneyStolen(int added)
    {
        base.MoneyStolen(added);
    }

    public override void MoneyStolenTotal(int total)
    {
        base.MoneyStolenTotal(total);
        SetStat("MoneyStolen", total);
    }

    public override void ItemsStolen(int added)
    {
        base.ItemsStolen(added);
    }

    public override void ItemsStolenTotal(int total)
    {
        base.ItemsStolenTotal(total);
        SetStat("ItemsStolen", total);
    }

    public override void FruitsHarvested(int added)
    {
        base.FruitsHarvested(added);
    }

    /// <summary>
    /// The added count goes only to the base messenger, while Steam receives the total.
    /// </summary>
    public override void FruitsHarvestedTotal(int added, int total)
    {
        base.FruitsHarvestedTotal(added, total);
        SetStat("FruitsHarvested", total);
    }

    public override void ChestOpened()
    {
        base.ChestOpened();
    }

    public override void ChestOpenedTotal(int total)
    {
        base.ChestOpenedTotal(total);
        SetStat("ChestsOpened", total);
    }

    public override void GhostsDefeated(int ghostsDefeated, float progress)
    {
        base.GhostsDefeated(ghostsDefeated, progress);
        // The Steam stat takes the ghostsDefeated count, and progress is passed only to the base.
        SetStat("GhostsDefeated", ghostsDefeated);
    }
    #endregion Custom Events

    public override void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
    {
        base.StoryAchievementUnlocked(storyAchievement);
        // The achievement identifier is the enum member's name, so Steam's achievement names must
        // match it exactly.
        SetAchievement(storyAchievement.ToString());
    }

    public override void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
    {
        base.UpdateProgressAchievement(progressAchievement, progress);
        // This converts the fraction to a percentage. For example, 0.5 becomes 50, and that value
        // is written to the stat.
        progress *= 100;
        // For a member named X, the stat is "Stat_X", and the achievement itself is "X".
        string stat = "Stat_" + progressAchievement.ToString();
        SetStat(stat, progress);

        // At a progress of 1.0 or above, the scaled value reaches 100 and the achievement is also
        // unlocked, after the stat has already been written with that value.
        if (progress >= 100)
        {
            SetAchievement(progressAchievement.ToString());
        }
    }
}
