/*
 * Checks whether a quest, or one of its objectives, is in a chosen quest state as the QuestManager
 * reports it. m_not inverts the answer.
 */
using System;

[Serializable]
public class QuestRequirement : BaseRequirement
{
    public enum StateType
    {
        Quest,
        Objective
    }

    public int m_questID;
    public int m_objectiveID;
    public QuestManager.QuestState m_questState;
    public bool m_not;
    /// <summary>
    /// Defaults to objective checks, which use m_objectiveID; quest checks ignore that field.
    /// </summary>
    public StateType m_stateType = StateType.Objective;

    public QuestRequirement()
    {

    }

    public override bool IsActive()
    {
        bool atState;

        switch (m_stateType)
        {
            case StateType.Quest:
                atState = GameManager.QuestManager.IsQuestAtState(m_questID, m_questState);
                break;

            case StateType.Objective:
                atState = GameManager.QuestManager.IsObjectiveAtState(m_questID, m_objectiveID, m_questState);
                break;

            default:
                // Unknown types count as not at the state, so m_not turns them into a pass.
                atState = false;
                break;
        }

        if (m_not)
        {
            atState = !atState;
        }

        return atState;
    }
}
