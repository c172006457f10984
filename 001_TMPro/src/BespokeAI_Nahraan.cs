/*
 * Runs a fixed state machine of bespoke abilities. Each ChooseAbility call advances it by one
 * step, and m_turnsInStance counts the calls within a state. In the normal stance it lies down
 * once every arm part is dead; otherwise, after waiting, it protects its arms and heads for the
 * charged stance. Lying down leads back to normal, then a ResArms turn, a change to upright and
 * the charged stance, which strikes, breathes ice, throws rock and returns to normal. Calls in a
 * waiting state return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BespokeAI_Nahraan : AIProgramInstance
{
    public BespokeAI_Nahraan(AIProgram program, BattleCharacter character) : base(program, character)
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
            // Starts true, so a character with no parts counts as having all arms dead.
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

            // The counter starts at 0, so eight calls return null while counting and the ninth
            // uses protectArmsAndChangeStance.
            if(m_turnsInStance == 8)
            {
                fit = new AIHeuristics.FitnessAbility() { character = m_character };
                fit.ability = m_program.GetBespokeAbility("protectArmsAndChangeStance");
                m_SharranState = SharranState.ChangeChargedStance;
                m_turnsInStance = 0;
                return fit;
            }
            
            m_turnsInStance++;
                
            break;

            case SharranState.LyingDown:
                // Three waiting calls return null, and the fourth changes back to normal.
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

            // This state and the next last one turn each: each returns its ability and moves
            // straight on to the next state.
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
                // Counter values 0 to 3 are strike turns. A coin flip tries EarthStrike first, and
                // IceStrike is used when the flip fails or EarthStrike is unusable.
                if(m_turnsInStance < 4)
                {
                    bool success = false;

                    if(UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
                    {    
                        fit = new AIHeuristics.FitnessAbility() { character = m_character };
                        fit.ability = m_program.GetBespokeAbility("EarthStrike");
                    
                        if(m_character.CanUse(fit.ability) == true )
                        {
                            success = true;
                        }
                    }

                    if(success == false)
                    {
                        // Try the alternative
                        fit = new AIHeuristics.FitnessAbility() { character = m_character };
                        fit.ability = m_program.GetBespokeAbility("IceStrike");
                        
                        if(m_character.CanUse(fit.ability) == true )
                        {
                            success = true;
                        }
                    }

                    if(success == false)
                    {
                        // When neither strike is usable, the counter jumps to 4 so this same call
                        // falls through to IceBreath. Example: at counter 1 both strikes are
                        // unusable, so IceBreath is returned now and the counter becomes 5.
                        m_turnsInStance = 4;
                    }
                }
                
                // Counter 4 gives IceBreath, 5 gives EarthRock and 6 returns to normal, so a full
                // charged phase takes seven calls.
                if(m_turnsInStance == 4)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("IceBreath");
                }
                if(m_turnsInStance == 5)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("EarthRock");
                }

                if(m_turnsInStance == 6)
                {
                    fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("ChangeToNormalFromCharged");
                    m_SharranState = SharranState.NormalStance;
                    m_turnsInStance = 0;
                    return fit;
                }
                
                // The increment happens after the ability is chosen, so each call reads the value
                // the previous call left.
                m_turnsInStance++;
                return fit;
        }

        // Reached only through a break, when the normal or lying-down state is still waiting.
        return null;
    }

    public static List<string> m_abilityKeys = new List<string>{"ChangeToLyingDown",
                                                                 "ChangeToUpright",
                                                                 "ChangeToNormalFromLying",
                                                                 "ChangeToNormalFromCharged",
                                                                 "ResArms", "IceStrike",
                                                                 "EarthStrike", 
                                                                 "IceBreath", 
                                                                 "EarthRock",
                                                                 "protectArmsAndChangeStance" };
}
