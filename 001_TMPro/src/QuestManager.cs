/*
 * Tracks the player's quest progress: at most one current main quest, a list of completed main
 * quests, and lists of active and completed side quests. Each quest is a QuestInfo that wraps
 * database quest data and holds runtime ObjectiveInfo entries. InitStart must run first, because
 * it creates the lists that InitLoad, Reset and every other member use; InitLoad then restores
 * from the save, or starts the main quest line at its first entry. Objective completion flows up
 * from ObjectiveInfo through QuestInfo, which either starts the next objective group or completes
 * the quest. QuestInfo then calls back into the manager, which moves lists, rewards the player,
 * records progress and raises m_onQuestsUpdated.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : BaseGameManager
{
    public enum QuestState
    {
        Active,
        Completed,
        Failed
    }
    public enum QuestType
    {
        MainQuest,
        SideQuest
    }
    public delegate void QuestsUpdated();
    /// <summary>
    /// Raised through QuestUpdated after quest lists or objectives change; handlers get no
    /// arguments and must re-read the lists.
    /// </summary>
    public event QuestsUpdated m_onQuestsUpdated;

    private QuestInfo m_mainQuest;
    public QuestInfo MainQuest { get { return m_mainQuest; } }
    /// <summary>
    /// Completed entries are inserted at index 0, so the completed lists run newest first.
    /// </summary>
    private List<QuestInfo> m_completedMainQuests;
    public List<QuestInfo> CompletedMainQuests { get { return m_completedMainQuests; } }

    private List<QuestInfo> m_activeSideQuests;
    public List<QuestInfo> ActiveSideQuests { get { return m_activeSideQuests; } }

    private List<QuestInfo> m_completedSideQuests;
    public List<QuestInfo> CompletedSideQuests { get { return m_completedSideQuests; } }

    #region INIT
    public override void InitStart()
    {
        base.InitStart();
        m_completedMainQuests = new List<QuestInfo>();
        m_activeSideQuests = new List<QuestInfo>();
        m_completedSideQuests = new List<QuestInfo>();
        // Requirement changes trigger RequirementsUpdated, which re-checks every auto-completing
        // objective.
        GameManager.ActionManager.m_onRequirementsUpdated += RequirementsUpdated;
    }

    public override void InitLoad()
    {
        base.InitLoad();
        // A missing save or one without content leads to a fresh start on the main quest line.
        if (!InitLoad(GameManager.SaveGame.CurrentSave.QuestSave))
        {
            BeginMainQuestLine();
        }
    }

    /// <summary>
    /// Returns true whenever the save has content, even if every entry is dropped. Entries whose
    /// QuestID is no longer in the quest database are skipped, so a saved main quest with a removed
    /// ID leaves m_mainQuest null.
    /// </summary>
    private bool InitLoad(QuestSave questSave)
    {
        if (questSave != null && questSave.HasContent)
        {
            if(questSave.MainQuest != null && DatabaseLoader.Quests.ContainsID(questSave.MainQuest.QuestID))
            {
                m_mainQuest = new QuestInfo(questSave.MainQuest, QuestType.MainQuest);
            }
            for(int i=0;i< questSave.CompletedMainQuests.Length; i++)
            {
                if(DatabaseLoader.Quests.ContainsID(questSave.CompletedMainQuests[i].QuestID))
                {
                    m_completedMainQuests.Add(new QuestInfo(questSave.CompletedMainQuests[i], QuestType.MainQuest));
                }
            }
            
            for (int i = 0; i < questSave.ActiveSideQuests.Length; i++)
            {
                if (DatabaseLoader.Quests.ContainsID(questSave.ActiveSideQuests[i].QuestID))
                {
                    m_activeSideQuests.Add(new QuestInfo(questSave.ActiveSideQuests[i], QuestType.SideQuest));
                }
            }
            for (int i = 0; i < questSave.CompletedSideQuests.Length; i++)
            {
                if (DatabaseLoader.Quests.ContainsID(questSave.CompletedSideQuests[i].QuestID))
                {
                    m_completedSideQuests.Add(new QuestInfo(questSave.CompletedSideQuests[i], QuestType.SideQuest));
                }
            }
            return true;
        }
        return false;
    }

    private void BeginMainQuestLine()
    {
        // Starts from the first QuestSettings entry, and only if it passes IsValidQuest; otherwise
        // no main quest is set.
        if (DatabaseLoader.QuestSettings.Length > 0 && IsValidQuest(DatabaseLoader.QuestSettings[0]))
        {
            // m_mainQuest is assigned before InitializeQuest because activating objectives may
            // auto-complete them, and MainQuestCompleted acts on m_mainQuest.
            m_mainQuest = new QuestInfo(DatabaseLoader.QuestSettings[0], QuestType.MainQuest);
            m_mainQuest.InitializeQuest();
            GameManager.NewEntryManager.SetQuestNew(m_mainQuest.ID);
        }
    }

    /// <summary>
    /// Gate for starting any quest: a null asset or one with an empty objective list is refused.
    /// </summary>
    private bool IsValidQuest(DatabaseQuest databaseQuest)
    {
        return databaseQuest != null && databaseQuest.m_objectives.Count > 0;
    }
    #endregion

    #region QUEST DATA GET/SET
    public QuestInfo GetMainQuest()
    {
        return m_mainQuest;
    }

    /// <summary>
    /// Searches only the completed main quests and compares IDs with ==; the current m_mainQuest is
    /// reached through the parameterless overload.
    /// </summary>
    public QuestInfo GetMainQuest(int questID)
    {
        for (int i = 0; i < m_completedMainQuests.Count; i++)
        {
            if (m_completedMainQuests[i].ID == questID)
            {
                return m_completedMainQuests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Starts a side quest from the database. If the ID is in the completed list, it is taken out
    /// and the new QuestInfo is flagged as repeating, which makes GetProgress count its full share.
    /// The quest goes to the front of the active list before InitializeQuest, so that if its first
    /// objectives auto-complete and finish it, QuestCompleted can find it there.
    /// </summary>
    public void ActivateQuest(int questID)
    {
        if (IsValidQuest(DatabaseLoader.Quests.GetAsset(questID)))
        {
            GameManager.NewEntryManager.SetQuestNew(questID);
            bool repeated = false;
            int i = m_completedSideQuests.FindIndex(delegate (QuestInfo x) { return x.ID == questID; });
            if (i >= 0)
            {
                m_completedSideQuests.RemoveAt(i);
                repeated = true;
            }
            QuestInfo newQuest = new QuestInfo(DatabaseLoader.Quests.GetAsset(questID), QuestManager.QuestType.SideQuest);
            if (repeated)
            {
                newQuest.SetRepeating();
            }
            m_activeSideQuests.Insert(0, newQuest);
            newQuest.InitializeQuest();
            QuestUpdated();
        }
    }

    /// <summary>
    /// The null check skips raising the event when nothing is subscribed.
    /// </summary>
    public void QuestUpdated()
    {
        if(m_onQuestsUpdated != null)
        {
            m_onQuestsUpdated();
        }
    }

    #region COMPLETE QUESTS
    /// <summary>
    /// The new-entry flag is set only when questID matches the current main quest and the objective
    /// exists and has not failed.
    /// </summary>
    public void CompleteMainObjective(int questID, int objectiveID)
    {
        // Does nothing once the main quest line has ended and there is no main quest.
        if(m_mainQuest != null && FoMGUID.IsID(m_mainQuest.ID, questID) && m_mainQuest.CompleteObjective(objectiveID))
        {
            GameManager.NewEntryManager.SetQuestNew(m_mainQuest.ID);
        }
    }

    /// <summary>
    /// DoCompleteQuest changes nothing until all objectives have been worked through, so calling
    /// this early has no effect.
    /// </summary>
    public void CompleteMainQuest(int questID)
    {
        if (m_mainQuest != null && FoMGUID.IsID(m_mainQuest.ID, questID))
        {
            m_mainQuest.DoCompleteQuest();
            GameManager.NewEntryManager.SetQuestNew(questID);
        }
    }
    
    /// <summary>
    /// Looks only in the active side quests; a completed or unknown quest ID is ignored.
    /// </summary>
    public void CompleteObjective(int questID, int objectiveID)
    {
        QuestInfo info = GetActiveQuest(questID);
        if (info != null && info.CompleteObjective(objectiveID))
        {
            GameManager.NewEntryManager.SetQuestNew(questID);
        }
    }

    public void CompleteQuest(int questID)
    {
        QuestInfo info = GetActiveQuest(questID);
        if (info != null)
        {
            info.DoCompleteQuest();
            GameManager.NewEntryManager.SetQuestNew(questID);
        }
    }

    /// <summary>
    /// Called back by QuestInfo.DoCompleteQuest. Moves the finished quest to the front of the
    /// completed list, rewards it, then finds its position in MainQuestLine and starts the entry
    /// one past it. Example: in a three-entry line with the finished quest at position 1, index
    /// becomes 2 and that entry starts; at position 2, index becomes 3, past the end, so
    /// m_mainQuest becomes null. An ID not found leaves index at -1, which also ends the line.
    /// </summary>
    private void MainQuestCompleted(int questID)
    {
        GameManager.NewEntryManager.SetQuestNew(questID);
        if (m_mainQuest != null)
        {
            m_completedMainQuests.Insert(0, m_mainQuest);
            int[] questIDS = DatabaseLoader.QuestSettings.MainQuestLine;
            int index = -1;
            for (int i = 0; i < questIDS.Length; i++)
            {
                if (FoMGUID.IsID(questIDS[i], m_mainQuest.ID))
                {
                    index = i + 1;
                    break;
                }
            }
            // Rewards are paid before m_mainQuest is replaced, so they come from the quest that
            // just finished.
            RewardPlayer(m_mainQuest);
            if (index >= 0 && index < questIDS.Length)
            {
                // The new quest is assigned before InitializeQuest, so a quest that auto-completes
                // at once chains through this method again.
                m_mainQuest = new QuestInfo(DatabaseLoader.QuestSettings[index], QuestType.MainQuest);
                GameManager.NewEntryManager.SetQuestNew(m_mainQuest.ID);
                m_mainQuest.InitializeQuest();
            } else
            {
                m_mainQuest = null;
            }
            QuestUpdated();
        }
    }

    /// <summary>
    /// Moves the matching active side quest to the front of the completed list and pays its
    /// rewards. The loop breaks right after RemoveAt because the list has shifted. An unmatched ID
    /// does nothing.
    /// </summary>
    private void QuestCompleted(int questID)
    {
        for (int i = 0; i < m_activeSideQuests.Count; i++)
        {
            if (FoMGUID.IsID(m_activeSideQuests[i].ID, questID))
            {
                QuestInfo quest = m_activeSideQuests[i];
                m_completedSideQuests.Insert(0, quest);
                m_activeSideQuests.RemoveAt(i);
                RewardPlayer(quest);
                GameManager.NewEntryManager.SetQuestNew(questID);
                QuestUpdated();
                break;
            }
        }
    }

    /// <summary>
    /// Money, items and party XP are granted in every case. The yellow floating texts appear only
    /// when the quest data asks for a completion notification, and each reward line shows only for
    /// a non-zero amount or a non-empty item list.
    /// </summary>
    private void RewardPlayer(QuestInfo info)
    {
        DatabaseQuest.QuestRewards rewards = info.Rewards;
        GameManager.InventoryManager.AddMoney(rewards.m_daler);
        GameManager.InventoryManager.AddItems(rewards.m_items);
        GameManager.PartyManager.AwardXPAll(rewards.m_xp);
        if(info.QuestData.m_notificationOnComplete)
        {
            GameManager.PlayerManager.SpawnTextOnPlayer(info.QuestData.GetCompletedText(), Color.yellow);
            if (rewards.m_xp > 0)
            {
                GameManager.PlayerManager.SpawnTextOnPlayer(GameManager.TextWindowManager.GetAwardedXP(rewards.m_xp), Color.yellow);
            }
            if (rewards.m_daler > 0)
            {
                GameManager.PlayerManager.SpawnTextOnPlayer(GameManager.TextWindowManager.GetMoneyText(rewards.m_daler), Color.yellow, BattleDamagePrompt.MovementType.Linear, DatabaseLoader.GlobalSettings.gui.m_dalerIcon);
            }
            if (rewards.m_items.Count > 0)
            {
                GameManager.PlayerManager.SpawnItemsReceivedTextOnPlayer(rewards.m_items, Color.yellow);
            }
        }
    }

    private QuestInfo GetActiveQuest(int questID)
    {
        for (int i = 0; i < m_activeSideQuests.Count; i++)
        {
            if (FoMGUID.IsID(m_activeSideQuests[i].ID, questID))
            {
                return m_activeSideQuests[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Active quests are searched first, so if an ID is in both lists the active one is returned.
    /// </summary>
    private QuestInfo GetSideQuest(int questID)
    {
        QuestInfo quest = GetActiveQuest(questID);
        if(quest == null)
        {
            for (int i = 0; i < m_completedSideQuests.Count; i++)
            {
                if (FoMGUID.IsID(m_completedSideQuests[i].ID, questID))
                {
                    quest = m_completedSideQuests[i];
                    break;
                }
            }
        }
        return quest;
    }

    #region COMPLETION
    /// <summary>
    /// Runs UpdateCompleted on every active side quest and on the main quest, so objectives whose
    /// requirements are now met complete.
    /// </summary>
    private void RequirementsUpdated()
    {
        for(int i = 0; i<m_activeSideQuests.Count; i++)
        {
            m_activeSideQuests[i].UpdateCompleted();
        }
        if (m_mainQuest != null)
        {
            m_mainQuest.UpdateCompleted();
        }
    }
    #endregion

    /// <summary>
    /// Called by QuestInfo after any objective completes. Recomputes the overall progress total,
    /// passes it to the statistics manager, flags the quest as new and raises the update event.
    /// </summary>
    public void ObjectiveCompleted(QuestInfo info)
    {
        float progress = GetProgress();
        GameManager.StatisticsManager.GameStatesProgress(progress);
        GameManager.NewEntryManager.SetQuestNew(info.ID);
        QuestUpdated();
    }

    /// <summary>
    /// Sums the progress share of every known quest; see QuestInfo.GetProgress for how each share
    /// is worked out.
    /// </summary>
    private float GetProgress()
    {
        float progress = 0;
        if(m_mainQuest != null)
        {
            progress += m_mainQuest.GetProgress();
        }
        for(int i = 0; i < m_completedMainQuests.Count; i++)
        {
            progress += m_completedMainQuests[i].GetProgress();
        }
        for (int i = 0; i < m_activeSideQuests.Count; i++)
        {
            progress += m_activeSideQuests[i].GetProgress();
        }
        for (int i = 0; i < m_completedSideQuests.Count; i++)
        {
            progress += m_completedSideQuests[i].GetProgress();
        }
        return progress;
    }
    #endregion

    #endregion

    #region UPDATE QUESTS
    /// <summary>
    /// Unity per-frame callback. Ticks objective timers of active side quests only, and not while
    /// the game is paused.
    /// </summary>
    private void Update()
    {
        if (!GameManager.Instance.IsPaused)
        {
            for (int i = 0; i < m_activeSideQuests.Count; i++)
            {
                m_activeSideQuests[i].Update();
            }
        }
    }
    #endregion

    #region RESET
    /// <summary>
    /// Empties the quest lists in place, so InitStart must already have created them.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_mainQuest = null;
        m_completedMainQuests.Clear();
        m_activeSideQuests.Clear();
        m_completedSideQuests.Clear();
    }
    #endregion

    #region SAVE/LOAD
    /// <summary>
    /// Packs the current main quest and the three lists into a QuestSave; InitLoad(QuestSave) reads
    /// that shape back.
    /// </summary>
    public QuestSave Save()
    {
        return new QuestSave(m_mainQuest, m_completedMainQuests, m_activeSideQuests, m_completedSideQuests);
    }
    #endregion

    #region DEBUG
    /// <summary>
    /// Immediate-mode GUI dump, valid only during an OnGUI call. A section is drawn only when it
    /// has entries, and active quests use QuestInfo.Debug, which offers Complete buttons.
    /// </summary>
    public void DebugQuests()
    {
        if(m_completedMainQuests.Count> 0 || m_mainQuest != null)
        {
            GUILayout.Label("Main Quests");
            if (m_mainQuest != null)
            {
                GUILayout.Label("Active Main Quest");
                m_mainQuest.Debug();
                GUILayout.Space(20);
            }
            if (m_completedMainQuests.Count > 0)
            {
                GUILayout.Label("Completed Main Quest");
                for (int i = 0; i < m_completedMainQuests.Count; i++)
                {
                    GUILayout.Label(m_completedMainQuests[i].Title.GetText());
                }
            }
            GUILayout.Space(30);
        }

        if (m_activeSideQuests.Count > 0 || m_completedSideQuests.Count>0)
        {
            GUILayout.Label("Side Quests");
            if (m_activeSideQuests.Count > 0)
            {
                GUILayout.Label("Active Side Quests");
                for (int i = 0; i < m_activeSideQuests.Count; i++)
                {
                    m_activeSideQuests[i].Debug();
                }
                GUILayout.Space(20);
            }
            if (m_completedSideQuests.Count > 0)
            {
                GUILayout.Label("Completed Side Quests");
                for (int i = 0; i < m_completedSideQuests.Count; i++)
                {
                    GUILayout.Label(m_completedSideQuests[i].Title.GetText());
                }
            }
        }
    }

    #endregion

    #region QUEST STATE
    /// <summary>
    /// Checks completed main quests first, then active and completed side quests; the current main
    /// quest is not reached by this lookup.
    /// </summary>
    public QuestInfo GetQuest(int questID)
    {
        QuestInfo quest = GetMainQuest(questID);
        if (quest == null)
        {
            quest = GetSideQuest(questID);
        }
        return quest;
    }

    /// <summary>
    /// An ID that is not found gives false for every state.
    /// </summary>
    public bool IsQuestAtState(int questID, QuestState questState)
    {
        QuestInfo quest = GetQuest(questID);
        return quest != null && quest.IsState(questState);
    }

    public bool IsObjectiveAtState(int questID, int objectiveID, QuestState objectiveState)
    {
        QuestInfo quest = GetQuest(questID);
        return quest != null && quest.IsObjectiveAtState(objectiveID, objectiveState);
    }

    /// <summary>
    /// type is compared against the QuestType values cast to int, and any other value yields an
    /// empty list. Main entries put the current quest first, then completed ones newest first. Side
    /// entries skip quests whose data is marked hidden.
    /// </summary>
    public List<QuestInfo> GetQuestEntries(int type, bool includeHidden = false)
    {
        List<QuestInfo> entries = new List<QuestInfo>();
        switch (type)
        {
            case (int)QuestType.MainQuest:
                if (MainQuest != null)
                {
                    entries.Add(MainQuest);
                }
                for (int i = 0; i < m_completedMainQuests.Count; i++)
                {
                    entries.Add(m_completedMainQuests[i]);
                }
                break;
            case (int)QuestType.SideQuest:
                for (int i = 0; i < m_activeSideQuests.Count; i++)
                {
                    if (!m_activeSideQuests[i].IsHidden)
                    {
                        entries.Add(m_activeSideQuests[i]);
                    }
                }
                for (int i = 0; i < m_completedSideQuests.Count; i++)
                {
                    if (!m_completedSideQuests[i].IsHidden)
                    {
                        entries.Add(m_completedSideQuests[i]);
                    }
                }
                break;
        }
        return entries;
    }
    #endregion

    #region INTERFACE
    /// <summary>
    /// Null when there is no main quest, when it is not active, or when none of its objectives is
    /// active.
    /// </summary>
    public LocalizationInfo QuestText
    {
        get
        {
            return m_mainQuest != null ? m_mainQuest.GetCurrentObjectiveText() : null;
        }
    }

    /// <summary>
    /// Unlike QuestText, falls back to the quest title when no objective is active.
    /// </summary>
    public LocalizationInfo MainQuestText
    {
        get
        {
            QuestInfo mainQuest = GetMainQuest();
            return mainQuest != null ? mainQuest.ObjectiveText : null;
        }
    }

    #endregion

    #region INFO CLASSES
    /// <summary>
    /// Runtime state of one quest: its database data, its overall state, and the ObjectiveInfo
    /// entries created so far, in the order they were activated or loaded.
    /// </summary>
    public class QuestInfo
    {
        private DatabaseQuest m_questData;
        private QuestState m_state;
        public QuestInfo(DatabaseQuest questData, QuestManager.QuestType type)
        {
            m_state = QuestState.Active;
            m_questData = questData;
            m_objectives = new List<ObjectiveInfo>();
            m_questType = type;
        }

        /// <summary>
        /// Rebuilds a quest from a save, dropping objectives whose IDs no longer exist in the
        /// database and restoring saved objective states and timers. Only a saved Completed state
        /// marks the objectives as all done, so a loaded active quest keeps advancing normally.
        /// </summary>
        public QuestInfo(QuestInfoSave save, QuestManager.QuestType type)
        {
            m_state = save.State;
            m_questData = DatabaseLoader.Quests.GetAsset(save.QuestID);
            m_objectives = new List<ObjectiveInfo>();
            for (int i = 0; i < save.Objectives.Length; i++)
            {
                if(m_questData.m_objectives.Exists(delegate (DatabaseQuest.QuestObjective x) { return x.ID == save.Objectives[i].ObjectiveID; }))
                {
                    DatabaseQuest.QuestObjective quest = m_questData.GetObjective(save.Objectives[i].ObjectiveID);
                    if (quest != null)
                    {
                        m_objectives.Add(new ObjectiveInfo(quest, save.Objectives[i]));
                    }
                }
            }
            m_questType = type;
            m_objectivesCompleted = m_state == QuestState.Completed;
        }

        public DatabaseQuest QuestData { get { return m_questData; } }
        public int ID { get { return m_questData.ID; } }
        public DatabaseQuest.QuestRewards Rewards { get { return m_questData.m_rewards; } }

        public QuestState State
        {
            get { return m_state; }
        }
        public bool IsActive { get { return m_state == QuestState.Active; } }
        
        /// <summary>
        /// Set when NextObjective runs past the last database objective, or when a completed quest
        /// is loaded; DoCompleteQuest does nothing until it is true.
        /// </summary>
        private bool m_objectivesCompleted;
        private List<ObjectiveInfo> m_objectives;
        public List<ObjectiveInfo> Objectives
        {
            get { return m_objectives; }
        }

        private QuestType m_questType;

        private bool m_repeating;
        public bool Repeating
        {
            get { return m_repeating; }
        }

        /// <summary>
        /// True if any objective is currently in the Failed state.
        /// </summary>
        public bool Failed
        {
            get
            {
                for (int i = 0; i < m_objectives.Count; i++)
                {
                    if (m_objectives[i].Failed)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsHidden
        {
            get { return m_questData.m_hidden; }
        }

        /// <summary>
        /// Text of the first active objective, or the quest title when none is active.
        /// </summary>
        public LocalizationInfo ObjectiveText
        {
            get
            {
                ObjectiveInfo objective = GetCurrentObjective();
                return objective != null ? objective.Text : Title;
            }
        }

        public LocalizationInfo Title
        {
            get { return m_questData.GetLocalizationSelectionName(); }
        }

        public LocalizationInfo Text
        {
            get { return m_questData.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Text); }
        }

        #region INIT
        /// <summary>
        /// Activates the first objective group, starting at database index 0.
        /// </summary>
        public void InitializeQuest()
        {
            NextObjective(0);
        }
        #endregion

        #region QUEST COMPLETION
        #region OBJECTIVES COMPLETION
        /// <summary>
        /// Finds the runtime objective by ID; returns false if it has not been activated yet or
        /// does not exist.
        /// </summary>
        public bool CompleteObjective(int objectiveID)
        {
            for (int i = 0; i < m_objectives.Count; i++)
            {
                if (FoMGUID.IsID(m_objectives[i].ID, objectiveID))
                {
                    return CompleteObjective(m_objectives[i]);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false only when the objective has failed. Once no objective stays active, the
        /// completed objective's position in the database list decides where the next group starts,
        /// and running past the end completes the quest. ObjectiveCompleted is reported last, after
        /// any quest completion has already moved the lists.
        /// </summary>
        public bool CompleteObjective(ObjectiveInfo objective)
        {
            if (objective.Complete())
            {
                if (objective.ObjectiveData.m_notificationOnComplete)
                {
                    GUIAudio.PlayGUIAudio(GUIAudio.AudioType.PopUp_Info);
                    GameManager.PlayerManager.SpawnTextOnPlayer(objective.ObjectiveData.GetCompletedNotificationText(), Color.yellow);
                }
                if (!HasActiveObjectives())
                {
                    for (int i = 0; i < m_questData.m_objectives.Count; i++)
                    {
                        if (FoMGUID.IsID(m_questData.m_objectives[i].ID, objective.ID))
                        {
                            // NextObjective can auto-complete newly activated objectives through
                            // UpdateCompleted, so this call may recurse.
                            if (NextObjective(i + 1) == false)
                            {
                                DoCompleteQuest();
                            }
                            break;
                        }
                    }
                }
                GameManager.QuestManager.ObjectiveCompleted(this);
                return true;
            }
            return false;
        }

        private bool HasActiveObjectives()
        {
            for (int i = 0; i < m_objectives.Count; i++)
            {
                if (m_objectives[i].IsActive)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Sets the state to Completed and hands off to the manager's main or side completion
        /// handler, which moves lists and pays rewards.
        /// </summary>
        public void DoCompleteQuest()
        {
            if (m_objectivesCompleted)
            {
                m_state = QuestState.Completed;
                switch (m_questType)
                {
                    case QuestType.MainQuest:
                        GameManager.QuestManager.MainQuestCompleted(ID);
                        break;
                    case QuestType.SideQuest:
                        GameManager.QuestManager.QuestCompleted(ID);
                        break;
                }
            }
        }

        /// <summary>
        /// Activates the objective at index and every following one flagged
        /// m_activatesWithPreviousObjective, stopping at the first unflagged one, then checks them
        /// for auto-completion. Example: with flags [no, no, yes, yes, no] and index 1, objectives
        /// 1, 2 and 3 are activated and the loop stops at 4. An index past the end instead marks
        /// all objectives done and returns false.
        /// </summary>
        private bool NextObjective(int index)
        {
            if (index < m_questData.m_objectives.Count)
            {
                for (int i = index; i < m_questData.m_objectives.Count; i++)
                {
                    if (i == index || m_questData.m_objectives[i].m_activatesWithPreviousObjective)
                    {
                        ActivateObjective(m_questData.m_objectives[i]);
                    }
                    else if (!m_questData.m_objectives[i].m_activatesWithPreviousObjective)
                    {
                        break;
                    }
                }
                UpdateCompleted();
                return true;
            }
            m_objectivesCompleted = true;
            return false;
        }

        /// <summary>
        /// An existing runtime entry is reset in place, so it keeps its list position; otherwise a
        /// new entry is appended.
        /// </summary>
        private void ActivateObjective(DatabaseQuest.QuestObjective questObjective)
        {
            for (int i = 0; i < m_objectives.Count; i++)
            {
                if (FoMGUID.IsID(m_objectives[i].ID, questObjective.ID))
                {
                    m_objectives[i].ReActivate();
                    return;
                }
            }
            m_objectives.Add(new ObjectiveInfo(questObjective));
        }
        #endregion

        #region QUEST DATA
        /// <summary>
        /// The first active objective in list order counts as the current one.
        /// </summary>
        private ObjectiveInfo GetCurrentObjective()
        {
            for (int i = 0; i < m_objectives.Count; i++)
            {
                if (m_objectives[i].IsActive)
                {
                    return m_objectives[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Count is re-read on each pass, so objectives appended by a completion inside this loop
        /// are also checked.
        /// </summary>
        public void UpdateCompleted()
        {
            for (int i = 0; i < m_objectives.Count; i++)
            {
                if (m_objectives[i].CanComplete())
                {
                    CompleteObjective(m_objectives[i]);
                }
            }
        }

        public bool HasRewards()
        {
            return Rewards.HasContent();
        }
        #endregion

        #region DEBUG
        /// <summary>
        /// Draws one IMGUI row per objective, and timed ones also show elapsed and total time. The
        /// Complete button forces completion through the normal CompleteObjective path.
        /// </summary>
        public void Debug()
        {
            GUILayout.Label(Title.GetText());
            for (int i = 0; i < m_objectives.Count; i++)
            {
                GUILayout.BeginHorizontal();
                if (m_objectives[i].ObjectiveData.m_timed)
                {
                    GUILayout.Label(string.Format("[{0}]{1} : {2} - {3}/{4}",
                        i, m_objectives[i].Text.GetText(), m_objectives[i].State, m_objectives[i].Timer, m_objectives[i].ObjectiveData.m_time));
                }
                else
                {
                    GUILayout.Label(string.Format("[{0}]{1} : {2}",
                        i, m_objectives[i].Text.GetText(), m_objectives[i].State));
                }
                if (m_objectives[i].IsActive && GUILayout.Button("Complete"))
                {
                    CompleteObjective(m_objectives[i].ID);
                }
                GUILayout.EndHorizontal();
            }
        }
        #endregion

        #region INTERFACE
        public LocalizationInfo GetCurrentObjectiveText()
        {
            if (IsActive)
            {
                for (int i = 0; i < m_objectives.Count; i++)
                {
                    if (m_objectives[i].IsActive)
                    {
                        return m_objectives[i].Text;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when the quest carries no game progress. An active, non-repeating quest treats
        /// the Progress of its objectives that are no longer active (completed or failed) as a
        /// percentage of m_gameProgress; otherwise it returns the full m_gameProgress. Example:
        /// m_gameProgress 10 with finished objectives worth 40 and 30 gives (70 / 100) * 10 = 7.
        /// </summary>
        public float GetProgress()
        {
            if (m_questData.m_gameProgress > 0)
            {
                if (IsActive && !Repeating)
                {
                    float objectivesp = 0;
                    for(int i = 0; i<m_objectives.Count; i++)
                    {
                        if(!m_objectives[i].IsActive)
                        {
                            objectivesp += m_objectives[i].Progress;
                        }
                    }
                    return (objectivesp/100)  * m_questData.m_gameProgress;
                }
                return m_questData.m_gameProgress;
            }
            return 0;
        }

        public void SetRepeating()
        {
            m_repeating = true;
        }
        #endregion

        #region UPDATE
        /// <summary>
        /// Ticks objectives only while the quest is active; any objective whose timer runs out
        /// triggers ObjectiveFailed.
        /// </summary>
        public void Update()
        {
            if(m_state == QuestState.Active)
            {
                for (int i = 0; i < m_objectives.Count; i++)
                {
                    if (m_objectives[i].Update())
                    {
                        ObjectiveFailed(m_objectives[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Walks backwards from the failed objective, reactivating earlier entries while each one
        /// is flagged to activate with its predecessor, and stops after the first one that is not.
        /// Example: for [A, B flagged, C] with C failing, B and then A are reactivated. The failed
        /// objective itself stays Failed.
        /// </summary>
        private void ObjectiveFailed(ObjectiveInfo objective)
        {
            int index = m_objectives.IndexOf(objective);
            for(int i=index-1; i>=0; i--)
            {
                m_objectives[i].ReActivate();
                if (!m_objectives[i].ObjectiveData.m_activatesWithPreviousObjective)
                {
                    break;
                }
            }
            GameManager.QuestManager.QuestUpdated();
        }

        public bool IsState(QuestState state)
        {
            return m_state == state;
        }
        /// <summary>
        /// Matches objective IDs with ==; an objective that has not been activated yet reports
        /// false for every state.
        /// </summary>
        public bool IsObjectiveAtState(int objectiveID, QuestState objectiveState)
        {
            for(int i = 0; i < m_objectives.Count; i++)
            {
                if(m_objectives[i].ID == objectiveID)
                {
                    return m_objectives[i].IsAtState(objectiveState);
                }
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Runtime state of one objective: its database data, its state, the elapsed timer and, for
    /// active timed objectives, an on-screen TimerView.
    /// </summary>
    public class ObjectiveInfo
    {
        private DatabaseQuest.QuestObjective m_objectiveData;
        private QuestState m_state;
        public ObjectiveInfo(DatabaseQuest.QuestObjective objective) : this(objective, QuestState.Active)
        {
        }
        /// <summary>
        /// A TimerView is created only for active timed objectives, so Complete and Fail check it
        /// for null.
        /// </summary>
        public ObjectiveInfo(DatabaseQuest.QuestObjective objective, QuestState state)
        {
            m_objectiveData = objective;
            m_state = state;
            if (m_state == QuestState.Active && objective.m_timed)
            {
                m_timerView = new TimerView(m_objectiveData.m_timerColor, m_objectiveData.m_icon);
            }
        }

        /// <summary>
        /// Restores the saved timer after the state constructor has run.
        /// </summary>
        public ObjectiveInfo(DatabaseQuest.QuestObjective objective, QuestObjectiveSave save) : this(objective, save.State)
        {
            m_timer = save.Timer;
        }

        public DatabaseQuest.QuestObjective ObjectiveData { get { return m_objectiveData; } }
        public int ID { get { return m_objectiveData.ID; } }

        public QuestState State
        {
            get { return m_state; }
        }
        public bool IsActive { get { return m_state == QuestState.Active; } }
        public float Progress
        {
            get
            {
                return m_objectiveData.m_questProgress;
            }
        }

        private float m_timer;
        public float Timer
        {
            get { return m_timer; }
        }

        private TimerView m_timerView;

        public bool Failed
        {
            get { return m_state == QuestState.Failed; }
        }

        /// <summary>
        /// Shows the objective text while active, and the completed text for any other state,
        /// including Failed.
        /// </summary>
        public LocalizationInfo Text
        {
            get
            {
                if (IsActive)
                {
                    return m_objectiveData.Text;
                }
                else
                {
                    return m_objectiveData.CompletedText;
                }
            }
        }
        /// <summary>
        /// Returns false only for Failed objectives; on success it also ends any running timer
        /// view.
        /// </summary>
        public bool Complete()
        {
            if (m_state != QuestState.Failed)
            {
                m_state = QuestState.Completed;
                if(m_objectiveData.m_timed && m_timerView != null)
                {
                    m_timerView.EndTimer();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only auto-completing objectives are completed by requirement checks; others need an
        /// explicit CompleteObjective call.
        /// </summary>
        public bool CanComplete()
        {
            return m_state == QuestState.Active && m_objectiveData.m_autoCompletes && m_objectiveData.m_requirements.IsRequirementMet();
        }

        /// <summary>
        /// Adds the frame time to an active timed objective and passes the elapsed fraction to the
        /// view, for example 30 / 60 = 0.5. Returns true only on the frame the timer reaches
        /// m_time, because the objective is then Failed and stops counting.
        /// </summary>
        public bool Update()
        {
            if(m_state == QuestState.Active)
            {
                if (m_objectiveData.m_timed)
                {
                    m_timer += Time.deltaTime;
                    if (m_timerView != null)
                    {
                        m_timerView.Update(m_timer / m_objectiveData.m_time);
                    }
                    if (m_timer >= m_objectiveData.m_time)
                    {
                        Fail();
                        return true;
                    }
                }
            }
            return false;
        }

        private void Fail()
        {
            m_state = QuestState.Failed;
            if (m_objectiveData.m_timed && m_timerView != null)
            {
                m_timerView.EndTimer();
            }
        }

        /// <summary>
        /// Resets the timer to zero and sets the state to Active; timed objectives get a fresh
        /// TimerView.
        /// </summary>
        public void ReActivate()
        {
            m_timer = 0;
            m_state = QuestState.Active;
            if (m_objectiveData.m_timed)
            {
                m_timerView = new TimerView(m_objectiveData.m_timerColor, m_objectiveData.m_icon);
            }
        }

        public bool IsAtState(QuestState state)
        {
            return m_state == state;
        }
    }
    #endregion
}
