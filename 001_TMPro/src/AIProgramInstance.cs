/*
 * Drives one battle character from an AIProgram's turn schedules, and is the base class that
 * bespoke AIs override. Turn counts come from the character's action history in the battle action
 * queue. ChooseAbility notices a stance change by comparing the stored stance index, then moves
 * the start-of-stance marker to the current history length. It counts ability actions since that
 * marker to find its place in the schedule cycle, and the stance (Ranged or not) decides which
 * schedule list is read. OnHitByAbility can push the character into its next stance when the
 * program enables that.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Encapsulates specialized AI of party members. Extend this class to add new AI types.
/// </summary>
public class AIProgramInstance
{
    public AIProgramInstance(AIProgram program, BattleCharacter character)
    {
        m_program   = program;
        m_character = character;
    }

    /// <summary>
    /// False whenever the program changes stance on hit, because the switch then comes from
    /// OnHitByAbility; otherwise at least minimumTurnsPerStance history entries must follow the
    /// last stance change.
    /// </summary>
    public bool CanChangeStance
    {
        get
        {
            if(m_program.m_changeStanceOnHit )
                return false;
            
            if(GetTurnsSinceStanceChange() < m_program.minimumTurnsPerStance)
                return false;
                
            return true;
        }
    }
    
    public bool CanUseSpecial
    {
        get
        {
            // GetTurnsSinceSpecial counts every history entry, not only abilities, so stance
            // changes also count toward this minimum.
            if(GetTurnsSinceSpecial() < m_program.minimumTurnsPerSpecial)
                return false;

            return true;
        }
    }

    public void UpdateIndexInStance()
    {
        // Records the history length at the start of the current stance; TurnsPerformed counts
        // only entries from here on.
        m_indexOfActionsStartedInStance = GameManager.BattleManager.turnManager.m_battleActionQueue.GetHistoryForCharacter(m_character).Count;
    }

    public int TurnsPerformed
    {
        get
        {
            int numTurns = 0;
            List<BattleActionCharacter> history = GameManager.BattleManager.turnManager.m_battleActionQueue.GetHistoryForCharacter(m_character);
            // Only BattleActionAbility entries count as turns; other action types in the history,
            // such as stance changes, are skipped.
            for(int i=m_indexOfActionsStartedInStance;i<history.Count;i++)
            {
                if( history[i] as BattleActionAbility != null )
                {
                    numTurns++;
                }
            }
            return numTurns;
        }
    }

    public virtual AIHeuristics.FitnessTarget ChooseTarget(BattleManager.BattleState state, BaseAbility ability)
    {
        List<BattleCharacter> possibleTargets = AbilityManager.GetAITargets(ability, m_character);
        // The program picks one of the targets AbilityManager allows; when it picks none, no
        // target is returned.
        BattleCharacter chosenTarget = m_program.ChooseTarget(possibleTargets);

        if (chosenTarget == null)
            return null;

        AIHeuristics.FitnessTarget targetFit = new AIHeuristics.FitnessTarget() { ability = ability, target = chosenTarget };
        // A fixed fitness, the same for every target.
        targetFit.fitness = 9999f;
        return targetFit;
    }

    int GetScheduleTurnCount(List<AbilitySchedule> schedules)
    {
        // Starting at 1 keeps the result at least 1 for the modulo in ChooseAbility and ignores
        // zero or negative frequencies. Example: frequencies 1, 2 and 4 give a cycle of 4.
        int turnCount = 1;
        for(int i=0;i<schedules.Count;i++)
        {
            if( schedules[i].turnFreqeuncy > turnCount )
                turnCount = schedules[i].turnFreqeuncy;
        }
        return turnCount;
    }

    List<AbilitySchedule> GetCurrentSchedules()
    {
        // Any stance other than Ranged reads the melee schedules.
        if(m_character.Stance == BattleCharacter.BattleStance.Ranged )
        {
            return m_program.m_rangedAbilitySchedules;
        }
        else
        {
            return m_program.m_meleeAbilitySchedules;
        }
    }

    public virtual AIHeuristics.FitnessAbility ChooseAbility(BattleManager.BattleState state)
    {
        // On the first call the current stance index is only recorded, so the reset below does not
        // run.
        if( m_stanceIndex == -1)
            m_stanceIndex = m_character.gameCharacter.stances.currentStanceIndex;

        if( (m_stanceIndex != -1) && (m_stanceIndex != m_character.gameCharacter.stances.currentStanceIndex) )
        {
            UpdateIndexInStance();
            m_stanceIndex = m_character.gameCharacter.stances.currentStanceIndex;
        }

        List<AbilitySchedule> schedules = GetCurrentSchedules();
        if( schedules.Count == 0 )
            return null;

        int turnCount = GetScheduleTurnCount(schedules);
        // Maps the turn count onto 1..turnCount. Example with turnCount 4: 0 turns gives 1, 3
        // turns gives 4 % 4 = 0, which becomes 4, and 4 turns wraps back to 1.
        int currentTurn = (TurnsPerformed + 1) % turnCount;
        if(currentTurn == 0)
            currentTurn = turnCount;
        

        // The first schedule in list order wins if its frequency divides currentTurn and the
        // character can use its ability. Example: with schedules [4: A, 1: B], turn 4 gives A when
        // it is usable and B otherwise, and turns 1 to 3 give B.
        foreach(AbilitySchedule schedule in schedules)
        {
            // Skipping non-positive frequencies avoids a modulo by zero below.
            if(schedule.turnFreqeuncy <= 0 )
                continue;
            
            if((currentTurn % schedule.turnFreqeuncy) == 0 )
            {
                int abilityID = schedule.abilityID;

                BaseAbility ability = DatabaseLoader.Abilities.GetAsset( abilityID );
                if(m_character.CanUse(ability) )
                {
                    AIHeuristics.FitnessAbility abilityFit = new AIHeuristics.FitnessAbility { character = m_character, ability = ability };
                    abilityFit.fitness = 9999f;                
                    return abilityFit;
                }
            }
        }
        // Null when no schedule that is due has a usable ability.
        return null;
    }

    public virtual void OnHitByAbility(AbilityResult result)
    {
        // Only a landed damage hit with no status result triggers the switch, and only when the
        // program enables stance change on hit.
        if(m_program.m_changeStanceOnHit == true && result.type != AbilityResult.HitType.Miss && result.mode == AbilityResult.Mode.Damage && result.m_status == null )
        {
            GameStance stanceToChangeTo = m_character.gameCharacter.stances.GetNextStance();
            m_character.TryForceStance(stanceToChangeTo);
        }
    }

    /// <summary>
    /// Empty here; the subclasses in these files declare their own lists under these names.
    /// </summary>
    public static List<string> m_abilityKeys = new List<string>{};
    public static List<string> m_statusKeys  = new List<string>{};
    
    public AIProgram m_program;
    public BattleCharacter m_character;

    public int m_indexOfActionsStartedInStance = 0;
    /// <summary>
    /// -1 means no stance index has been recorded yet; ChooseAbility fills it on its first call.
    /// </summary>
    public int m_stanceIndex = -1;
    
    public int GetTurnsSinceStanceChange()
    {
        // Walks the history newest first and returns how many entries followed the latest stance
        // change, or the whole count if there was none. Example: oldest to newest [ability, change
        // stance, ability, ability] gives 2.
        List<BattleActionCharacter> history = GameManager.BattleManager.turnManager.m_battleActionQueue.GetHistoryForCharacter(m_character);
        history.Reverse();
        for(int i=0;i<history.Count;i++)
        {
            if( history[i] as BattleActionChangeStance != null )
            {
                return i;
            }
        }
        return history.Count;
    }
    
    public int GetTurnsSinceSpecial()
    {
        // The same walk as GetTurnsSinceStanceChange, but it stops at the latest ability marked
        // IsSpecial.
        List<BattleActionCharacter> history = GameManager.BattleManager.turnManager.m_battleActionQueue.GetHistoryForCharacter(m_character);
        history.Reverse();
        for(int i=0;i<history.Count;i++)
        {
            BattleActionAbility ability = history[i] as BattleActionAbility;
            if( ability != null && ability.ability.IsSpecial )
            {
                return i;
            }
        }
        return history.Count;
    }
}
