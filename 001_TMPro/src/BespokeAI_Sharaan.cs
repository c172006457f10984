/*
 * Runs a fixed state machine of bespoke abilities, one step per ChooseAbility call. The normal
 * stance waits until every arm part is dead and then lies down. After three waiting calls it
 * stands up, revives its arms, changes to upright and enters the charged stance. There it uses
 * fire attacks and then returns to normal. Calls that only wait return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BespokeAI_Sharaan : AIProgramInstance
{
    public BespokeAI_Sharaan(AIProgram program, BattleCharacter character) : base(program, character)
    {
    }

    int m_turnsInStance = 0;

    public enum SharranState
    {
        NormalStance,
        NormalStanceResArms,
        LyingDown,
        ChangeChargedStance,
        ChargedStance
    }

    SharranState m_SharranState = SharranState.NormalStance;
    
    public override AIHeuristics.FitnessAbility ChooseAbility(BattleManager.BattleState state)
    {
        AIHeuristics.FitnessAbility fit = null;

        switch(m_SharranState)
        {
            case SharranState.NormalStance:
            // True by default, so a character with no parts lies down on its first turn.
            bool allArmsDead = true;
            if(m_character.HasParts())
            {
                for(int i = 0; i < m_character.SubParts.Count; i++)
                {
                    if( m_character.SubParts[i].Character.CurrentHealth > 0)
                        allArmsDead = false;
                }
            }
                
            if( allArmsDead )
            {
                fit = new AIHeuristics.FitnessAbility() { character = m_character };
        
                fit.ability = m_program.GetBespokeAbility("ChangeToLyingDown");
                
                m_SharranState = SharranState.LyingDown;
                m_turnsInStance = 0;
                return fit;
            }
                
            // While any arm is alive, the normal stance waits and returns null; unlike the
            // lying-down state, it keeps no count.
            break;

            case SharranState.LyingDown:
                // Calls at counter 0, 1 and 2 return null, and the fourth call in this state
                // stands back up.
                if(m_turnsInStance == 3)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
                    fit.ability = m_program.GetBespokeAbility("ChangeToNormalFromLying");
                    
                    m_SharranState = SharranState.NormalStanceResArms;
                    m_turnsInStance = 0;
                    return fit;
                }
                else
                {
                    m_turnsInStance++;
                }
            break;

            case SharranState.NormalStanceResArms:
                fit = new AIHeuristics.FitnessAbility() { character = m_character };
                fit.ability = m_program.GetBespokeAbility("ResArms");
                m_SharranState = SharranState.ChangeChargedStance;
                m_turnsInStance = 0;
                return fit;

            case SharranState.ChangeChargedStance:
                fit = new AIHeuristics.FitnessAbility() { character = m_character };
                fit.ability = m_program.GetBespokeAbility("ChangeToUpright");
                m_SharranState = SharranState.ChargedStance;
                m_turnsInStance = 0;
                return fit;

            case SharranState.ChargedStance:
                // Counter 0 and 1 use FireStrike, 2 uses inferno and 3 returns to normal, so the
                // phase takes four calls.
                if(m_turnsInStance < 2)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("FireStrike");
                    
                    if(m_character.CanUse(fit.ability) == false )
                    {
                        // When FireStrike is unusable, inferno is used instead. The counter is set
                        // to 3 and becomes 4 after the increment, so the next call takes the final
                        // branch and returns to normal.
                        fit.ability = m_program.GetBespokeAbility("inferno");
                        m_turnsInStance = 3;
                    }
                }
                else if(m_turnsInStance == 2)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("inferno");
                }
                else
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
                    fit.ability = m_program.GetBespokeAbility("ChangeToNormalFromCharged");
                    
                    m_SharranState = SharranState.NormalStance;
                    m_turnsInStance = 0;
                }
                // Runs for every branch, including the return to normal, which leaves the counter
                // at 1; the normal stance does not read it, and lying down resets it to 0.
                m_turnsInStance++;
                //Either 2 times fire then original stance( then change, or one fire strike then inferno then original stance)
                return fit;
        }

        // Reached only when the normal or lying-down state is waiting.
        return null;
    }

    public static List<string> m_abilityKeys = new List<string>{ "ChangeToLyingDown",
                                                                 "ChangeToUpright",
                                                                 "ChangeToNormalFromLying",
                                                                 "ChangeToNormalFromCharged",
                                                                 "ResArms", "FireStrike",
                                                                 "inferno"};
}
