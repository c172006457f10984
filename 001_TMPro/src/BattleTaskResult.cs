/*
 * Battle task that applies one ability result to its target and runs what follows from it. Only
 * the last hit applies the result: it adds subtasks for linked results, damage numbers, visuals
 * and spawns, and handles stealing, learning, dialog, final attacks and state activators before
 * completing. Earlier hits get only a visual reaction. A reflected result on the last hit is
 * resolved again into a new ability hit subtask.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskResult : BaseBattleTask
{
    BattleCharacter target;
    BattleCharacter source;
    AbilityResult result;
    bool useVisual;

    bool m_lastHit;

    public BattleTaskResult( BattleCharacter source, BattleCharacter target, AbilityResult result, bool useVisual = true, bool lastHit = true  ) : base()
    {
        // The source prefers the result's own source character and falls back to the argument; the
        // target is always the result's hit character.
        if( result.source != null )
        {
            this.source = result.source.battleCharacter;
        }

        else
        {
            this.source = source;
        }
        
        this.target = result.hitCharacter.battleCharacter;
        this.result = result;
        this.useVisual = useVisual;
        m_lastHit = lastHit;
        // The base flag m_mustContinue is set only for the last hit.
        m_mustContinue = lastHit;
    }

    protected override void ExecuteTask()
    {
        // Reflected results act only on the last hit; earlier reflected hits complete with no
        // effect and no visual.
        if( result.type == AbilityResult.HitType.Reflect )
        {
            if( m_lastHit )
            {
                Reflected();
            }
            else
            {
                TaskComplete();
            }
            
        }
        else if( m_lastHit )
        {
            DoResult();
        }
        else
        {
            // Non-final hits do not apply the result; they only queue a reaction visual built with
            // lastHit false.
            if( useVisual )
            {
                NewSubTask( new BattleTaskVisualResult( target, result, m_lastHit ) );
            }
            TaskComplete();
        }
    }

    void DoResult()
    {
        // A linked source result, unless this result missed, is queued as its own last-hit result
        // task before the main result is applied.
        if( result.type != AbilityResult.HitType.Miss && result.m_sourceResult != null )
        {
            NewSubTask( new BattleTaskResult( result.m_sourceResult.source.battleCharacter, result.m_sourceResult.hitCharacter.battleCharacter, result.m_sourceResult, true, true ) );
        }

        target.ApplyResult( result );
        BattleTaskDamageNumbers damageNumbersTask = new BattleTaskDamageNumbers( target, result );
        NewSubTask( damageNumbersTask );
        
        if( useVisual  )
        {
            // Any exception while building the visual subtask is swallowed, so the rest of the
            // result still applies.
            try
            {
                NewSubTask( new BattleTaskVisualResult( target, result ) );
            }
            catch( Exception )
            {
            }
        }
     
        // After the result is applied, the target's hit hook, character state, visual update event
        // and status GUI are refreshed in this order.
        target.OnHitByAbility( result );
        target.gameCharacter.UpdateCharacterAfterResult();
        target.gameCharacter.OnVisualUpdateEvent();
        target.UpdateStatusGUI();

        if( result.stealData != null )
        {
            // Stolen items are added to the inventory; currency is added only when it is positive.
            GameCharacter.GameInventory.StealEvent stealEvent = result.stealData;
            GameManager.InventoryManager.AddItems( stealEvent.m_items.m_items );
            if( stealEvent.currency > 0 )
            {
                GameManager.InventoryManager.AddMoney( stealEvent.currency );
            }            
        }

        if( result.m_spawnCharacters.Count > 0 )
        {
            // One spawn subtask is added per entry, each spawned on behalf of this task's source.
            for( int i = 0; i < result.m_spawnCharacters.Count; ++i )
            {
                NewSubTask( new BattleTaskSpawn( source, result.m_spawnCharacters[i] ) );
            }
        }

        // Learning and scanning happen only when the result hits and came from an ability.
        if( result.DoesHit() && result.m_ability != null )
        {   
            if( result.m_ability.m_utility.m_learnInfo.m_learn )
            {
                Learn( result.m_ability.m_utility.m_learnInfo );  
            }

            if( result.m_ability.m_utility.m_scan )
            {
                Scan();
            }
        }

        // Ability Dialog
        if( result.abilityComponent != null )
        {
            // A dialog selection other than Non queues a dialog action on the turn manager.
            if( result.abilityComponent.m_dialogSelection.m_action != DialogSelection.Action.Non )
            {
                GameManager.BattleManager.turnManager.AddAction( new BattleActionDialog( result.abilityComponent.m_dialogSelection ) );
            }
        }

        // At most one final attack is queued: Before_Death when the result should kill, otherwise
        // After_Death when it applies death. TaskContinue is called only when neither is queued.
        if( result.ShouldDie() && target.gameCharacter.HasFinalAttack( FinalAttack.Timing.Before_Death ) )
        {
            ApplyFinalAttack( target, FinalAttack.Timing.Before_Death );
        }
        else if( result.DoesApplyDeath() && target.gameCharacter.HasFinalAttack( FinalAttack.Timing.After_Death ) )
        {
            ApplyFinalAttack( target, FinalAttack.Timing.After_Death );
        }
        else
        {
            TaskContinue();
        }

        if( result.abilityComponent != null )
        {
            // The ability component's state activators run after the final-attack decision, each
            // with Activate(false).
            for( int i = 0; i < result.abilityComponent.m_stateActivators.Count; ++i )
            {
                result.abilityComponent.m_stateActivators[i].Activate(false);
            }   
        }

        TaskComplete();
    } 

    void Scan()
    {
    }

    void Learn( LearnInfo learnInfo )
    {
        List<RuneItem> learnedRunes = new List<RuneItem>();
        for( int i = 0; i < learnInfo.m_learnList.Count; ++i )
        {
            // A rune is learned when a learn-list entry names the target's character ID and the
            // source does not already hold that rune. An entry matching the target whose rune the
            // source already has is skipped.
            if( FoMGUID.IsID( target.gameCharacter.character.ID, learnInfo.m_learnList[i].m_characterID ) && !source.gameCharacter.HasRune( learnInfo.m_learnList[i].m_runeID ) )
            {
                RuneItem ri = DatabaseItems.GetItem<RuneItem>( learnInfo.m_learnList[i].m_runeID );
                learnedRunes.Add( ri );
            }
        }

        if( learnedRunes.Count > 0 )
        {
            for( int i = 0; i < learnedRunes.Count; ++i )
            {
                // Each learned rune is added once to the current inventory and announced for the
                // source.
                GameManager.InventoryManager.AddItem( InventoryManager.ItemType.Rune, learnedRunes[i].ID, 1, true, InventoryManager.InventoryType.Current );
                GameManager.BattleManager.promptManager.CharacterLearnedAbility( learnInfo.m_learnMessage, source.gameCharacter, learnedRunes[i] );
            }               
        }

        else if( !GameManager.BattleManager.m_canDisplayLearnedNewAbilityText && !GameManager.BattleManager.m_hasDisplayedLearnedNothingTextThisTurn )
        {
            // The learned-nothing prompt appears only when learned-ability text is off, and the
            // flag set below limits it to once per turn.
            GameManager.BattleManager.promptManager.CharacterLearnedNothing();
            GameManager.BattleManager.m_hasDisplayedLearnedNothingTextThisTurn = true;
        }
    }

    void ApplyFinalAttack( BattleCharacter target, FinalAttack.Timing timing )
    {
        BattleActionFinalAttack attackAction = new BattleActionFinalAttack( target, target.gameCharacter.GetFinalAttack( timing ) );
        // The final attack action is marked required before it is queued on the turn manager.
        attackAction.SetRequired();
        GameManager.BattleManager.turnManager.AddAction( attackAction );

        if( timing == FinalAttack.Timing.Before_Death )
        {
            // Before death, a required damage-over-time action on Health, with visuals, is also
            // queued from the target against this task's source.
            AbilityComponent dot = new AbilityComponent();
            dot.m_statAttack.m_modifyStat = Stats.Main.Health;
            dot.m_visuals.m_useVisuals = true;

            BattleActionDot dotA = new BattleActionDot( target, source, dot, null, null );
            dotA.SetRequired();
            GameManager.BattleManager.turnManager.AddAction( dotA );
        }        
    }

    void Reflected()
    {
        BattleCharacter target = this.source;
        BattleCharacter source = target;

        AbilityAction action;

        // The rebuilt action carries the ability if there is one, else the status, else only the
        // component, with a count of 1 in each case.
        if( result.m_ability )
        {
            action = new AbilityAction( target.gameCharacter, source.gameCharacter, result.abilityComponent, 1, result.m_ability );
        }
        else if( result.m_status )
        {
            action = new AbilityAction( target.gameCharacter, source.gameCharacter, result.abilityComponent, 1, result.m_status );
        }
        else
        {
            action = new AbilityAction( target.gameCharacter, source.gameCharacter, result.abilityComponent, 1 );
        }

        // The reflect count carries over from the result into the new action before it is resolved
        // again.
        action.m_reflectedCount = result.m_reflectedCount;
        AbilityResult r = AbilityResolver.ResolveAbility( action );

        // The new result is wrapped as a target result and queued as a character ability hit
        // subtask; this task completes right after.
        BattleTaskTargetAbility.TargetResult tr = new BattleTaskTargetAbility.TargetResult( target, r, false );
        BattleTaskCharacterAbilityHit hit = new BattleTaskCharacterAbilityHit( source, tr, true, false );
        NewSubTask( hit );

        TaskComplete();
    }
}
