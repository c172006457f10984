/*
 * Snapshots gameplay statistics for saving. ProgressStatisticsSave copies the overall progress
 * value, six indexed int collections of tallies and two tournament rankings.
 * CharacterStatisticsSave copies one character's counters and wraps each ability and action record
 * in an AbilityStatisticsSave or ActionStatisticsSave. Those two hold an ability ID or an action
 * value together with its total use count. Each collection becomes an array sized to its Count and
 * filled by index, so order is kept and an empty source gives an empty array rather than null.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structure
[System.Serializable]
[RuntimeSerializable]
public class ProgressStatisticsSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private float m_progress;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_enemiesDefeated;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_talentsCrafted;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_plantsLevelled;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_plantsPlanted;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_treasuresCompleted;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_weaponsCrafted;
    [SerializeField]
    [RuntimeSerializeField]
    private TournamentManager.Ranking m_zaberRanking;
    [SerializeField]
    [RuntimeSerializeField]
    private TournamentManager.Ranking m_suviaRanking;

    public ProgressStatisticsSave() { }
    /// <summary>
    /// All six collections must be non-null and indexable, and their ints are copied value by value
    /// into new arrays. For example, EnemiesDefeated holding 4, 0 and 7 becomes a length-3 array
    /// with the same values at the same indices.
    /// </summary>
    public ProgressStatisticsSave(StatisticsManager.ProgressStatistics statistics) : base(true) {
        m_progress = statistics.Progress;

        m_enemiesDefeated = new int[statistics.EnemiesDefeated.Count];
        for (int i = 0; i < m_enemiesDefeated.Length; ++i) {
            m_enemiesDefeated[i] = statistics.EnemiesDefeated[i];
        }

        m_talentsCrafted = new int[statistics.TalentsCrafted.Count];
        for (int i = 0; i < m_talentsCrafted.Length; ++i) {
            m_talentsCrafted[i] = statistics.TalentsCrafted[i];
        }

        m_plantsLevelled = new int[statistics.PlantsLevelled.Count];
        for (int i = 0; i < m_plantsLevelled.Length; ++i) {
            m_plantsLevelled[i] = statistics.PlantsLevelled[i];
        }

        m_plantsPlanted = new int[statistics.PlantsPlanted.Count];
        for (int i = 0; i < m_plantsPlanted.Length; ++i) {
            m_plantsPlanted[i] = statistics.PlantsPlanted[i];
        }

        // Filled from TreasureMapsCompleted and read back through the TreasuresCompleted property.
        m_treasuresCompleted = new int[statistics.TreasureMapsCompleted.Count];
        for (int i = 0; i < m_treasuresCompleted.Length; ++i) {
            m_treasuresCompleted[i] = statistics.TreasureMapsCompleted[i];
        }

        m_weaponsCrafted = new int[statistics.WeaponsCrafted.Count];
        for (int i = 0; i < m_weaponsCrafted.Length; ++i) {
            m_weaponsCrafted[i] = statistics.WeaponsCrafted[i];
        }

        // The two rankings are assigned directly rather than converted into a save type of their
        // own, unlike the tally collections.
        m_zaberRanking = statistics.ZaberRanking;
        m_suviaRanking = statistics.SuviaRanking;
    }

    #region Properties
    public float Progress { get { return m_progress; } }
    public int[] EnemiesDefeated { get { return m_enemiesDefeated; } }
    public int[] TalentsCrafted { get { return m_talentsCrafted; } }
    public int[] PlantsLevelled { get { return m_plantsLevelled; } }
    public int[] PlantsPlanted { get { return m_plantsPlanted; } }
    public int[] TreasuresCompleted { get { return m_treasuresCompleted; } }
    public int[] WeaponsCrafted { get { return m_weaponsCrafted; } }
    public TournamentManager.Ranking ZaberRanking { get { return m_zaberRanking; } }
    public TournamentManager.Ranking SuviaRanking { get { return m_suviaRanking; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class CharacterStatisticsSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_characterID;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_deaths;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_alliesKilled;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_enemiesKilled;
    /// <summary>
    /// Damage to allies and damage to enemies are kept in two separate counters, as are allies and
    /// enemies killed, so the totals for each side stay apart in the save.
    /// </summary>
    [SerializeField]
    [RuntimeSerializeField]
    private int m_alliedDamageDealt;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_enemyDamageDealt;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_moneyStolen;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_itemsStolen;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_itemsUsed;
    [SerializeField]
    [RuntimeSerializeField]
    private AbilityStatisticsSave[] m_abilitiesUsed;
    [SerializeField]
    [RuntimeSerializeField]
    private ActionStatisticsSave[] m_actionsUsed;

    public CharacterStatisticsSave() { }
    /// <summary>
    /// The nine scalar counters are taken first, then the ability and action lists are each
    /// converted element by element. Both lists must be non-null, and an empty list gives an empty
    /// array.
    /// </summary>
    public CharacterStatisticsSave(StatisticsManager.CharacterStatistics character) : base(true) {
        m_characterID = character.ID;
        m_deaths = character.Deaths;
        m_alliesKilled = character.AlliesKilled;
        m_enemiesKilled = character.EnemiesKilled;
        m_alliedDamageDealt = character.AlliedDamageDealt;
        m_enemyDamageDealt = character.EnemyDamageDealt;
        m_moneyStolen = character.MoneyStolen;
        m_itemsStolen = character.ItemsStolen;
        m_itemsUsed = character.ItemsUsed;

        // Each entry becomes an AbilityStatisticsSave holding just the ability's ID and total
        // uses, in the same index order as the source list.
        m_abilitiesUsed = new AbilityStatisticsSave[character.AbilitiesUsed.Count];
        for (int i = 0; i < m_abilitiesUsed.Length; ++i) {
            m_abilitiesUsed[i] = new AbilityStatisticsSave(character.AbilitiesUsed[i]);
        }

        // Actions are keyed by their BattleEvent.ActionEvent value rather than by a numeric ID, so
        // each saved entry pairs that action with its total uses.
        m_actionsUsed = new ActionStatisticsSave[character.ActionsUsed.Count];
        for (int i = 0; i < m_actionsUsed.Length; ++i) {
            m_actionsUsed[i] = new ActionStatisticsSave(character.ActionsUsed[i]);
        }
    }

    #region Properties
    public int ID { get { return m_characterID; } }
    public int Deaths { get { return m_deaths; } }
    public int AlliesKilled { get { return m_alliesKilled; } }
    public int EnemiesKilled { get { return m_enemiesKilled; } }
    public int AlliedDamageDealt { get { return m_alliedDamageDealt; } }
    public int EnemyDamageDealt { get { return m_enemyDamageDealt; } }
    public int MoneyStolen { get { return m_moneyStolen; } }
    public int ItemsStolen { get { return m_itemsStolen; } }
    public int ItemsUsed { get { return m_itemsUsed; } }
    public AbilityStatisticsSave[] AbilitiesUsed { get { return m_abilitiesUsed; } }
    public ActionStatisticsSave[] ActionsUsed { get { return m_actionsUsed; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class AbilityStatisticsSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_abilityID;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_totalUses;

    public AbilityStatisticsSave() { }
    public AbilityStatisticsSave(StatisticsManager.AbilityStatistics abilityStats) : base(true) {
        // Only ID and TotalUses are read from the ability statistics; nothing else it holds is
        // saved.
        m_abilityID = abilityStats.ID;
        m_totalUses = abilityStats.TotalUses;
    }

    #region Properties
    public int ID { get { return m_abilityID; } }
    public int TotalUses { get { return m_totalUses; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class ActionStatisticsSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private BattleEvent.ActionEvent m_action;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_totalUses;

    public ActionStatisticsSave() { }
    public ActionStatisticsSave(StatisticsManager.ActionStatistics actionStats) : base(true) {
        // Only the action value and TotalUses are read, and the action is stored as the
        // ActionEvent value itself.
        m_action = actionStats.Action;
        m_totalUses = actionStats.TotalUses;
    }

    #region Properties
    public BattleEvent.ActionEvent Action { get { return m_action; } }
    public int TotalUses { get { return m_totalUses; } }
    #endregion
}

#endregion
