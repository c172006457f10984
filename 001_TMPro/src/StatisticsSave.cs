/*
 * Turns the statistics manager's running totals into a save record with three parts. There are two
 * MainStatisticsSave snapshots of the same shape, one for global totals and one for area totals,
 * plus a progress snapshot. MainStatisticsSave copies each counter into a flat field and converts
 * per-character statistics into their own save objects. The getters return the stored values
 * unchanged.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class StatisticsSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private MainStatisticsSave m_globalStatistics;
    [SerializeField] [RuntimeSerializeField]
    private MainStatisticsSave m_areaStatistics;
    [SerializeField] [RuntimeSerializeField]
    private ProgressStatisticsSave m_progressStatistics;

    public StatisticsSave() { }
    /// <summary>
    /// The global and area arguments share a type, so swapping them at a call site compiles but
    /// stores each set under the wrong property.
    /// </summary>
    public StatisticsSave(StatisticsManager.MainStatistics globalStats,
                          StatisticsManager.MainStatistics areaStats,
                          StatisticsManager.ProgressStatistics progressStats)
        : base(saveAttempted: true) {
        m_globalStatistics = new MainStatisticsSave(globalStats);
        m_areaStatistics = new MainStatisticsSave(areaStats);
        m_progressStatistics = new ProgressStatisticsSave(progressStats);
    }

    public MainStatisticsSave GlobalStats { get { return m_globalStatistics; } }
    public MainStatisticsSave AreaStats { get { return m_areaStatistics; } }
    public ProgressStatisticsSave ProgressStats { get { return m_progressStatistics; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class MainStatisticsSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int m_totalItems;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalMoney;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalItemsStolen;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalMoneyStolen;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalXP;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalFP;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalVictories;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalDefeats;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalDeaths;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalKills;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalFlees;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalDamageDealt;
    /// <summary>
    /// Game time and combat time are the only non-integer totals. They are kept as floats exactly
    /// as the manager reports them.
    /// </summary>
    [SerializeField] [RuntimeSerializeField]
    private float m_totalGameTime;
    [SerializeField] [RuntimeSerializeField]
    private float m_totalCombatTime;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalChestsOpened;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalFruitsHarvests;
    [SerializeField] [RuntimeSerializeField]
    private int m_totalGhostsDefeated;

    /// <summary>
    /// Per-character statistics are nested here, so global and area snapshots each carry their own
    /// per-character list.
    /// </summary>
    [SerializeField] [RuntimeSerializeField]
    private CharacterStatisticsSave[] m_characterStatistics;

    public MainStatisticsSave() { }
    /// <summary>
    /// Copies each counter one by one. Adding a counter means adding a field, an assignment here
    /// and a getter, or it will not be saved.
    /// </summary>
    public MainStatisticsSave(StatisticsManager.MainStatistics statistics) : base(saveAttempted: true) {
        m_totalItemsStolen = statistics.TotalItemsStolen;
        m_totalMoneyStolen = statistics.TotalMoneyStolen;
        m_totalItems = statistics.TotalItems;
        m_totalMoney = statistics.TotalMoney;
        m_totalXP = statistics.TotalXP;
        m_totalFP = statistics.TotalFP;
        m_totalVictories = statistics.TotalVictories;
        m_totalDefeats = statistics.TotalDefeats;
        m_totalFlees = statistics.TotalFlees;
        m_totalDeaths = statistics.TotalDeaths;
        m_totalKills = statistics.TotalKills;
        m_totalDamageDealt = statistics.TotalDamageDealt;
        m_totalGameTime = statistics.TotalGameTime;
        m_totalCombatTime = statistics.TotalCombatTime;
        m_totalFruitsHarvests = statistics.TotalFruitsHarvested;
        m_totalChestsOpened = statistics.TotalChestsOpened;
        m_totalGhostsDefeated = statistics.TotalGhostsDefeated;

        // The array is sized to the manager's list count and filled in order, so index i matches
        // the manager's entry i.
        m_characterStatistics = new CharacterStatisticsSave[statistics.CharacterStatistics.Count];
        for (int i = 0; i < m_characterStatistics.Length; ++i) {
            m_characterStatistics[i] = new CharacterStatisticsSave(statistics.CharacterStatistics[i]);
        }
    }

    public int TotalItems { get { return m_totalItems; } }
    public int TotalMoney { get { return m_totalMoney; } }
    public int TotalItemsStolen { get { return m_totalItemsStolen; } }
    public int TotalMoneyStolen { get { return m_totalMoneyStolen; } }
    public int TotalXP { get { return m_totalXP; } }
    public int TotalFP { get { return m_totalFP; } }
    public int TotalVictories { get { return m_totalVictories; } }
    public int TotalDefeats { get { return m_totalDefeats; } }
    public int TotalDeaths { get { return m_totalDeaths; } }
    public int TotalKills { get { return m_totalKills; } }
    public int TotalFlees { get { return m_totalFlees; } }
    public int TotalDamageDealt { get { return m_totalDamageDealt; } }
    public float TotalGameTime { get { return m_totalGameTime; } }
    public float TotalCombatTime { get { return m_totalCombatTime; } }
    public int TotalChestsOpened { get { return m_totalChestsOpened; } }
    public int TotalFruitsHarvested { get { return m_totalFruitsHarvests; } }
    public int TotalGhostsDefeated { get { return m_totalGhostsDefeated; } }
    public CharacterStatisticsSave[] CharacterStatistics { get { return m_characterStatistics; } }
}
