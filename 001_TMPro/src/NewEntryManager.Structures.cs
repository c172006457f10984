/*
 * Snapshots the new-entry tracker into fixed arrays for saving. NewEntriesSave copies seven
 * indexed collections from the manager: plain int IDs for map points, tutorials, enemies and
 * quests, and ItemSave wrappers for items. Bond perks and journals become NewEntryPairSave
 * wrappers, each holding a main and sub ID. Every array is sized to its source's Count and filled
 * by index, so order is preserved and an empty source gives an empty array rather than null.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[System.Serializable]
[RuntimeSerializable]
public class NewEntriesSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private ItemSave[] m_items;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_mapPoints;
    [SerializeField]
    [RuntimeSerializeField]
    private NewEntryPairSave[] m_bondPerks;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_tutorials;
    [SerializeField]
    [RuntimeSerializeField]
    private NewEntryPairSave[] m_journals;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_enemies;
    [SerializeField]
    [RuntimeSerializeField]
    private int[] m_quests;

    public NewEntriesSave() { }
    /// <summary>
    /// Each collection must be non-null and indexable by position, and the int collections are
    /// copied value by value. For example, MapPoints holding 3, 8 and 12 becomes an array of length
    /// 3 with those IDs at indices 0 to 2.
    /// </summary>
    public NewEntriesSave(NewEntryManager entries) : base(true) {
        m_items = new ItemSave[entries.Items.Count];
        for (int i = 0; i < m_items.Length; ++i) {
            m_items[i] = new ItemSave(entries.Items[i]);
        }

        m_mapPoints = new int[entries.MapPoints.Count];
        for (int i = 0; i < m_mapPoints.Length; ++i) {
            m_mapPoints[i] = entries.MapPoints[i];
        }

        m_bondPerks = new NewEntryPairSave[entries.BondPerks.Count];
        for (int i = 0; i < m_bondPerks.Length; ++i) {
            m_bondPerks[i] = new NewEntryPairSave(entries.BondPerks[i]);
        }

        m_tutorials = new int[entries.Tutorials.Count];
        for (int i = 0; i < m_tutorials.Length; ++i) {
            m_tutorials[i] = entries.Tutorials[i];
        }

        m_journals = new NewEntryPairSave[entries.Journals.Count];
        for (int i = 0; i < m_journals.Length; ++i) {
            m_journals[i] = new NewEntryPairSave(entries.Journals[i]);
        }

        m_enemies = new int[entries.Enemies.Count];
        for (int i = 0; i < m_enemies.Length; ++i) {
            m_enemies[i] = entries.Enemies[i];
        }

        m_quests = new int[entries.Quests.Count];
        for (int i = 0; i < m_quests.Length; ++i) {
            m_quests[i] = entries.Quests[i];
        }
    }

    #region Properties
    public ItemSave[] Items { get { return m_items; } }
    public int[] MapPoints { get { return m_mapPoints; } }
    public NewEntryPairSave[] BondPerks { get { return m_bondPerks; } }
    public int[] Tutorials { get { return m_tutorials; } }
    public NewEntryPairSave[] Journals { get { return m_journals; } }
    public int[] Enemies { get { return m_enemies; } }
    public int[] Quests { get { return m_quests; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class NewEntryPairSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_mainID;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_subID;

    public NewEntryPairSave() { }
    /// <summary>
    /// Only MainID and SubID are read from the pair; they are stored as two separate ints and read
    /// back in the same roles.
    /// </summary>
    public NewEntryPairSave(NewEntryManager.NewEntryPair pair) : base(true) {
        m_mainID = pair.MainID;
        m_subID = pair.SubID;
    }

    #region Properties
    public int MainID { get { return m_mainID; } }
    public int SubID { get { return m_subID; } }
    #endregion
}
#endregion
