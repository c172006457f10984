/*
 * Changes a character's stance, either directly to a given GameStance or by requesting a stance
 * index. It then waits for the visual manager's stance-move-complete callback before completing.
 */
using UnityEngine;

public class BattleTaskStanceTransition : BaseBattleTask
{
    BattleCharacter m_character;
    int m_stanceIndex;
    GameStance m_gameStance;

    public BattleTaskStanceTransition(BattleCharacter character, int stanceIndex)
    {
        m_character = character;
        m_stanceIndex = stanceIndex;
    }

    public BattleTaskStanceTransition(BattleCharacter character, GameStance stance)
    {
        m_character = character;
        m_gameStance = stance;
    }

    protected override void ExecuteTask()
    {
        // A GameStance takes priority. The index constructor leaves it null, so the index request
        // is used.
        if (m_gameStance != null)
        {
            m_character.ChangeStance(m_gameStance);
        }
        else
        {
            m_character.RequestChangeStance(m_stanceIndex);
        }

        // The handler is registered after the change is issued, and the task stays open until the
        // visual transition reports it has finished.
        m_character.VisualManager.RegisterStanceMoveCompleteHandler(TransitionComplete);
    }

    void TransitionComplete()
    {
        TaskComplete();
    }
}
