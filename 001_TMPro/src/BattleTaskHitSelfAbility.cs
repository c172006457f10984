/*
 * Battle task for the effects an ability has on its own user: charging another ability and
 * starting a flee.
 */
using UnityEngine;

public class BattleTaskHitSelfAbility : BaseBattleTask
{
    BattleCharacter m_character;
    BaseAbility m_ability;

    public BattleTaskHitSelfAbility( BattleCharacter character, BaseAbility ability )
    {
        m_character = character;
        m_ability = ability;
    }

    protected override void ExecuteTask()
    {
        if( m_ability.m_charger.ChargesAbility )
        {
            BaseAbility chargeAbility = DatabaseLoader.Abilities.GetAsset( m_ability.m_charger.m_chargeAbilityID );
            // A true result from Charge selects the charged prompt and false selects the charging
            // prompt; both name the charge ability looked up above.
            if( m_character.BattleAbilities.Charge( m_ability.m_charger.m_chargeAbilityID ) )
            {    
                GameManager.BattleManager.promptManager.AbilityCharged( m_ability.m_charger.m_chargedMessage, chargeAbility, m_character.gameCharacter ); 
            }
            else
            {    
                GameManager.BattleManager.promptManager.AbilityCharging( m_ability.m_charger.m_chargingMessage, chargeAbility, m_character.gameCharacter );  
            }
        }

        // Any flee type other than None runs as a BattleTaskFlee subtask, which is added before
        // this task completes.
        if( m_ability.m_flee.m_fleeType != AbilityFlee.FleeType.None )
        {
            NewSubTask( new BattleTaskFlee( m_character, m_ability.m_flee  ) );
        }

        TaskComplete();
    }
}
