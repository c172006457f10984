/*
 * Battle task that summons one enemy into a free enemy slot during battle. It picks a slot, marks
 * it busy, plays the spawn effect on it, and creates the character at the effect's climax,
 * completing then. With an empty character ID or no free enemy slot, it adds no subtask and does
 * not call TaskComplete itself; the constructor sets completeIfNoSubTasks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTaskSpawn : BaseBattleTask
{
    BattleCharacter m_source;
    AbilityComponent.SpawnCharacterInfo m_spawnInfo;
    SlotManager.Slots m_chosenSlotType;
    
    public BattleTaskSpawn( BattleCharacter source, AbilityComponent.SpawnCharacterInfo spawnInfo ) : base()
    {
        m_source = source;
        m_spawnInfo = spawnInfo;
        completeIfNoSubTasks = true;
    }

    protected override void ExecuteTask()
    {
        if( !( FoMGUID.IsEmpty( m_spawnInfo.m_characterID ) ) )
        {
            List<SlotManager.Slots> availableSlots =  GameManager.BattleManager.characterManager.GetAvailableSlots( BattleSide.Enemy );
            if( availableSlots.Count > 0 )
            {                
                // The preferred slot is used only if it is set and still free. Otherwise a free
                // slot is picked at random; Random.Range's integer upper bound is exclusive, so
                // with 3 free slots the index is 0, 1 or 2.
                m_chosenSlotType = SlotManager.Slots.Non;
                if( m_spawnInfo.m_prefferedSlot != SlotManager.Slots.Non )
                {
                    if( availableSlots.Contains( m_spawnInfo.m_prefferedSlot ) )
                    {
                        m_chosenSlotType = m_spawnInfo.m_prefferedSlot;
                    }
                }

                if( m_chosenSlotType == SlotManager.Slots.Non )
                {
                    int index = Random.Range( 0, availableSlots.Count );
                    m_chosenSlotType = availableSlots[index];
                }               

                // The slot is marked busy before the effect plays, so it stays reserved until the
                // climax spawns the character there.
                GameManager.BattleManager.characterManager.SetSlotBusy( m_chosenSlotType );
                ArenaSlot slot = SlotManager.Instance.GetSlot( m_chosenSlotType, BattleSide.Enemy );
                BattleTaskEffect effect = new BattleTaskEffect( m_spawnInfo.m_effectID, slot.transform );
                effect.RegisterClimaxHandler( SpawnCharacter ); 
                NewSubTask( effect );
            }
        }
    }

    void SpawnCharacter( BaseBattleTask task )
    {
        GameManager.BattleManager.characterManager.SpawnEnemyDuringBattle( m_spawnInfo.m_characterID, m_chosenSlotType, m_spawnInfo.m_level );
        TaskComplete();
    }
}
