/*
 * A bespoke AI that reacts to hits instead of following schedules. A hit carrying its own element
 * makes it cast Love on its next turn, and a hit from a source without LoveStatus makes it flee.
 * ChooseAbility returns Love once after such a hit and null otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BespokeAI_Barnacle : AIProgramInstance
{
    public BespokeAI_Barnacle(AIProgram program, BattleCharacter character) : base(program, character)
    {
    }
    
    bool m_useLoveNextTurn = false;
    
    public override AIHeuristics.FitnessAbility ChooseAbility(BattleManager.BattleState state)
    {
        // The flag is cleared before returning, so Love is used once for each triggering hit.
        if(m_useLoveNextTurn)
        {
            m_useLoveNextTurn = false;
            AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
            fit.ability = m_program.GetBespokeAbility("Love");
            return fit;
        }
        
        List<BattleCharacter> enemies = GameManager.BattleManager.characterManager.players;
        bool enemyAlreadyHasLoveStatus = false;
        for(int i=0;i<enemies.Count;i++)
        {
            if( enemies[i].gameCharacter.statuses.Contains(m_program.GetBespokeStatus("LoveStatus").ID) )
            {
                enemyAlreadyHasLoveStatus = true;
                break;
            }
        }
        
        return null;
    }
    
    public override void OnHitByAbility(AbilityResult result)
    {
        // This override replaces the base method entirely, so the program's stance-change-on-hit
        // setting is not applied.
        AbilityComponent.ModInfo.Element myElement = m_character.gameCharacter.GetElement();
        BaseStatus loveStatus = m_program.GetBespokeStatus("LoveStatus");
        if(result.abilityComponent.GetElements().Contains(myElement) )
        {
            m_useLoveNextTurn = true;
        }
        else if(result.source.statuses.Contains(loveStatus.ID) )
        {
        }
        else
        {
            m_character.Flee();
        }
    }

    /// <summary>
    /// The keys this AI passes to GetBespokeAbility and GetBespokeStatus.
    /// </summary>
    public static List<string> m_abilityKeys = new List<string>{ 
                                                                    "Love"
                                                                };
    public static List<string> m_statusKeys  = new List<string>{"LoveStatus"};
}
