/*
 * Captures the quest log as a three-level save tree. QuestSave holds the current main quest and
 * arrays of completed main quests, active side quests and completed side quests. Each
 * QuestInfoSave keeps a quest's ID, state and objectives, and each QuestObjectiveSave keeps an
 * objective's ID, state and timer. At save time data flows one way, from the manager's QuestInfo
 * and ObjectiveInfo objects into these copies, and the read-only properties serve the load side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[Serializable]
[RuntimeSerializable]
public class QuestSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private QuestInfoSave m_mainQuest;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestInfoSave[] m_completedMainQuests;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestInfoSave[] m_activeSideQuests;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestInfoSave[] m_completedSideQuests;

    public QuestSave() { }
    /// <summary>
    /// The main quest may be null, in which case m_mainQuest stays null and MainQuest returns null,
    /// so readers must check it. The three lists must be non-null; an empty list yields an empty
    /// array, and each array keeps its list's index order.
    /// </summary>
    public QuestSave(QuestManager.QuestInfo mainQuest, List<QuestManager.QuestInfo> completedMainQuests, List<QuestManager.QuestInfo> activeSideQuests, List<QuestManager.QuestInfo> completedSideQuests) : base(true) {
        if (mainQuest != null)
            m_mainQuest = new QuestInfoSave(mainQuest);
        m_completedMainQuests = new QuestInfoSave[completedMainQuests.Count];
        for (int i = 0; i < completedMainQuests.Count; ++i)
            m_completedMainQuests[i] = new QuestInfoSave(completedMainQuests[i]);
        m_activeSideQuests = new QuestInfoSave[activeSideQuests.Count];
        for (int i = 0; i < activeSideQuests.Count; ++i)
            m_activeSideQuests[i] = new QuestInfoSave(activeSideQuests[i]);
        m_completedSideQuests = new QuestInfoSave[completedSideQuests.Count];
        for (int i = 0; i < completedSideQuests.Count; ++i)
            m_completedSideQuests[i] = new QuestInfoSave(completedSideQuests[i]);
    }

    #region Properties
    public QuestInfoSave MainQuest { get { return m_mainQuest; } }
    public QuestInfoSave[] CompletedMainQuests { get { return m_completedMainQuests; } }
    public QuestInfoSave[] ActiveSideQuests { get { return m_activeSideQuests; } }
    public QuestInfoSave[] CompletedSideQuests { get { return m_completedSideQuests; } }
    #endregion
}

[Serializable]
[RuntimeSerializable]
public class QuestInfoSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_questID;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestManager.QuestState m_state;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestObjectiveSave[] m_objectives;

    public QuestInfoSave() { }
    /// <summary>
    /// Objectives are copied in index order into a new array sized to Objectives.Count, so a quest
    /// with no objectives gets an empty array.
    /// </summary>
    public QuestInfoSave(QuestManager.QuestInfo info) : base(true) {
        m_questID = info.ID;
        m_state = info.State;
        m_objectives = new QuestObjectiveSave[info.Objectives.Count];
        for (int i = 0; i < info.Objectives.Count; ++i)
            m_objectives[i] = new QuestObjectiveSave(info.Objectives[i]);
    }

    #region Properties
    public int QuestID { get { return m_questID; } }
    public QuestManager.QuestState State { get { return m_state; } }
    public QuestObjectiveSave[] Objectives { get { return m_objectives; } }
    #endregion
}

[Serializable]
[RuntimeSerializable]
public class QuestObjectiveSave : BaseSaveObject {
    [SerializeField]
    [RuntimeSerializeField]
    private int m_objectiveID;
    [SerializeField]
    [RuntimeSerializeField]
    private QuestManager.QuestState m_state;
    [SerializeField]
    [RuntimeSerializeField]
    private float m_timer;

    public QuestObjectiveSave() { }
    /// <summary>
    /// The timer is stored as the raw float read from the objective, with no conversion. The
    /// objective's own state is kept separately from its quest's state.
    /// </summary>
    public QuestObjectiveSave(QuestManager.ObjectiveInfo info) : base(true) {
        m_objectiveID = info.ID;
        m_state = info.State;
        m_timer = info.Timer;
    }

    #region Properties
    public int ObjectiveID { get { return m_objectiveID; } }
    public QuestManager.QuestState State { get { return m_state; } }
    public float Timer { get { return m_timer; } }
    #endregion
}
#endregion
