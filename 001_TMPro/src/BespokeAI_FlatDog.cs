/*
 * Whenever PercentHealth is below 0.999, picks Drain if that ability has any AI target and Sleep
 * if it has none. At that health or above, it uses the base schedules.
 */
using System.Collections.Generic;
using UnityEngine;

public class BespokeAI_FlatDog : AIProgramInstance
{
    public BespokeAI_FlatDog(AIProgram program, BattleCharacter character) : base(program, character)
    {
    }
    
    public override AIHeuristics.FitnessAbility ChooseAbility(BattleManager.BattleState state)
    {
        if(m_character.PercentHealth < 0.999f )
        {
            AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
            BaseAbility sleepAbility = m_program.GetBespokeAbility("Sleep");
            BaseAbility selfHealAbility = m_program.GetBespokeAbility("Drain");

            List<BattleCharacter> healTargets = AbilityManager.GetAITargets(selfHealAbility, m_character);
            // Sleep is the fallback when Drain has no valid target.
            if( healTargets.Count > 0 )
            {
                fit.ability = selfHealAbility;
            }
            else
            {
                fit.ability = sleepAbility;
            }
            
            return fit;
        }
		return base.ChooseAbility( state );
    }

    /// <summary>
    /// Keys looked up through GetBespokeAbility.
    /// </summary>
    public static List<string> m_abilityKeys = new List<string>{"Sleep","Drain","Special"};
}
