/*
 * Chooses stance changes for a character from its health, using three StanceInfo entries of which
 * one is active at a time. Each entry records the health percent it started at and how far health
 * may fall before the next entry takes over. The last entry moves on only when the super-stance
 * routine sets the force flag. In the super stance it spawns shadows and sacrifices them while
 * more than one party member lives. After that it uses Special and raises the next spawn count by
 * one. Other turns fall back to the base schedules.
 */
using System.Collections.Generic;
using UnityEngine;

public class StanceInfo
{
    public int m_PercentInStance;
    public int m_Stance = -1;
    public bool m_IsValid = false;
    public int m_StartHealth;
}

public class BespokeAI_ValvurIchabo : AIProgramInstance
{
    /// <summary>
    /// Must match the array length and the 3 used in InitStanceData.
    /// </summary>
    const int SizeOfStanceInfo = 3;

    public BespokeAI_ValvurIchabo(AIProgram program, BattleCharacter character) : base(program, character)
    {
    }

    void InitStanceData()
    {
        for(int i = 0; i < 3; i++)
        {
            m_stanceInfo[i] = new StanceInfo();
        }
        
        // Entry 0 starts active at 100, so it hands over once health falls below 100 - 15 = 85.
        m_stanceInfo[0].m_PercentInStance = 15;
        m_stanceInfo[0].m_IsValid = true;
        m_stanceInfo[0].m_Stance = BattleCharacter.BattleStance.Melee;
        m_stanceInfo[0].m_StartHealth = 100;

        m_stanceInfo[1].m_PercentInStance = 15;
        m_stanceInfo[1].m_IsValid = false;
        m_stanceInfo[1].m_Stance = BattleCharacter.BattleStance.Melee;
        m_stanceInfo[1].m_StartHealth = 0;

        // With a span of 100, this entry's threshold is its start minus 100, so health alone never
        // triggers it while percentHealth stays at 0 or above.
        m_stanceInfo[2].m_PercentInStance = 100;
        m_stanceInfo[2].m_IsValid = false;
        m_stanceInfo[2].m_Stance = BattleCharacter.BattleStance.Melee;
        m_stanceInfo[2].m_StartHealth = 0;
    }

    bool hasInit = false;

    public int GetDesiredStance(int percentHealth)
    {
        for(int i = 0; i < SizeOfStanceInfo; i++)
        {
            if( m_stanceInfo[i].m_IsValid == true)
            {
                // Only the active entry is checked. Example: entry 0 is active and health 80 is
                // below 85, so entry 1 becomes active starting at 80 and 1 is returned; entry 1
                // then triggers below 80 - 15 = 65.
                if(percentHealth < (m_stanceInfo[i].m_StartHealth - m_stanceInfo[i].m_PercentInStance) || m_forceStanceShange == true)
                {
                    m_forceStanceShange = false;
                    return ChangeStance( percentHealth, i );
                }
            }
        }

        // -1 means no change is due this turn.
        return -1;
    }

    private int ChangeStance(int percentHealth, int currentStance)
    {
        // Wraps from the last entry back to 0, and storing the new start health resets that
        // entry's threshold.
        int newStance = currentStance + 1;

        if(newStance >= SizeOfStanceInfo)
        {
            newStance = 0;
        }

        m_stanceInfo[currentStance].m_IsValid = false;
        m_stanceInfo[newStance].m_IsValid = true;
        m_stanceInfo[newStance].m_StartHealth = percentHealth;

        return newStance;
    }

    int m_numberofShadowsToSpawn = 3;
    int m_turnsInStance = 0;
    bool m_forceStanceShange = false;

    StanceInfo[] m_stanceInfo = new StanceInfo[3];

    public override AIHeuristics.FitnessAbility ChooseAbility(BattleManager.BattleState state)
    {
        if(hasInit == false)
        {
            InitStanceData();
            hasInit = true;
        }

        // Rounded up to a whole percent: 163 of 200 health is 81.5, which gives 82.
        int percentHealth = Mathf.CeilToInt(((((float)(m_character.CurrentHealth)) / (float)(m_character.GetMaxHealth())) * 100f));
        int stance = m_character.Stance;
        int desiredStance = GetDesiredStance(percentHealth);
        

        // The desired value is an entry index from GetDesiredStance and is compared directly with
        // the stance constants to pick the change ability.
        if(stance != desiredStance && desiredStance != -1)
        {
            if(desiredStance == BattleCharacter.BattleStance.Melee)
            {
                AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
                fit.ability = m_program.GetBespokeAbility("ChangeToNormal");
                return fit;
            }
            else if(desiredStance == BattleCharacter.BattleStance.Ranged)
            {
                AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
                fit.ability = m_program.GetBespokeAbility("ChangeToDefense");
                return fit;
            }
            else
            {
                // Resets the counter so the super stance starts spawning from zero.
                m_turnsInStance = 0;

                AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
            
                fit.ability = m_program.GetBespokeAbility("ChangeToSpecial");
                return fit;
            }
        }

        if(stance == GameStance.STANCE_SUPER)
        {
            // The first m_numberofShadowsToSpawn calls in the super stance spawn shadows; that
            // count starts at 3.
            if( m_turnsInStance < m_numberofShadowsToSpawn )
            {
                AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
                fit.ability = m_program.GetBespokeAbility("SpawnShadows");
                m_turnsInStance++;
                
                return fit;
            }
            else
            {
                // Counts the party members that are not dead.
                int aliveShadows = m_character.Party.Count;
                
                for(int i = 0; i < m_character.Party.Count; i++)
                {
                    if(m_character.Party[i].IsDead == true)
                    {
                        aliveShadows--;
                    }
                }
                   
                if(aliveShadows > 1)
                {
                    //Sacrifice for powe!
                    AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    
                    fit.ability = m_program.GetBespokeAbility("Sacrifice");
                    m_turnsInStance++;
                    return fit;
                }
                else
                {
                    // Makes the next GetDesiredStance call move past the active entry regardless
                    // of health; the next super phase also spawns one more shadow.
                    m_forceStanceShange = true;
                    AIHeuristics.FitnessAbility fit = new AIHeuristics.FitnessAbility() { character = m_character };
                    fit.ability = m_program.GetBespokeAbility("Special");
                    m_turnsInStance = 0;
                    m_numberofShadowsToSpawn++;
                    return fit;
                }
            }
        }

        // When no change is due and the stance is not super, the program's schedules are used.
        return base.ChooseAbility(state);
    }

    public static List<string> m_abilityKeys = new List<string>{"ChangeToDefense","ChangeToSpecial","ChangeToNormal", "SpawnShadows", "Sacrifice", "Special"};
}
