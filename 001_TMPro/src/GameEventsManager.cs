/// <summary>
/// Single entry point for platform-facing game events: it keeps a static instance, forwards stats
/// and achievement progress to an events messenger, and keeps the presence state in step with play.
/// Battle starts set a fighting presence (boss for a scripted party, enemy for an engage setup);
/// victory, defeat and flee return it to the level presence. Most stat methods send both the
/// increment and the running total as two messenger calls.
/// </summary>
public class GameEventsManager : BaseGameManager
{
    private static GameEventsManager instance;

    private BaseGameEventsMessenger m_events;

    public static GameEventsManager Instance
    {
        get
        {
            return GameEventsManager.instance;
        }
    }

    public override void StartManager()
    {
        base.StartManager();
        // Instance and m_events are both set only here, so every other method needs StartManager
        // to have run first.
        GameEventsManager.instance = this;
        this.m_events = new GameEventsMessenger_Steam();
    }

    public void SetPresence(EarthlockPresence.PresenceType presenceType)
    {
        string presenceID = EarthlockPresence.GetPresenceID(presenceType);
        // Skips the update when the type has no ID, such as a value outside the enum.
        if (!string.IsNullOrEmpty(presenceID))
        {
            this.m_events.SetPresence(presenceID);
        }
    }

    public void SetLevelPresence()
    {
        // Home base shows On_Plumpet presence; anywhere else shows Adventuring.
        if (GameManager.LevelManager.IsAtHomeBase())
        {
            this.SetPresence(EarthlockPresence.PresenceType.On_Plumpet);
            return;
        }
        this.SetPresence(EarthlockPresence.PresenceType.Adventuring);
    }

    public void LevelLoaded(int levelID)
    {
        this.SetLevelPresence();
        this.m_events.LevelLoaded(levelID);
    }

    /// <summary>
    /// Overload for scripted parties, raised from the battleID EngageSetup constructor.
    /// </summary>
    public void BattleStarted(PartySetup setup)
    {
        this.SetPresence(EarthlockPresence.PresenceType.Fighting_Boss);
        this.m_events.BattleStarted(setup);
    }

    /// <summary>
    /// Overload for critter battles, raised once the critter setup has characters.
    /// </summary>
    public void BattleStarted(EngageManager.EngageSetup setup)
    {
        this.SetPresence(EarthlockPresence.PresenceType.Fighting_Enemy);
        this.m_events.BattleStarted(setup);
    }

    public void GameProgress(float progress)
    {
        this.m_events.GameProgress(progress);
    }

    public void MoneyAdded(int added, int total)
    {
        this.m_events.MoneyAdded(added);
        this.m_events.MoneyTotal(total);
    }

    public void ItemsAdded(int added, int total)
    {
        this.m_events.ItemsAdded(added);
        this.m_events.ItemsTotal(total);
    }

    public void XPAwarded(int added, int total)
    {
        this.m_events.XPAdded(added);
        this.m_events.XPTotal(total);
    }

    public void FPAwarded(int added, int total)
    {
        this.m_events.FPAdded(added);
        this.m_events.FPTotal(total);
    }

    public void BattleVictory(int total)
    {
        this.SetLevelPresence();
        this.m_events.BattleVictory();
        this.m_events.BattleVictoryTotal(total);
    }

    public void BattleDefeat(int total)
    {
        this.SetLevelPresence();
        this.m_events.BattleDefeated();
        this.m_events.BattleDefeatedTotal(total);
    }

    public void BattleFlee(int total)
    {
        this.SetLevelPresence();
        // A flee is reported to the messenger as a draw.
        this.m_events.BattleDraw();
        this.m_events.BattleDrawTotal(total);
    }

    public void DamageDealt(int added, int total)
    {
        this.m_events.DamageDealt(added);
        this.m_events.DamageDealtTotal(total);
    }

    public void CombatTime(float added, float total)
    {
        this.m_events.CombatTime(added);
        this.m_events.CombatTimeTotal(total);
    }

    public void PlayerDeath(int total)
    {
        this.m_events.PlayerDeath();
        this.m_events.PlayerDeathsTotal(total);
    }

    public void EnemyKilled(int total)
    {
        this.m_events.EnemyKilled();
        this.m_events.EnemiesKilledTotal(total);
    }

    public void MoneyStolen(int added, int total)
    {
        this.m_events.MoneyStolen(added);
        this.m_events.MoneyStolenTotal(total);
    }

    public void ItemsStolen(int added, int total)
    {
        this.m_events.ItemsStolen(added);
        this.m_events.ItemsStolenTotal(total);
    }

    public void FruitsHarvested(int added, int total)
    {
        this.m_events.FruitsHarvested(added);
        this.m_events.FruitsHarvestedTotal(added, total);
        // Progress is total over 10000 and is not clamped here: 2500 fruits report 0.25.
        GameManager.AchievementsManager.UpdateProgressAchievement(AchievementsManager.ProgressAchievement.Achievement_14, (float)total / 10000f);
    }

    public void ChestOpened(int total)
    {
        this.m_events.ChestOpened();
        this.m_events.ChestOpenedTotal(total);
        // Progress toward 50 opened chests: 10 chests report 0.2.
        GameManager.AchievementsManager.UpdateProgressAchievement(AchievementsManager.ProgressAchievement.Achievement_13, (float)total / 50f);
    }

    public void StoryAchievementUnlocked(AchievementsManager.StoryAchievement storyAchievement)
    {
        this.m_events.StoryAchievementUnlocked(storyAchievement);
    }

    public void UpdateProgressAchievement(AchievementsManager.ProgressAchievement progressAchievement, float progress)
    {
        this.m_events.UpdateProgressAchievement(progressAchievement, progress);
    }

    public void GhostsDefeated(int ghostsDefeated, int totalGhosts)
    {
        // Float division, so a totalGhosts of 0 gives Infinity, or NaN when ghostsDefeated is also
        // 0, rather than an exception.
        this.m_events.GhostsDefeated(ghostsDefeated, (float)ghostsDefeated / (float)totalGhosts);
        // The achievement uses a fixed target of 50 ghosts, independent of totalGhosts.
        GameManager.AchievementsManager.UpdateProgressAchievement(AchievementsManager.ProgressAchievement.Achievement_22, (float)ghostsDefeated / 50f);
    }
}
