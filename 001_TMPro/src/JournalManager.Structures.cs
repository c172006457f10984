/*
 * Converts the journal's runtime lists into a nested save tree. JournalSave holds one
 * JournalListSave per journal list, and each of those keeps its state chain ID plus one
 * JournalEntrySave per entry. A JournalEntrySave records only the entry's ID, as a state ID. Lists
 * are copied in index order, so the saved entries keep the order they had at save time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[System.Serializable]
[RuntimeSerializable]
public class JournalSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private List<JournalListSave> m_journalLists;

    #region Init
    public JournalSave() { }
    /// <summary>
    /// A fresh list is built, so adding or removing lists in the manager afterwards does not change
    /// this snapshot's list; an empty input gives an empty, non-null list.
    /// </summary>
    public JournalSave(List<JournalManager.JournalList> journalLists) : base(true) {
        m_journalLists = new List<JournalListSave>();
        for (int i = 0; i < journalLists.Count; ++i) {
            m_journalLists.Add(new JournalListSave(journalLists[i]));
        }
    }
    #endregion

    #region Properties
    public List<JournalListSave> JournalLists { get { return m_journalLists; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class JournalListSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private List<JournalEntrySave> m_journalEntries;
    [SerializeField]
    [RuntimeSerializeField]
    private int m_stateChainID;

    #region Init
    public JournalListSave() { }
    public JournalListSave(JournalManager.JournalList journalList) : base(true) {
        m_stateChainID = journalList.m_stateChainID;
        
        m_journalEntries = new List<JournalEntrySave>();
        for (int i = 0; i < journalList.m_entries.Count; ++i) {
            m_journalEntries.Add(new JournalEntrySave(journalList.m_entries[i]));
        }
    }
    #endregion

    #region Properties
    public List<JournalEntrySave> JournalEntries { get { return m_journalEntries; } }
    public int StateChainID { get { return m_stateChainID; } }
    #endregion
}

[System.Serializable]
[RuntimeSerializable]
public class JournalEntrySave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_stateID;

    #region Init
    public JournalEntrySave() { }
    /// <summary>
    /// Only the entry's ID is kept; anything else the entry holds is not written to the save.
    /// </summary>
    public JournalEntrySave(JournalManager.JournalEntry journalEntry) : base(true) {
        m_stateID = journalEntry.ID;
    }
    #endregion

    #region Properties
    public int StateID { get { return m_stateID; } }
    #endregion
}
#endregion
